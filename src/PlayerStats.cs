/*
 * Holds the player's numbers and state flags, shared by the movement, attack, damage, interaction,
 * level and death components. Awake copies each base stat into its current value, so the base
 * values become the starting stats.
 */
using UnityEngine;

public class PlayerStats : MonoBehaviour
{
    #region Variables
    [Header("Base Stats")]
    public float baseHealth;
    public float baseDefense;
    public float basePhysDamage;
    public float baseMagicDamage;
    public float basePenetration;
    public float baseCritChance;
    public float baseCritDamage;
    public float baseMoveSpeed;
    public bool isDead;

    [Header("Current Stats")]
    public float maxHealth;
    public float currentHealth;
    public float currentDefense;
    public float currentPhysDamage;
    public float currentMagicDamage;
    public float currentPenetration;
    /// <summary>
    /// Compared with a roll from 0 to 1, so 0.25 crits about a quarter of the time.
    /// </summary>
    public float currentCritChance;
    /// <summary>
    /// Multiplier applied on a crit, and also the minimum crit when the formula goes to zero or
    /// below.
    /// </summary>
    public float currentCritDamage;
    public float currentMoveSpeed;
    public float exp;
    public int level;

    [Header("Evade Stats")]
    public int evadeCounter;
    public float evadeTime = 0f;
    public float elapsedEvadeTime;
    public float evadeCooldown;
    /// <summary>
    /// Overwritten to 8 at the start of each dash and decayed by PlayerMovement.Evade.
    /// </summary>
    public float evadeMoveSpeed;
    public bool isEvading;
    public bool readyToEvade;

    [Header("Attack Stats")]
    public bool isAttacking;

    [Header("Light Attack")]
    public float lightAttackTime;
    public float elapsedLightAttackTime;
    public float lightAttackCooldown;
    /// <summary>
    /// Counted down from 3 by PlayerAttacks; the hit that reaches 0 gets the light-attack bonus.
    /// </summary>
    public int comboCounter;
    public float comboTime;
    public float elapsedComboTime;
    public bool isInCombo;

    [Header("Heavy Attack")]
    public float heavyAttackOffset;
    public float heavyAttackTime;
    public float elapsedHeavyAttackTime;
    public float heavyAttackCooldown;
    public bool isPerformingHeavyAttack;

    /// <summary>
    /// physicalRes below multiplies incoming enemy contact damage.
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

    [Header("Interaction Stats")]
    public bool isInteracting;
    public bool allowInteraction;

    [Header("Invincibility")]
    public bool isInvincible;
    public float invTime;
    public float elapsedInvTime;

    /// <summary>
    /// inTown below blocks attacks and swaps Shift's role in PlayerMovement.
    /// </summary>
    [Header("Additional Stats")]
    public bool inTown;
    public bool inInventory;
    #endregion

    #region Awake
    private void Awake()
    {
        currentHealth = baseHealth;
        maxHealth = currentHealth;
        currentDefense = baseDefense;
        currentPhysDamage = basePhysDamage;
        currentMagicDamage = baseMagicDamage;
        currentPenetration = basePenetration;
        currentCritChance = baseCritChance;
        currentCritDamage = baseCritDamage;
        currentMoveSpeed = baseMoveSpeed;
    }
    #endregion
}
