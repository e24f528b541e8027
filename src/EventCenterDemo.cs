/*
 * Demonstrates EventBus with both listener forms for GameEvent.PlayerDead. EventCenterDemo
 * registers a parameterless listener and a SomePlayer-typed listener in Start and removes both in
 * OnDestroy. SomePlayer broadcasts both forms when its health falls below zero.
 */
using UnityEngine;

public class EventCenterDemo : MonoBehaviour
{
    private void Start()
    {
        EventBus.AddListener(GameEvent.PlayerDead, OnPlayerDead);
        EventBus.AddListener<SomePlayer>(GameEvent.PlayerDead, OnSomePlayerDead);
    }

    private void OnPlayerDead()
    {
        Debug.Log("- Player Dead msg received - ");
    }

    private void OnSomePlayerDead(SomePlayer player)
    {
        Debug.Log(player.name + "- Player Dead msg received - ");
    }

    private void OnDestroy()
    {
        EventBus.RemoveListener(GameEvent.PlayerDead, OnPlayerDead);
        EventBus.RemoveListener<SomePlayer>(GameEvent.PlayerDead, OnSomePlayerDead);
    }
}

internal class SomePlayer : MonoBehaviour
{
    private int hp;

    private void DecreaseHealth(int v)
    {
        hp -= v;
        // The check is below zero, not at zero: with hp 5, a hit of 5 leaves 0 and broadcasts
        // nothing. Every further hit while hp is negative broadcasts again.
        if (hp < 0)
        {
            EventBus.Broadcast(GameEvent.PlayerDead);
            EventBus.Broadcast<SomePlayer>(GameEvent.PlayerDead, this);
        }
    }
}
