using System.Collections;
using UnityEngine;

/// <summary>
/// Winds up for 0.5 seconds, dashes for 0.3 seconds, then idles; a shield block aborts into a stun.
/// </summary>
class ChargeCloseState : EnemyState
{
    private bool _charge;
    readonly float _chargeSpeed = 20f;

    PointAtPlayer _pointAtPlayer;

    Vector3 directionFromPlayer;

    CloseRangeWeapon _weapon;

    bool _blockedCharge;

    public override void OnStart(Enemy e)
    {
        // Reset here and again in Charge, so a reused instance starts unblocked.
        _blockedCharge = false;
        enemy = e;
        enemy.nav.ResetPath();
        _pointAtPlayer = enemy.GetComponentInChildren<PointAtPlayer>();
        _weapon = enemy.GetComponentInChildren<CloseRangeWeapon>();
        enemy.StartCoroutine(Charge());
    }

    IEnumerator Charge()
    {
        _blockedCharge = false;
        _weapon.Blocked += BlockedCharge;
        _pointAtPlayer.attack = true;
        _pointAtPlayer.hurt = true;
        // Stops any poke in progress, so its timed flags cannot overwrite the charge's hurt flag.
        ResetPointAtPlayer();
        enemy.GetComponent<TrailRenderer>().emitting = true;
        enemy.Flash(100,100,100,100);
        enemy._audioSource.PlayOneShot(enemy.chargedClip, 0.5f);

        yield return new WaitForSeconds(0.5f);
        // A block in the wind-up has already switched to the stun, so the dash is skipped.
        if(_blockedCharge){
            yield break;
        }
        // Points from player to enemy; OnUpdate subtracts it, which moves the enemy toward the
        // player.
        directionFromPlayer = (enemy.transform.position - enemy.player.position).normalized;
        _charge = true;
        enemy._audioSource.PlayOneShot(enemy.dashClip, 0.5f);
        
        yield return new WaitForSeconds(0.3f);
        // A block has already switched state and cleaned up, so the normal ending is skipped.
        if(_blockedCharge){
            yield break;
        }
        _pointAtPlayer.hurt = false;
        _charge = false;
        enemy.GetComponent<TrailRenderer>().emitting = false;
        _pointAtPlayer.lockPoint = false;
        _weapon.Blocked -= BlockedCharge;
        enemy.ChangeState(NextState());
    }

    void ResetPointAtPlayer(){
        _pointAtPlayer.StopAllCoroutines();
        _pointAtPlayer.poking = false;
        _pointAtPlayer.cooldown = false;
    }

    /// <summary>
    /// Called from the weapon's trigger while the charge runs; clears attack visuals and ends in a
    /// 1 second stun.
    /// </summary>
    void BlockedCharge(){
        _blockedCharge = true;
        _charge = false;
        enemy.GetComponent<TrailRenderer>().emitting = false;
        _pointAtPlayer.hurt = false;
        _pointAtPlayer.lockPoint = false;
        _pointAtPlayer.attack = false;
        ResetPointAtPlayer();
        // Called for its side effects, resetting the path and attack flag; the returned idle state
        // is not entered, so its wait cannot cut the stun below short.
        NextState();
        _weapon.Blocked -= BlockedCharge;
        enemy.nav.ResetPath();
        enemy.ChangeState(new StunCloseState());
    }

    public override void OnUpdate()
    {
        if(_blockedCharge){
            Debug.Log("blocked Charge");
        }

        // Runs in every state frame, including the 0.5 second wind-up when directionFromPlayer is
        // still zero, so movement starts with the dash; speed is 15 units per second, not
        // _chargeSpeed.
        Vector2 newPos = enemy.transform.position - (directionFromPlayer * 15f * Time.deltaTime);
        enemy.transform.position = newPos;
    }

    public override EnemyState NextState()
    {
        enemy.nav.ResetPath();
        _pointAtPlayer.attack = false;
        return new IdleCloseState();
    }
}
