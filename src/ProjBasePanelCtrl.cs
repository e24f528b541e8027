/*
 * Base for project panels. In Awake it wires every child button, including inactive ones, to
 * ButtonActionController and fetches the panel's config by GameObject name. In Start it links the
 * previous, next and parent panels and snapshots the configured child transforms.
 * RestoreTransforms later writes those snapshots back, and ApplyPanelState replays saved
 * per-object changes from ProgressData. The config-driven steps are skipped when no config entry
 * exists.
 */
using static Main;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 保存界面下子节点的 Transform 属性
/// </summary>
public class TransformSnapshot
{
    public string path;
    public Vector3 pos;
    public Quaternion rotation;
    public Vector3 scale;
    /// <summary>
    /// On restore, this state goes to ButtonActionController, but only for snapshot objects that
    /// carry a Button.
    /// </summary>
    public int activeState;

    public TransformSnapshot(string path, Vector3 pos, Quaternion rotation, Vector3 scale, int activeState)
    {
        this.path = path;
        this.pos = pos;
        this.rotation = rotation;
        this.scale = scale;
        this.activeState = activeState;
    }
}

/// <summary>
/// 可以直接在 Inspector 上开启 点击过渡
/// 根据界面配置记录需要还原的物体的初始 Transform,在 Start() 中形成
/// </summary>
public class ProjBasePanelCtrl : BasePanelCtrl
{
    [Header("是否打开按钮过渡,点击按钮会变色")]
    public bool isTransitionOn = false;
    protected bool navigationReady = false;
    protected TransformSnapshot[] savedTransforms;
    protected PanelCOData panelData;

