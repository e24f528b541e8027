/*
 * Exposes this singleton component's Update, FixedUpdate, OnGUI and LateUpdate calls as events, so
 * non-component code can hook into the frame loop.
 */
using UnityEngine;

public class MonoEventCaller : SingletonMono<MonoEventCaller>
{
    public event UnityEngine.Events.UnityAction UpdateEvent;
    public event UnityEngine.Events.UnityAction FixedUpdateEvent;
    public event UnityEngine.Events.UnityAction GuiEvent;
    public event UnityEngine.Events.UnityAction LateUpdateEvent;

    private void Update()
    {
        UpdateEvent?.Invoke();
    }

    private void FixedUpdate()
    {
        FixedUpdateEvent?.Invoke();
    }

    private void OnGUI()
    {
        GuiEvent?.Invoke();
    }

    private void LateUpdate()
    {
        LateUpdateEvent?.Invoke();
    }
}
