/*
 * Polls input each frame through a MonoLizer callback registered in the constructor. While Enabled
 * is true, it broadcasts Fire1 and W key presses as GameEvents.
 */
using System;
using UnityEngine;

public class InputPoller : Singleton<InputPoller>
{
    public bool Enabled = false;

    public InputPoller()
    {
        MonoLizer.Instance.AddUpdateCallback(_update);
    }

    private void _update()
    {
        if (!Enabled)
            return;

        if (Input.GetButtonDown("Fire1"))
        {
            EventBus.Broadcast(GameEvent.KeyDown_Fire);
        }

        _inputKeyboardButton(KeyCode.W);
    }

    private void _inputKeyboardButton(KeyCode key)
    {
        if (Input.GetKeyDown(key))
        {
            EventBus.Broadcast(ToGameEvent(key));
        }
    }

    private GameEvent ToGameEvent(KeyCode key)
    {
        // The event name is built from the key, so KeyCode.W gives "KeyDown_W". A key with no
        // matching GameEvent maps to Unknown.
        if (Enum.TryParse(string.Concat("KeyDown_", key), out GameEvent AsEnum))
        {
            return AsEnum;
        }
        else
        {
            return GameEvent.Unknown;
        }
    }
}