    /// <summary>
    /// 确保执行顺序
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        BindButtonListeners();
        // panelData stays null when the name has no config entry; later steps check for that.
        Singleton<ConfigCache>.Instance.TryGetPanel(gameObject.name, out panelData);
    }

    virtual public void Start()
    {
        InitNavigation();
        PreInitTransforms();
    }
    /// <summary>
    /// 为自己包含的所有按钮添加点击监听,未开启过渡时关闭过渡功能。
    /// </summary>
    virtual protected void BindButtonListeners()
    {
        Button[] btns = GetComponentsInChildren<Button>(true);
        for (int i = 0; i < btns.Length; i++)
        {
            Button curBtn = btns[i];
            // curBtn is declared inside the loop, so each lambda captures its own button rather
            // than the last one.
            curBtn.onClick.AddListener(() => StartCoroutine(Singleton<ButtonActionController>.Instance.OnClick(curBtn, this)));
            // This runs in Awake, so only the Inspector value of isTransitionOn counts.
            if (!isTransitionOn) { curBtn.transition = Selectable.Transition.None; };
        }
    }

    /// <summary>
    /// 设置前一个、后一个及父级导航界面
    /// </summary>
    private void InitNavigation()
    {
        // This guard stops a second call from resolving the links again.
        if (navigationReady)
            return;

        if (panelData != null)
        {
            PreviousPanel = Singleton<PanelManager>.Instance.GetPanelByName(panelData.PrePanel, UILayer.Message);
            Next = Singleton<PanelManager>.Instance.GetPanelByName(panelData.NextPanel, UILayer.Message);
            Parent = Singleton<PanelManager>.Instance.GetPanelByName(panelData.ParentPanel, UILayer.Message);
        }

        navigationReady = true;
    }

    /// <summary>
    /// 记录需要还原的物体的初始 Transform 及显示状态
    /// </summary>
    private void PreInitTransforms()
    {
        if (panelData != null)
        {
            string[] initPaths = panelData.ResetObjs;
            int[] activeStates = panelData.ResetToStates;
            if (initPaths.Length == 0)//为 0 时忽略
            {
                return;
            }

            // Example: three paths with two states records nothing, so RestoreTransforms later
            // returns early.
            if (initPaths.Length != 0 && activeStates.Length != initPaths.Length)//不等于 0 时,数量必须正确
            {
                return;
            }

            savedTransforms = new TransformSnapshot[initPaths.Length];
            for (int i = 0; i < savedTransforms.Length; i++)
            {
                int curState = activeStates[i];
                string curPath = initPaths[i];
                Transform tf_cur = FindComponent<Transform>(curPath);
                // World position and rotation are stored, but scale is local, matching how
                // RestoreTransforms writes them back.
                savedTransforms[i] = new TransformSnapshot(curPath, tf_cur.position, tf_cur.rotation, tf_cur.localScale, curState);
            }
        }
    }

    //还原记录的 Transform 及按钮状态
    protected void RestoreTransforms()
    {
        //没有存储 Transform 数据直接 Return
        if (savedTransforms == null || savedTransforms.Length == 0)
        {
            return;
        }

        foreach (TransformSnapshot snapshot in savedTransforms)
        {
            string path = snapshot.path;
            Transform tf_cur = FindComponent<Transform>(path);
            tf_cur.position = snapshot.pos;
            tf_cur.rotation = snapshot.rotation;
            tf_cur.localScale = snapshot.scale;
            // Only objects with a Button get their state reset; the activeState of other snapshots
            // is not applied.
            if (IsPzlButton(tf_cur))
            {
                // The key is the panel name, an underscore, then the path. For example, panel P
                // and path a/b give P_a/b.
                string panelId = gameObject.name + "_" + path;
                Singleton<ButtonActionController>.Instance.SetState(panelId, snapshot.activeState);
            }
        }
    }

    /// <summary>
    /// 是谜题 Button物体
    /// </summary>
    private bool IsPzlButton(Transform tf_cur)
    {
        if (tf_cur.GetComponent<Button>()) { return true; };
        return false;
    }

    override public void Open(bool isFade = true)
    {
        base.Open(isFade);
    }

    virtual public void ApplyPanelState()
    {
        string panelId = gameObject.name;
        List<string> onceEffectKeys = Singleton<ConfigCache>.Instance.GetOnceEffectKeys();
        Dictionary<string, string> changedObjs = ProgressData.GetChangedObjFields(panelId);
        if (changedObjs == null) { return; }

        foreach (string key in changedObjs.Keys)
        {
            string data = changedObjs[key];
            // Values take the form code-extra. In the ImageReplaced case the sprite path is
            // parts[1], so the path itself must contain no '-'.
            string[] parts = data.Split('-');
            // A code that matches none of the four handled cases leaves the object untouched.
            string changeCode = parts[0];

            // This uses the same panel_key format as the entries in the once-effect list.
            string effectKey = panelId + "_" + key;
            if (changeCode == StateCodes.Shown)//为 2 时显示该物体
            {
                GameObject curGo = FindComponent<Transform>(key).gameObject;
                // Animation, Animator and AudioSource are removed before activation so a restored
                // object does not replay effects already seen.
                if (onceEffectKeys.Contains(effectKey))//只生效一次的物体,去除动画与音效
                {
                    Animation an = curGo.GetComponent<Animation>();
                    if (an) { Destroy(an); };
                    Animator ani = curGo.GetComponent<Animator>();
                    if (ani) { Destroy(ani); };
                    AudioSource aud = curGo.GetComponent<AudioSource>();
                    if (aud) { Destroy(aud); };
                }
                curGo.SetActive(true);
            }
            else if (changeCode == StateCodes.Hidden)//为 3 时隐藏该物体
            {
                FindComponent<Transform>(key).gameObject.SetActive(false);
            }
            else if (changeCode == StateCodes.Destroyed)//为 1 时销毁该物体
            {
                Destroy(FindComponent<Transform>(key).gameObject);
            }
            else if (changeCode == StateCodes.ImageReplaced)
            {
                string spPath = parts[1];
                Sprite sprite = Singleton<AssetLoader>.Instance.Load<Sprite>(spPath);
                Image img = FindComponent<Image>(key);
                img.sprite = sprite;
            }
        }
    }

    virtual public void DisableButtons()
    {
        //禁用所有按钮
        foreach (var btn in GetComponentsInChildren<Button>())
        {
            // Without includeInactive, only buttons on active objects change, unlike in
            // BindButtonListeners.
            btn.interactable = false;
        }
    }

    virtual public void EnableButtons()
    {
        foreach (var btn in GetComponentsInChildren<Button>())
        {
            btn.interactable = true;
        }
    }
}
