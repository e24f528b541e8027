/*
 * Lists event kinds for player, enemy, boss, level progress and key input, plus Unknown.
 */
using UnityEngine;

public enum GameEvent
{
    PlayerDead,
    PlayerGotHit,
    PlayerPickup,
    BossComing,
    GameOver,
    ResetLevel,
    EnemyDead,
    EnemyGotHit,
    EnemyShoot,
    ProgressUpdated,
    KeyDown_Fire,
    KeyDown_Space,
    BossOn,
    Unknown
}
