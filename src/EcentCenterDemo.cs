using UnityEngine;

public class EcentCenterDemo : MonoBehaviour
{
    /// <summary>
    /// Registers the parameterless and SomePlayer handlers under the same event.
    /// </summary>
    private void Start()
    {
        EventBus.AddListener(GameEvent.PlayerDead, Test0);
        EventBus.AddListener<SomePlayer>(GameEvent.PlayerDead, Test1);
    }

    private void Test0()
    {
        Debug.Log("- Player Dead msg received - ");
    }

    private void Test1(SomePlayer player)
    {
        Debug.Log(player.name + "- Player Dead msg received - ");
    }

    /// <summary>
    /// Removal mirrors registration one-for-one so that neither handler outlives this object.
    /// </summary>
    private void OnDestroy()
    {
        EventBus.RemoveListener(GameEvent.PlayerDead, Test0);
        EventBus.RemoveListener<SomePlayer>(GameEvent.PlayerDead, Test1);
    }
}

internal class SomePlayer : MonoBehaviour
{
    private int hp;

    private void DecreaseHealth(int v)
    {
        hp -= v;
        // Broadcasts only when hp goes strictly below zero, so reaching exactly 0 sends nothing.
        if (hp < 0)
        {
            EventBus.Broadcast(GameEvent.PlayerDead);
            EventBus.Broadcast<SomePlayer>(GameEvent.PlayerDead, this);
        }
    }
}
