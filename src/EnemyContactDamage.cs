/*
 * Deals this enemy's contact damage to the player when a PlayerHitbox collider enters its trigger
 * while the player still has health, then spawns a floating damage number above the player under
 * the UI root.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyContactDamage : MonoBehaviour
{
    #region Variables
    public EnemyStats stats;
    public PlayerStats playerStats;
    public GameObject damageDealtNumber;
    public GameObject UI;
    #endregion

    #region Start
    private void Start()
    {
        UI = GameObject.Find("--- UI ---");
        playerStats = GameObject.Find("Player").GetComponent<PlayerStats>();
    }
    #endregion

    // Enemy contact damage taken from player
    #region Collider Enter
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("PlayerHitbox") && playerStats.currentHealth > 0)
        {
            GameObject player = collision.gameObject.transform.parent.gameObject;

            #region Damage Taken
            // The currentHealth terms cancel, leaving physDamage*physicalRes - currentDefense +
            // penetration; the check below is true whenever that is zero or less, which gives a
            // floor of 1.
            float damageTaken = (playerStats.currentHealth - (playerStats.currentHealth -
                (stats.physDamage
                * playerStats.physicalRes
                - playerStats.currentDefense
                + stats.penetration)));

            // Prevents damage being negative
            if (playerStats.currentDefense >= (damageTaken + playerStats.currentDefense))
            {
                damageTaken = 1;
            }

            // Example: physDamage 10, physicalRes 0.8, defense 3, penetration 1 gives 6; defense
            // 12 would give -3, which becomes 1.
            playerStats.currentHealth -= Mathf.Ceil(damageTaken);

            // Damage dealt number appears
            damageDealtNumber.GetComponent<DamageDealtNumber>().unit = player;
            damageDealtNumber.transform.Find("Text").GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
            damageDealtNumber.transform.Find("Text").GetComponent<Text>().text = Mathf.Ceil(damageTaken).ToString();
            Vector2 position = new Vector2(player.transform.position.x, player.transform.position.y + 0.6f);
            // The referenced damageDealtNumber object is set up first and then cloned, so the copy
            // carries this unit, text and colour.
            Instantiate(damageDealtNumber, position, Quaternion.identity, UI.transform);
            #endregion
        }
    }
    #endregion
}
