/*
 * Reads mouse buttons for light and heavy attacks and times them in coroutines that switch trigger
 * objects on and off, keeping all timing in PlayerStats. Update starts both coroutines every
 * frame; one with no click finishes at once after its bookkeeping, so the combo timer advances
 * once per frame. A started attack sets isAttacking, which blocks new attacks of either kind until
 * its cooldown passes.
 */
using System.Collections;
using UnityEngine;

public class PlayerAttacks : MonoBehaviour
{
    #region Variables
    public PlayerStats stats;
    public GameObject lightAttackTrigger;
    public GameObject heavyAttackTrigger;
    #endregion

    #region Attack Input
    private void Update()
    {
        if (stats.isInteracting == false && stats.inTown == false)
        {
            StartCoroutine(LightAttack());
            StartCoroutine(HeavyAttack());
        }
    }
    #endregion

    #region Attacks

    #region Light Attack
    // Reset Combo Counter when too much time has elapsed
    private IEnumerator LightAttack()
    {
        if (stats.isInCombo)
        {
            stats.elapsedComboTime += Time.deltaTime;
        }

        if (stats.elapsedComboTime > stats.comboTime)
        {
            stats.elapsedLightAttackTime = 0;
            stats.elapsedComboTime = 0;
            // Once the gap since the last click passes comboTime, the chain restarts at 3 hits.
            stats.comboCounter = 3;
            stats.isInCombo = false;
        }

        // Light Attack
        if (stats.isAttacking == false && Input.GetMouseButtonDown(0) && stats.isEvading == false)
        {
            // Each click spends one hit, 3 to 2 to 1 to 0; at 0, clicks only keep isInCombo set
            // until the timer above refills the counter, and the hit that reached 0 gets the 1.5x
            // bonus in PlayerLightAttackDamage.
            stats.isInCombo = true;

            // Check if combo counter is not 0
            if (stats.comboCounter > 0)
            {
                YieldInstruction attack = new();

                // Reset combo counter if combo hasnt ended yet
                stats.elapsedComboTime = 0;

                // Light Attack combo counter
                stats.comboCounter -= 1;

                stats.elapsedLightAttackTime = 0;
                stats.elapsedComboTime = 0;
                stats.isAttacking = true;

                // The loop ends at the break once lightAttackCooldown has passed, or earlier if
                // the shared combo timer, advanced by the per-frame LightAttack calls, reaches
                // comboTime.
                while (stats.elapsedComboTime < stats.comboTime)
                {
                    yield return attack;
                    stats.elapsedLightAttackTime += Time.deltaTime;

                    // Light Attack
                    if (stats.elapsedLightAttackTime < stats.lightAttackTime)
                    {
                        // The trigger is on while the elapsed time is under lightAttackTime and
                        // off after it.
                        lightAttackTrigger.SetActive(true);
                    }
                    if (stats.elapsedLightAttackTime > stats.lightAttackTime)
                    {
                        lightAttackTrigger.SetActive(false);
                    }
                    if (stats.elapsedLightAttackTime > stats.lightAttackCooldown)
                    {
                        stats.isAttacking = false;
                        break;
                    }
                }
            }
        }
    }
    #endregion

    #region Heavy Attack
    private IEnumerator HeavyAttack()
    {
        // Heavy Attack
        if (Input.GetMouseButtonDown(1) && stats.isAttacking == false && stats.isEvading == false)
        {
            YieldInstruction attack = new();
            stats.elapsedHeavyAttackTime = 0;
            // isPerformingHeavyAttack makes PlayerMovement skip input movement for the whole
            // swing.
            stats.isPerformingHeavyAttack = true;
            stats.isAttacking = true;

            while (stats.elapsedHeavyAttackTime < stats.heavyAttackCooldown)
            {
                yield return attack;
                stats.elapsedHeavyAttackTime += Time.deltaTime;

                // Pins the player in place on every frame of the swing.
                gameObject.GetComponent<Rigidbody2D>().linearVelocity = Vector2.zero;

                // Offset
                if (stats.elapsedHeavyAttackTime > stats.heavyAttackOffset && stats.elapsedHeavyAttackTime < stats.heavyAttackOffset + stats.heavyAttackTime )
                {
                    // Example: heavyAttackOffset 0.2, heavyAttackTime 0.3 and heavyAttackCooldown
                    // 1 keep the trigger on from about 0.2 s to 0.5 s and free the player just
                    // after 1 s.
                    heavyAttackTrigger.SetActive(true);
                }

                // Heavy Attack after offset
                if (stats.elapsedHeavyAttackTime > stats.heavyAttackOffset && stats.elapsedHeavyAttackTime > stats.heavyAttackOffset + stats.heavyAttackTime)
                {
                    heavyAttackTrigger.SetActive(false);
                }

                // Heavy Attack
                if (stats.elapsedHeavyAttackTime > stats.heavyAttackCooldown)
                {
                    stats.isPerformingHeavyAttack = false;
                    stats.isAttacking = false;
                    break;
                }

            }
        }
    }
    #endregion

    #endregion
}
