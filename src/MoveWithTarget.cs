/*
 * Keeps this object with its target every frame, either placed on the target or moved by the
 * target's motion, and destroys the object once the target is gone.
 */
using UnityEngine;

public class MoveWithTarget : MonoBehaviour
{
    [Header("跟随移动的目标")]
    public Transform target;
    private Vector3 targetLastPos;
    [Header("是否与目标位置相同")]
    public bool isSamePosWithTarget;

    void Start()
    {
        if (target)
        {
            targetLastPos = target.position;
        }
    }

    private void LateUpdate()
    {
        if (!target)
        {
            Destroy(gameObject);
            return;
        }
        if (isSamePosWithTarget)
        {
            transform.position = target.position;
        }
        else
        {
            // If the target moves from (0,0,0) to (1,0,0), this object also moves 1 along x, so
            // its offset is kept.
            Vector3 delta = target.position - targetLastPos;
            targetLastPos = target.position;
            transform.position = transform.position + delta;
        }
    }
}
