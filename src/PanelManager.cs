/*
 * Keeps a registry of panels keyed by name, plus four layer parents found under a tagged UI root.
 * Panels add and remove themselves through BasePanelCtrl Awake and OnDestroy. GetPanelByName
 * returns a registered panel, or else loads the prefab from the panel folder under a layer, and
 * that panel's Awake then registers it. Init must find the root and the layers before any load,
 * and the constructor runs it when Instance first creates the manager.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class PanelManager : Singleton<PanelManager> {
    /// <summary>控制UI的根节点 用于查找对象</summary>
    public Transform UiRoot;
    /// <summary>面板预设体的路径</summary>
    private readonly string panelPath = "Prefabs/UI/Panel/";
    /// <summary>存储已注册的面板类</summary>
    private Dictionary<string, ProjBasePanelCtrl> panelDic = new Dictionary<string, ProjBasePanelCtrl>();
    /// <summary>存储各UI层的父物体</summary>
    private Dictionary<UILayer, GameObject> layerGoDic = new Dictionary<UILayer, GameObject>();

    /// <summary>
    /// Init runs here and again from Singleton.Instance; isInit makes the second call return early.
    /// </summary>
    public PanelManager() {
        Init();
    }

    /// <summary>初始化</summary>
    public override void Init() {
        if (isInit) {
            return;
        }

        if (UiRoot == null) {
            // An active GameObject tagged UIRoot must exist when the manager is first used,
            // otherwise FindGameObjectWithTag returns null and this line throws.
            UiRoot = GameObject.FindGameObjectWithTag("UIRoot").transform;
        }
        InitLayerGO();
        isInit = true;
    }

    public void RegisterPanel(GameObject go) {
        // Dictionary.Add throws on a name already registered, so two live panels with the same
        // name cannot both register.
        panelDic.Add(go.name, go.GetComponent<ProjBasePanelCtrl>());
    }

    private void addAlwaysShow(GameObject go) {
        // Indexer assignment replaces an existing entry instead of throwing.
        panelDic[go.name] = go.GetComponent<ProjBasePanelCtrl>();
    }

    public void UnregisterPanel(string key) {
        panelDic.Remove(key);
    }

    /// <summary>查找图层父物体</summary>
    private void InitLayerGO() {
        // Layer parents are found by the enum member names, so UiRoot needs direct children named
        // Touch, Normal, Popup and Message.
        layerGoDic.Add(UILayer.Touch, UiRoot.Find(UILayer.Touch.ToString()).gameObject);
        layerGoDic.Add(UILayer.Normal, UiRoot.Find(UILayer.Normal.ToString()).gameObject);
        layerGoDic.Add(UILayer.Popup, UiRoot.Find(UILayer.Popup.ToString()).gameObject);
        layerGoDic.Add(UILayer.Message, UiRoot.Find(UILayer.Message.ToString()).gameObject);
    }

    public static PanelKind ParsePanelName(string enumName) {
        // The match is case-sensitive; a name that is not a PanelKind member throws
        // ArgumentException.
        return (PanelKind)Enum.Parse(typeof(PanelKind), enumName);
    }

    /// <summary>根据面板的名称创建面板</summary>
    public ProjBasePanelCtrl GetPanelByName(string panelName, UILayer layer = UILayer.Message) {
        if (string.IsNullOrEmpty(panelName)) {
            return null;
        }
        ProjBasePanelCtrl panel;
        // A registered panel is returned as it is, ignoring layer, so it stays wherever it was
        // first loaded.
        if (panelDic.TryGetValue(panelName, out panel)) {
            return panel;
        }
        // This method does not store a panel it creates; that panel's BasePanelCtrl.Awake
        // registers it, so the next call finds it. The result is null if the prefab cannot load or
        // has no ProjBasePanelCtrl.
        GameObject go = LoadPanelInLayer(panelPath + panelName, layer);
        if (!go) {
            return null;
        }
        panel = go.GetComponent<ProjBasePanelCtrl>();
        return panel;
    }

    /// <summary>获取面板对象(用泛型指定面板是什么类型)</summary>
    public T GetPanel<T>(UILayer layer = UILayer.Message) where T : ProjBasePanelCtrl {
        string panelName = BasePanelCtrl.GetPanelName<T>();
        // The as T cast yields null when the found panel is not a T.
        return GetPanelByName(panelName, layer) as T;
    }

    /// <summary>关闭面板</summary>
    public void ClosePanel(string panelName, bool isFade = false) {
        var panel = GetPanelByName(panelName, UILayer.Message);
        // For an unregistered name this first loads the panel, which starts with IsOpen false, so
        // the Close does nothing. A failed load leaves panel null, and this call throws.
        panel.Close(isFade, false);
    }

    /// <summary>在指定图层下加载预制体</summary>
    /// <param name="layer">显示在该图层父物体下</param>
    /// <param name="objName"></param>
    public GameObject LoadPanelInLayer(string objName, UILayer layer) {
        // The layerGoDic indexer throws KeyNotFoundException for a layer that Init did not add.
        return LoadPrefab(objName, layerGoDic[layer].transform);
    }

    /// <summary>加载预制体并放到父物体下</summary>
    public GameObject LoadPrefab(string objName, Transform parent) {
        GameObject tempObj = AssetLoader.Instance.LoadPrefab(objName);
        if (!tempObj) {
            return null;
        }
        // Passing false keeps local values; position and scale are then reset so the prefab sits
        // at the parent's origin.
        tempObj.transform.SetParent(parent, false);
        tempObj.transform.localPosition = Vector3.zero;
        tempObj.transform.localScale = Vector3.one;
        return tempObj;
    }

    /// <summary>删除预制体</summary>
    /// <param name="go"></param>
    public void DestroyPanel(GameObject go) {
        GameObject.Destroy(go);
    }

    /// <summary>清理某个UI层</summary>
    /// <param name="layer"></param>
    public void ClearLayer(UILayer layer) {
        EventUtil.DestroyChildren(layerGoDic[layer]);
    }

    public GameObject ClearAndLoad(string objName, UILayer layer) {
        ClearLayer(layer);
        return LoadPanelInLayer(objName, layer);
    }
}
