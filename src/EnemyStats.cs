/*
 * Holds one enemy's numbers, read and changed in place by the enemy's death, contact-damage and
 * invincibility components and by the player's attack damage scripts.
 */
using UnityEngine;

public class EnemyStats : MonoBehaviour
{
    #region Variables
    [Header("General Stats")]
    public float health;
    public float maxHealth;
    public float defense;
    public float physDamage;
    public float magicDamage;
    public float penetration;
    public float moveSpeed;
    public float runSpeed;
    public float exp;
    public int level;
    public bool isDead;

    /// <summary>
    /// physicalRes multiplies the player's physical hits; zero or less makes them deal nothing.
    /// </summary>
    [Header("Resistances")]
    public float physicalRes;
    public float fireRes;
    public float coldRes;
    public float lightningRes;
    public float poisonRes;
    public float acidRes;
    public float arcaneRes;
    public float necroticRes;
    public float radiantRes;

    [Header("Invincibility")]
    public bool isInvincible;
    public float invTime;
    public float elapsedInvTime;
    #endregion
}
