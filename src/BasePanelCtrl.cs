///BasePanelCtrl面板控制器基类,主要设置UI和数据
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[DisallowMultipleComponent]
public class BasePanelCtrl : MonoBehaviour {
    /// <summary>
    /// Removes every "Ctrl" from the type name to get the panel and prefab name. For example, a
    /// type LoginPanelCtrl gives LoginPanel, which PanelManager uses both as the registry key and
    /// as the prefab file name.
    /// </summary>
    public static string GetPanelName<T>() where T : ProjBasePanelCtrl {
        return typeof(T).Name.Replace("Ctrl", "");
    }

    [HideInInspector]
    /// <summary>上一个面板</summary>
    public ProjBasePanelCtrl Parent;
    /// <summary>下一个面板</summary>
    [HideInInspector]
    public ProjBasePanelCtrl Next;
    /// <summary>前一个面板</summary>
    [HideInInspector]
    public ProjBasePanelCtrl PreviousPanel;
    /// <summary>面板淡入淡出的时间</summary>
    [Header("面板淡入淡出的时间")]
    public float fadeDuration = 1f;
    /// <summary>面板淡入淡出的遮罩</summary>
    public Image FadeMask;
    /// <summary>存储面板Component的数据的类 第二次动态获取效率高</summary>
    private Dictionary<string, List<Component>> componentDic = new Dictionary<string, List<Component>>();
    /// <summary>面板是否显示</summary>
    private bool isOpen;
    /// <summary>
    /// Open and Close both check and set this, and CloseCoroutine reads it after the fade to decide
    /// whether the hide still applies.
    /// </summary>
    public bool IsOpen {
        get { return isOpen; }
        set { isOpen = value; }
    }
    /// <summary>改变当前物体的交互性</summary>
    protected CanvasGroup canvasGroup;

    /// <summary>
    /// The mask is made before caching, so it is indexed too. Every child's components are then
    /// indexed, the panel registers with PanelManager, and it starts hidden until Open shows it. A
    /// subclass that overrides this must call base.Awake, or none of this happens.
    /// </summary>
    protected virtual void Awake() {
        // Instantiate appends "(Clone)". Removing it makes the registry key equal the prefab name
        // that GetPanelByName looks up, so a later call finds this panel instead of loading
        // another.
        gameObject.name = gameObject.name.Replace("(Clone)", "");
        InitMask();
        InitCanvasGroup();

        CacheComponents<Transform>(gameObject);
        CacheComponents<InputField>(gameObject);
        CacheComponents<Button>(gameObject);
        CacheComponents<Image>(gameObject);
        CacheComponents<Text>(gameObject);
        CacheComponents<Toggle>(gameObject);
        CacheComponents<Slider>(gameObject);
        CacheComponents<ScrollRect>(gameObject);

        //注册该面板
        PanelManager.Instance.RegisterPanel(gameObject);
        // The panel starts hidden with IsOpen false, so the first Open gets past its guard.
        EventUtil.HideObject(gameObject);
    }

    /// <summary>
    /// Only when no mask is assigned in the Inspector, a transparent black Image is made as the
    /// last child, so it draws over the panel's other children. raycastTarget off keeps it from
    /// blocking clicks, and zero anchors-to-one with zero size make it cover the panel rect
    /// exactly.
    /// </summary>
    private void InitMask() {
        if (!FadeMask) {
            GameObject maskGo = new GameObject("FadeMask");
            maskGo.transform.SetParent(transform);
            FadeMask = maskGo.AddComponent<Image>();
            FadeMask.color = new Color(0, 0, 0, 0);
            FadeMask.raycastTarget = false;
            RectTransform maskRect = maskGo.GetComponent<RectTransform>();
            maskRect.localScale = Vector3.one;
            maskRect.anchorMin = Vector2.zero;
            maskRect.anchorMax = Vector2.one;
            maskRect.anchoredPosition = Vector2.zero;
            maskRect.sizeDelta = Vector2.zero;
        }
    }

