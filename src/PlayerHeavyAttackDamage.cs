/*
 * Deals heavy-attack damage when this trigger touches a living enemy's hitbox, rolls a critical
 * hit, spawns a coloured damage number over the enemy and grants the enemy's exp on a killing
 * blow. Damage is physical damage times resistance times 4, and times crit damage on a crit, minus
 * the enemy's defense plus penetration.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerHeavyAttackDamage : MonoBehaviour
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
        // The hitbox's parent must carry EnemyStats; hits on a dead enemy are ignored.
        if (collision.gameObject.CompareTag("EnemyHitbox") && collision.gameObject.transform.parent.gameObject.GetComponent<EnemyStats>().isDead == false)
        {
            GameObject enemy = collision.gameObject.transform.parent.gameObject;
            // Random.Range with floats includes both 0 and 1; a roll equal to currentCritChance
            // matches neither branch below, so damage stays 0 and the number's text is not
            // rewritten.
            float random = Random.Range(0.00f, 1.00f);

            EnemyStats enemyStats = enemy.GetComponent<EnemyStats>();
            float damageDealt = 0;

            // Check if enemy is immune to physical damage
            if (enemyStats.physicalRes <= 0)
            {
                // Resistance of zero or less means immunity: damage stays 0, health is unchanged
                // and a 0 is still shown.
                enemyStats.health -= 0;
            }

            // Crit dmg calculations
            else if (random < stats.currentCritChance)
            {
                // Example: currentPhysDamage 10, physicalRes 1, crit damage 1.5, defense 5,
                // penetration 0 gives 10*1*1.5*4 - 5 = 55; a non-crit gives 40 - 5 = 35.
                damageDealt = (enemyStats.health - (enemyStats.health - 
                    (stats.currentPhysDamage
                    * enemyStats.physicalRes
                    * stats.currentCritDamage
                    * 4
                    - enemyStats.defense
                    + stats.currentPenetration)));

                // Prevents damage being negative
                if (enemyStats.defense >= (damageDealt + enemyStats.defense))
                {
                    // A non-positive crit falls back to the crit damage value itself, so 1.5 shows
                    // as 2 after Mathf.Ceil.
                    damageDealt = 1 * stats.currentCritDamage;
                }
            }

            // Normal dmg calculations
            else if (random > stats.currentCritChance)
            {
                damageDealt = (enemyStats.health - (enemyStats.health - 
                    (stats.currentPhysDamage
                    * enemyStats.physicalRes
                    * 4
                    - enemyStats.defense
                    + stats.currentPenetration)));

                // Prevents damage being negative
                if (enemyStats.defense >= (damageDealt + enemyStats.defense))
                {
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
            Instantiate(damageDealtNumber, position, Quaternion.identity, UI.transform);

            // Gain EXP
            if (enemyStats.health <= 0 && enemyStats.isDead == false)
            {
                // EnemyDeath sets isDead only in its own Update, so the hit that drops health to 0
                // or below adds the enemy's exp to the player.
                stats.exp += enemyStats.exp;
            }
        }
    }
    #endregion
}
