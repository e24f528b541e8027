/*
 * Checks the object's position every 0.05 seconds from Start and destroys it once ScreenUtility
 * reports it outside the screen borders.
 */
using System.Collections;
using UnityEngine;


public class DestroyOnInvisible : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(DelayDestroy());
    }

    private IEnumerator DelayDestroy()
    {
        WaitForSeconds wait = new WaitForSeconds(0.05f);
        while (ScreenUtility.IsInsideBorders(transform.position))
        {
            yield return wait;
        }

        Object.Destroy(gameObject);
    }
}