    private void InitCanvasGroup() {
        // Reuses a CanvasGroup already on the panel and otherwise adds one, so canvasGroup is set
        // for subclasses after Awake.
        canvasGroup = GetComponent<CanvasGroup>();
        if (!canvasGroup) {
            canvasGroup = gameObject.AddComponent<CanvasGroup>();
        }
    }

    protected virtual void OnDestroy() {
        // Removes the entry under the cleaned name, so a later GetPanelByName loads a fresh panel
        // instead of returning this destroyed one.
        PanelManager.Instance.UnregisterPanel(gameObject.name);
    }

    /// <summary>给按钮添加点击事件</summary>
    protected virtual void BindButtonClick(string btnName, UnityAction fun) {
        // btnName must name a cached Button. Otherwise FindComponent returns null and the
        // AddListener call throws.
        Button btn = FindComponent<Button>(btnName);
        btn.onClick.AddListener(fun);
    }

    /// <summary>根据传入物体查找子物体的组件信息 并存储在字典数据</summary>
    private void CacheComponents<T>(GameObject go) where T : Component {
        // Keys are GameObject names, not paths. Children that share a name share one list, which
        // holds all their cached component types in call order. includeInactive true also indexes
        // hidden children.
        T[] components = go.GetComponentsInChildren<T>(true);
        foreach (var item in components) {
            string goName = item.gameObject.name;
            if (componentDic.ContainsKey(goName)) {
                componentDic[goName].Add(item);
            } else {
                componentDic.Add(goName, new List<Component>() { item });
            }
        }
    }

    /// <summary>根据传入物体查找子物体的组件信息 并在字典中删除组件</summary>
    private void RemoveCachedComponents<T>(GameObject go) where T : Component {
        // This only drops components from the lists. A key whose list empties stays, so
        // FindComponents then returns an empty list rather than null.
        T[] components = go.GetComponentsInChildren<T>(true);
        foreach (var item in components) {
            string goName = item.gameObject.name;
            if (componentDic.ContainsKey(goName)) {
                componentDic[goName].Remove(item);
            }
        }
    }

    /// <summary>获取子物体的组件信息</summary>
    public T FindComponent<T>(string goName) where T : Component {
        // Returns the first component of type T in the name's list, so with duplicate names the
        // earlier-indexed child wins; an unknown name or no match gives null. Children added by
        // InstantiateChild are found only as Transform, because only their Transforms are cached.
        if (componentDic.ContainsKey(goName)) {
            foreach (Component item in componentDic[goName]) {
                if (item is T) {
                    return item as T;
                }
            }
        }
        return default(T);
    }

    /// <summary>获取子物体的组件信息</summary>
    public List<T> FindComponents<T>(string goName) where T : Component {
        // An unknown name gives null, while a known name with no match gives an empty list.
        if (componentDic.ContainsKey(goName)) {
            List<Component> componentsLst = componentDic[goName];
            List<T> ctList = new List<T>();
            foreach (Component item in componentsLst) {
                if (item is T) {
                    ctList.Add(item as T);
                }
            }
            return ctList;
        }
        return null;
    }

    /// <summary>重置面板</summary>
    public virtual void Reset() {

    }

    public virtual void OnOpen() {

    }

    /// <summary>显示面板</summary>
    /// <param name="isFade">是否淡入淡出效果</param>
    public virtual void Open(bool isFade = true) {
        // Calling Open on a shown panel does nothing, and starts no new fade.
        if (IsOpen) return;

        IsOpen = true;
        EventUtil.ShowObject(gameObject);
        if (isFade) {
            FadeIn();
        }
    }

    /// <summary>执行淡入效果</summary>
    public virtual void FadeIn() {
        if (!FadeMask) {
            return;
        }
        // Alpha jumps to 1, then tweens linearly to 0 over fadeDuration, so the panel emerges from
        // black; with fadeDuration 1 the reveal takes one second.
        EventUtil.SetAlpha(FadeMask, 1f);
        FadeMask.DOFade(0f, fadeDuration).SetEase(Ease.Linear);
    }

