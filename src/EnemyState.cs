/*
 * Base for enemy states. OnStart receives and stores the owner, OnUpdate runs every frame, and
 * NextState picks the follow-up state.
 */
using UnityEngine;

public abstract class EnemyState
{
    public Enemy enemy;

    public abstract void OnStart(Enemy e);

    public abstract void OnUpdate();

    public abstract EnemyState NextState();
}
