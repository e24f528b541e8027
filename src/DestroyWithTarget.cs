/*
 * Destroys this object in the first Update after its target is destroyed or left unset.
 */
using UnityEngine;

public class DestroyWithTarget : MonoBehaviour
{
    public Transform target;

    private void Update()
    {
        if (!target)
        {
            Object.Destroy(gameObject);
        }
    }
}
