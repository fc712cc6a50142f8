/*
 * Deals light-attack damage when this trigger touches a living enemy's hitbox, rolls a critical
 * hit, spawns a damage number over the enemy and adds its exp on a killing blow. The hit that
 * takes the combo counter to 0, the third of a chain, gets 1.5x on the physical term.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerLightAttackDamage : MonoBehaviour
{
    #region Variables
    public PlayerStats stats;
    public GameObject damageDealtNumber;
    public GameObject UI;
    #endregion

    // Player Attack Triggers to deal damage for enemies
    #region Collider Enter
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The hitbox's parent must carry EnemyStats; a dead enemy is skipped.
        if (collision.gameObject.CompareTag("EnemyHitbox") && collision.gameObject.transform.parent.gameObject.GetComponent<EnemyStats>().isDead == false)
        {
            GameObject enemy = collision.gameObject.transform.parent.gameObject;
            // The float Random.Range includes both 0 and 1; a roll exactly equal to
            // currentCritChance takes neither branch, leaving damage 0 and the number's text
            // unchanged.
            float random = Random.Range(0.00f, 1.00f);

            EnemyStats enemyStats = enemy.GetComponent<EnemyStats>();
            float damageDealt = 0;

            // Check if enemy is immune to physical damage
            if (enemyStats.physicalRes <= 0)
            {
                // Physical resistance of zero or less is immunity: health drops by 0 and a 0 is
                // still shown.
                enemyStats.health -= 0;
            }

            // Crit dmg calculations
            else if (random < stats.currentCritChance)
            {
                // Combo 1.5x dmg boost
                if (stats.comboCounter == 0)
                {
                    // The boost applies before defense is taken off. Example: currentPhysDamage
                    // 10, physicalRes 1, crit damage 2, defense 4, penetration 0 gives 10*1.5*2 -
                    // 4 = 26, against 16 without the boost.
                    damageDealt = (enemyStats.health - (enemyStats.health - 
                        (stats.currentPhysDamage
                        * 1.5f
                        * enemyStats.physicalRes
                        * stats.currentCritDamage
                        - enemyStats.defense
                        + stats.currentPenetration)));
                }
                else
                {
                    damageDealt = (enemyStats.health - (enemyStats.health - 
                        (stats.currentPhysDamage
                        * enemyStats.physicalRes
                        * stats.currentCritDamage
                        - enemyStats.defense
                        + stats.currentPenetration)));
                }

                // Prevents damage being negative
                if (enemyStats.defense >= (damageDealt + enemyStats.defense))
                {
                    // A non-positive crit becomes the crit damage value, which Mathf.Ceil then
                    // rounds up when applied.
                    damageDealt = 1 * stats.currentCritDamage;
                }
            }

            // Normal dmg calculations
            else if (random > stats.currentCritChance)
            {
                // Combo 1.5x dmg boost
                if (stats.comboCounter == 0)
                {
                    // Same example without a crit: 15 - 4 = 11 on the combo hit and 10 - 4 = 6
                    // otherwise.
                    damageDealt = (enemyStats.health - (enemyStats.health - 
                        (stats.currentPhysDamage
                        * enemyStats.physicalRes
                        * 1.5f
                        - enemyStats.defense
                        + stats.currentPenetration)));
                }
                else
                {
                    damageDealt = (enemyStats.health - (enemyStats.health - 
                        (stats.currentPhysDamage
                        * enemyStats.physicalRes
                        - enemyStats.defense
                        + stats.currentPenetration)));
                }

                // Prevents damage being negative
                if (enemyStats.defense >= (damageDealt + enemyStats.defense))
                {
                    // A hit of zero or less still deals 1.
                    damageDealt = 1;
                }
            }

            // Taking damage
            enemyStats.health -= Mathf.Ceil(damageDealt);

            // Damage dealt number appears
            damageDealtNumber.GetComponent<DamageDealtNumber>().unit = enemy;

            // Color for crit dmg
            if (random < stats.currentCritChance)
            {
                // Crits show a trailing ! in yellow; normal hits are white.
                damageDealtNumber.transform.Find("Text").GetComponent<Text>().text = Mathf.Ceil(damageDealt) + "!";
                damageDealtNumber.transform.Find("Text").GetComponent<Text>().color = new Color(1f, 234f / 255f, 0f, 1f);
            }

            // Color for normal dmg
            if (random > stats.currentCritChance)
            {
                damageDealtNumber.transform.Find("Text").GetComponent<Text>().text = Mathf.Ceil(damageDealt).ToString();
                damageDealtNumber.transform.Find("Text").GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
            }

            // Damage dealt number instantiate
            Vector2 position = new Vector2(enemy.transform.position.x, enemy.transform.position.y + 0.6f);
            // The damageDealtNumber reference is configured before Instantiate, so the clone
            // inherits the unit, text and colour set above.
            Instantiate(damageDealtNumber, position, Quaternion.identity, UI.transform);

            // Gain EXP
            if (enemyStats.health <= 0 && enemyStats.isDead == false)
            {
                // EnemyDeath sets isDead in its own Update, so this hit, which dropped health to 0
                // or below, is the one that grants exp.
                stats.exp += enemyStats.exp;
            }
        }
    }
    #endregion
}
