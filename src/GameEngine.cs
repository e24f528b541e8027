/*
 * Lifecycle hooks of the persistent engine object, all empty.
 */
using UnityEngine;

public class GameEngine : MonoBehaviour
{
    void Awake()
    {
        
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
