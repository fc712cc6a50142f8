using System.Collections;
using UnityEngine;

/// <summary>
/// Makes the enemy untouchable for invTime seconds after any change to its health, by switching its
/// collider off.
/// </summary>
public class EnemyInvincibility : MonoBehaviour
{
    #region Variables
    public EnemyStats stats;
    public BoxCollider2D collider;
    private float healthChecker;
    #endregion

    #region OnEnable
    private void OnEnable()
    {
        healthChecker = stats.health;
    }
    #endregion

    // Enemy invincibility frames check
    #region Update
    private void Update()
    {
        // Any health change starts the window, whether it is damage or a rise; a second change
        // during the window starts it afresh.
        if (healthChecker != stats.health)
        {
            StopAllCoroutines();
            StartCoroutine(IFrames());
            healthChecker = stats.health;
        }
    }
    #endregion

    // Enemy invincibility frames
    #region IFrames
    private IEnumerator IFrames()
    {
        // Yielding a plain YieldInstruction waits one frame, so the loop below advances once per
        // frame.
        YieldInstruction invincible = new();
        stats.elapsedInvTime = 0;
        stats.isInvincible = true;

        while (stats.elapsedInvTime < stats.invTime)
        {
            yield return invincible;
            // Switched off again each frame, so the collider stays off for the whole window.
            collider.enabled = false;
            stats.elapsedInvTime += Time.deltaTime;
            if (stats.elapsedInvTime >= stats.invTime)
            {
                collider.enabled = true;
                stats.isInvincible = false;
                break;
            }
        }
    }
    #endregion
}