    /// <summary>隐藏面板</summary>
    /// <param name="isFade">是否淡入淡出效果</param>
    /// <param name="isDestroy">隐藏面板后是否进行删除</param>
    public virtual void Close(bool isFade = true, bool isDestroy = false) {
        // Close on a hidden panel does nothing, so a second Close during a fade starts no second
        // coroutine.
        if (!IsOpen) return;

        if (isFade) {
            FadeOut();
            // Hiding or destroying waits fadeDuration so the fade-out finishes first. IsOpen is
            // false at once, so Open during that wait is allowed, and the pending hide then skips.
            StartCoroutine(CloseCoroutine(isDestroy));
        } else {
            DestroyObj(isDestroy);
        }
        IsOpen = false;
    }

    IEnumerator CloseCoroutine(bool isDestroy) {
        // WaitForSeconds counts scaled time, so with Time.timeScale at 0 the hide waits until time
        // runs again.
        yield return new WaitForSeconds(fadeDuration);
        if (!IsOpen) DestroyObj(isDestroy);
    }

    /// <summary>
    /// isDestroy true destroys the panel, whose OnDestroy then unregisters it. False only hides it
    /// and keeps it registered for reuse.
    /// </summary>
    private void DestroyObj(bool isDestroy = false) {
        if (isDestroy) {
            Destroy(gameObject);
        } else {
            EventUtil.HideObject(gameObject);
        }
    }

    /// <summary>执行淡出效果</summary>
    public virtual void FadeOut() {
        if (!FadeMask) {
            return;
        }
        // This mirrors FadeIn: alpha starts at 0 and reaches 1 when CloseCoroutine fires, so the
        // panel is fully masked at the moment it is hidden.
        EventUtil.SetAlpha(FadeMask, 0f);
        FadeMask.DOFade(1f, fadeDuration).SetEase(Ease.Linear);
    }

    /// <summary>关闭当前面板并切换到指定面板</summary>
    public virtual void SwitchTo<T>() where T : ProjBasePanelCtrl {
        // Closes this panel with a fade, then fetches the target, loading it onto the Message
        // layer if it is not registered, and opens it with a fade-in, so both fades run together.
        // If GetPanel returns null, the Open call throws.
        Close();

        //根据面板基类UI的类型调用单例模式获取面板对象
        BasePanelCtrl panel = PanelManager.Instance.GetPanel<T>(UILayer.Message);
        //设置面板对象的显示
        panel.Open(true);
    }

    /// <summary>关闭当前面板并切换到指定面板</summary>
    public virtual void SwitchToByName(string panelName) {
        // A name with neither a registered panel nor a loadable prefab gives null here, so the
        // Open call throws.
        Close();

        //根据面板名称获取面板对象
        BasePanelCtrl panel = PanelManager.Instance.GetPanelByName(panelName, UILayer.Message);
        //设置面板对象的显示
        panel.Open(true);
    }

    /// <summary>
    /// Loads objName as given, without the panel folder prefix, and parents it under t while
    /// keeping local layout. It resets position and scale and indexes only its Transforms. Returns
    /// null if loading fails.
    /// </summary>
    public virtual GameObject InstantiateChild(string objName, Transform t) {
        GameObject tempObj = AssetLoader.Instance.LoadPrefab(objName);
        if (!tempObj) {
            return null;
        }
        tempObj.transform.SetParent(t, false);
        tempObj.transform.localPosition = Vector3.zero;
        tempObj.transform.localScale = Vector3.one;
        CacheComponents<Transform>(tempObj);

        return tempObj;
    }


    public virtual void DestroyChild(GameObject go) {
        // The cached Transforms are removed first, while the object still exists; Destroy itself
        // completes at the end of the frame.
        RemoveCachedComponents<Transform>(go);
        GameObject.Destroy(go);
    }

    public GameObject ReplaceChild(string objName, Transform t) {
        // The parent is read before DestroyChild because t belongs to the destroyed object. The
        // replacement lands in the parent's last sibling slot, not in the old position.
        Transform tempTrans = t.parent;
        DestroyChild(t.gameObject);
        return InstantiateChild(objName, tempTrans);
    }
}
