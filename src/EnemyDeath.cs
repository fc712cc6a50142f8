using Pathfinding;
using UnityEngine;

/// <summary>
/// Runs the death step once, when health reaches zero or below, by setting isDead so later frames
/// skip it.
/// </summary>
public class EnemyDeath : MonoBehaviour
{
    #region Variables
    public EnemyStats stats;
    public AIPath aiPath;
    public GameObject contactDamage;
    public BoxCollider2D collider;
    public GameObject healthBar;
    #endregion

    #region OnEnable
    private void OnEnable()
    {
        healthBar = GameObject.Find("BossHealthBar");
    }
    #endregion

    // Enemy check if hp is 0
    #region Update
    private void Update()
    {
        if (stats.health <= 0 && stats.isDead == false)
        {
            stats.isDead = true;
            aiPath.enabled = false;
            contactDamage.SetActive(false);
            // Hides the boss bar only when it shows this enemy, and only when one was found.
            if (healthBar != null && healthBar.GetComponent<BossHealthBar>().boss == gameObject)
            {
                healthBar.SetActive(false);
            }
            // Clamps overkill so health never stays negative.
            stats.health = 0;

            Debug.Log(gameObject.name + " is Dead!");
        }
    }
    #endregion
}
