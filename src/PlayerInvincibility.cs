using System.Collections;
using UnityEngine;

/// <summary>
/// Makes the player untouchable for invTime seconds after any change to currentHealth, including
/// level-up refills, by switching the collider off.
/// </summary>
public class PlayerInvincibility : MonoBehaviour
{
    #region Variables
    public PlayerStats stats;
    public BoxCollider2D collider;
    private float healthChecker;
    #endregion

    #region OnEnable
    private void OnEnable()
    {
        healthChecker = stats.currentHealth;
    }
    #endregion

    // Player invincibility frames check
    #region Update
    private void Update()
    {
        // Any health change, rise or fall, starts a window; one change during a running window
        // starts it afresh.
        if (healthChecker != stats.currentHealth)
        {
            StopAllCoroutines();
            StartCoroutine(IFrames());
            healthChecker = stats.currentHealth;
        }
    }
    #endregion

    // Player invincibility frames
    #region IFrames
    private IEnumerator IFrames()
    {
        // A plain YieldInstruction waits one frame.
        YieldInstruction invincible = new();
        stats.elapsedInvTime = 0;
        stats.isInvincible = true;

        while (stats.elapsedInvTime < stats.invTime)
        {
            yield return invincible;
            // Switched off again each frame, so the collider stays off for the whole window.
            collider.enabled = false;
            stats.elapsedInvTime += Time.deltaTime;
            if (stats.elapsedInvTime > stats.invTime)
            {
                // A dead player's hitbox stays off.
                collider.enabled = stats.isDead == false;
                stats.isInvincible = false;
                break;
            }
        }
    }
    #endregion
}
