/*
 * Watches player health each frame; the first time it is zero or below, movement, attacks and the
 * collider are switched off, health is clamped to 0 and isDead is set so this runs once.
 */
using UnityEngine;

public class PlayerDeath : MonoBehaviour
{
    #region Variables
    public PlayerStats stats;
    public PlayerMovement movement;
    public PlayerAttacks attack;
    public BoxCollider2D collider;
    #endregion

    // Disable player if HP = 0
    #region Update
    void Update()
    {
        if (stats.currentHealth <= 0 && stats.isDead == false)
        {
            movement.enabled = false;
            attack.enabled = false;
            collider.enabled = false;
            stats.currentHealth = 0;
            stats.isDead = true;

            Debug.Log("You are Dead!");
        }
    }
    #endregion
}
