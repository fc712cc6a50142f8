/*
 * Levels the player up from exp thresholds checked every frame: 300 total exp reaches level 2 and
 * 900 reaches level 3, and exp is never spent. Each level multiplies base health, defense and both
 * damages by 1.25, rounds up, copies them to the current values and refills health.
 */
using UnityEngine;

public class PlayerLevelSystem : MonoBehaviour
{
    #region Variables
    public PlayerStats stats;
    #endregion

    #region Update


    private void Update()
    {
        // DEBUG: Level Up Key
        if (Input.GetKeyDown(KeyCode.KeypadPlus))
        {
            stats.exp += 300;
        }

        // Level Up: Level 1 -> 2
        if (stats.exp >= 300 && stats.level == 1)
        {
            stats.level = 2;
            // Example: baseHealth 100 becomes 125 at level 2 and 157 at level 3, as 156.25 rounds
            // up.
            stats.baseHealth = Mathf.CeilToInt(stats.baseHealth * 1.25f);
            stats.baseDefense = Mathf.CeilToInt(stats.baseDefense * 1.25f);
            stats.basePhysDamage = Mathf.CeilToInt(stats.basePhysDamage * 1.25f);
            stats.baseMagicDamage = Mathf.CeilToInt(stats.baseMagicDamage * 1.25f);

            stats.currentHealth = stats.baseHealth;
            stats.maxHealth = stats.baseHealth;
            stats.currentDefense = stats.baseDefense;
            stats.currentPhysDamage = stats.basePhysDamage;
            stats.currentMagicDamage = stats.baseMagicDamage;
        }

        // Level Up: Level 2 -> 3
        if (stats.exp >= 900 && stats.level == 2)
        {
            // This check follows the first in the same frame, so 900 or more exp at level 1 raises
            // the player two levels at once.
            stats.level = 3;
            stats.baseHealth = Mathf.CeilToInt(stats.baseHealth * 1.25f);
            stats.baseDefense = Mathf.CeilToInt(stats.baseDefense * 1.25f);
            stats.basePhysDamage = Mathf.CeilToInt(stats.basePhysDamage * 1.25f);
            stats.baseMagicDamage = Mathf.CeilToInt(stats.baseMagicDamage * 1.25f);

            stats.currentHealth = stats.baseHealth;
            stats.maxHealth = stats.baseHealth;
            stats.currentDefense = stats.baseDefense;
            stats.currentPhysDamage = stats.basePhysDamage;
            stats.currentMagicDamage = stats.baseMagicDamage;
        }
    }

    #endregion
}
