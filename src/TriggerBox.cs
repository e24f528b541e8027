/*
 * Reacts to any collider entering its box by swapping scene pieces. It activates the appearings,
 * destroys or hides each hidings entry, and invokes OnBoxTrig. It then spawns the prefab at
 * prefabPre plus path under its grandparent and schedules the previous numbered background for
 * removal.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerBox : MonoBehaviour
{
    [Header("触发时出现的物体")]
    public GameObject[] appearings;
    [Header("资源路径")]
    public string path;

    readonly string prefabPre = "Prefabs/Scenes/Scene03/bg/";

    [Header("触发时隐藏的物体")]
    public HiddingGO[] hidings;

    public UnityEvent OnBoxTrig;

    BoxCollider box;

    string parentName;

    Transform parentTrans;

    /// <summary>
    /// The parent name and grandparent are cached here; OnTriggerEnter spawns under that
    /// grandparent, and DestroyParent searches its children.
    /// </summary>
    void Start()
    {
        box = GetComponent<BoxCollider>();
        parentName = transform.parent.name;
        parentTrans = transform.parent.parent;
    }

    private void OnTriggerEnter(Collider other)
    {
        foreach (var item in appearings) item.SetActive(true);
        foreach (var item in hidings)
        {
            if (item.isDetroy) Destroy(item.go);
            else item.go.SetActive(false);
        }
        OnBoxTrig.Invoke();
        Instantiate(Resources.Load<GameObject>(prefabPre + path), parentTrans);
        DestroyParent();
    }

    void DestroyParent()
    {

        // Expects a parent named like "bg_05(Clone)": the number after the first underscore, minus
        // one, names the sibling to remove, here "bg_04", padded to two digits below 10. A result
        // below 1 removes nothing. The lookup tries the name both with and without "(Clone)", and
        // the found object is destroyed after 3 seconds.
        var name = parentName.Replace("(Clone)", "");
        var sides = name.Split('_');
        int parentId = -1;

        if (!int.TryParse(sides[1], out parentId))
        {
            Debug.LogError("获取背景编号错误,背景名称:" + name);
            return;
        }

        parentId--;
        if (parentId < 1) return;
        name = "bg_" + (parentId < 10 ? "0" + parentId : parentId.ToString());
        var parent = parentTrans.Find(name);
        if (!parent)
        {
            parent = parentTrans.Find(name + "(Clone)");
        }


        Destroy(parent.gameObject, 3f);


    }
}
