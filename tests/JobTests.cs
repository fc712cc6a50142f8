/*
 * Exercises the Game scene's player-facing behaviours through the Play base, whose constructor
 * loads a fresh scene before every test. Each test places the player, aims the mouse and holds
 * keys for a counted number of frames, then reads back component state, health values and UI
 * children. Frame counts are part of the expectations: attack, evade and invincibility windows are
 * checked by asserting on both sides of a given frame. Boss health starts at 150 and player health
 * at 100, so each damage assertion is a start value minus the hits traced so far.
 */
using System.Linq;
using Pathfinding;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job of the Game scene.
/// </summary>
public class JobTests : Play
{
    [Fact]
    public void WalkAndRun()
    {
        Animator animator = Player.GetComponent<Animator>();
        // Two frames of D alone reach a speed of 3 with the running flag set; holding shift drops
        // it to 1, and one frame without shift sets running again.
        Run(2, KeyCode.D);
        Assert.Equal(3, Body.linearVelocity.x, 3);
        Assert.True(animator.GetBool("isMoving") && animator.GetBool("isRunning"));

        Run(2, KeyCode.D, KeyCode.LeftShift);
        Assert.Equal(1, Body.linearVelocity.x, 3);
        Assert.False(animator.GetBool("isRunning"));
        Run(1, KeyCode.D);
        Assert.True(animator.GetBool("isRunning"));

        Run(2, KeyCode.W, KeyCode.A);
        // Moving diagonally keeps the total speed at 3: 3 / sqrt 2 is about 2.121 on each axis,
        // negative on x for A. Facing left flips the sprite holder's x scale to -1.
        Assert.Equal(-3 / System.MathF.Sqrt(2), Body.linearVelocity.x, 3);
        Assert.Equal(3 / System.MathF.Sqrt(2), Body.linearVelocity.y, 3);
        Assert.Equal(-1, Player.transform.Find("SpriteHolder").localScale.x);

        // With no keys held, both animator flags clear within two frames.
        Run(2);
        Assert.False(animator.GetBool("isMoving") || animator.GetBool("isRunning"));
    }

    [Fact]
    public void Evade()
    {
        GameObject hitbox = Player.transform.Find("Hitbox").gameObject;
        // Released with the press: the dash keeps the last direction.
        Run(5, KeyCode.D);
        Run(1, KeyCode.Space);
        // One frame after the press the player is evading at 7 to 8 units a second, and the hitbox
        // object is inactive.
        Run(1);
        Assert.True(Stats.isEvading);
        Assert.False(hitbox.activeSelf);
        Assert.InRange(Body.linearVelocity.x, 7, 8);

        // Twelve frames later the hitbox is back, but a second press is still refused, so the
        // evade's cooldown outlasts the dash.
        Run(12, KeyCode.D);
        Assert.True(hitbox.activeSelf);
        Run(1, KeyCode.D, KeyCode.Space);
        Assert.False(Stats.isEvading);

        // After 24 more frames of D, the same press starts a new evade.
        Run(24, KeyCode.D);
        Run(1, KeyCode.D, KeyCode.Space);
        Assert.True(Stats.isEvading);
    }

    [Fact]
    public void AimAtTheMouse()
    {
        Transform triggers = Player.transform.Find("AttackTriggers");
        // Aim(1, 1) puts the mouse at pixel (730, 450), and the triggers turn to face it: atan2(1,
        // 1) is 45 degrees.
        Aim(1, 1);
        Run(1);
        Assert.Equal(45, triggers.rotation.eulerAngles.z, 2);

        // After a left click the triggers keep 45 degrees for ten frames, even with the mouse
        // moved to (-1, 1), and turn to 135 only once the attack is over.
        Run(1, KeyCode.Mouse0);
        Aim(-1, 1);
        Run(10);
        Assert.Equal(45, triggers.rotation.eulerAngles.z, 2);
        Run(10);
        Assert.Equal(135, triggers.rotation.eulerAngles.z, 2);
    }

    [Fact]
    public void LightAttackCombo()
    {
        // FaceBoss places the player at (2.8, 0) aiming at (4, 0) with no crits. The trigger is
        // active a frame after the click and gone 18 frames later, leaving the boss at 145 from a
        // 5 point hit.
        FaceBoss(0);
        GameObject trigger = Player.transform.Find("AttackTriggers").Find("LightAttackTrigger").gameObject;
        Run(1, KeyCode.Mouse0);
        Run(1);
        Assert.True(trigger.activeSelf);
        Run(18);
        Assert.False(trigger.activeSelf);
        Assert.Equal(145, Boss.health);

        // The next two combo hits take 15 together, 145 to 130.
        LightAttack();
        LightAttack();
        Assert.Equal(130, Boss.health);

        // The fourth click waits until comboTime has passed.
        LightAttack();
        // The fourth click did no damage. After 30 idle frames, two further hits take 10 together,
        // 130 to 120.
        Assert.Equal(130, Boss.health);
        Run(30);
        LightAttack();
        LightAttack();
        Assert.Equal(120, Boss.health);
    }

    [Fact]
    public void HeavyAttack()
    {
        FaceBoss(0);
        GameObject trigger = Player.transform.Find("AttackTriggers").Find("HeavyAttackTrigger").gameObject;
        Run(1, KeyCode.Mouse1, KeyCode.D);
        Run(10, KeyCode.D);
        // x is recorded 11 frames into the heavy attack; holding D through the next 35 frames must
        // not move the player off it.
        float x = Player.transform.position.x;
        Assert.False(trigger.activeSelf);

        Run(10, KeyCode.D);
        // The trigger turns on between frames 11 and 21 and deals 35, 150 to 115.
        Assert.True(trigger.activeSelf);
        Assert.Equal(115, Boss.health);
        Run(25, KeyCode.D);
        Assert.False(trigger.activeSelf);
        Assert.Equal(x, Player.transform.position.x);

        // Once the attack has ended, the held D moves the player again.
        Run(10, KeyCode.D);
        Assert.True(Player.transform.position.x > x);
    }

    [Fact]
    public void DamageFloorsAndImmunity()
    {
        FaceBoss(0);
        // With the boss's defense at 100, a plain light hit still takes 1 point, 150 to 149.
        Boss.defense = 100;
        LightAttack();
        Assert.Equal(149, Boss.health);

        // A crit's floor is the crit multiplier, rounded up.
        Stats.currentCritChance = 1;
        // With every hit a crit, the next one takes 2, 149 to 147.
        LightAttack();
        Assert.Equal(147, Boss.health);
        Assert.Equal("2!", Numbers().Last().text);

        // With physicalRes at 0 the next hit takes nothing at all, so the floor does not apply
        // there.
        Boss.physicalRes = 0;
        LightAttack();
        Assert.Equal(147, Boss.health);

        // The player's defense of 100 likewise floors the boss's contact damage at 1, 100 to 99.
        Stats.currentDefense = 100;
        Place(3.5f, 0);
        Run(2);
        Assert.Equal(99, Stats.currentHealth);
    }

    [Fact]
    public void DamageNumbers()
    {
        FaceBoss(0);
        // Three frames after a plain click exactly one number exists: a white 5 whose holder sits
        // 0.6 above the boss.
        Run(1, KeyCode.Mouse0);
        Run(3);
        Text number = Numbers().Single();
        Transform holder = number.transform.parent;
        Assert.Equal("5", number.text);
        Assert.Equal((1f, 1f, 1f, 1f), (number.color.r, number.color.g, number.color.b, number.color.a));
        Assert.Equal(new Vector3(4, 0.6f), holder.position);

        // Moving the boss moves the holder with it. Over these ten frames the text's local y keeps
        // rising and it stays fully opaque.
        Find("Boss").transform.position = new Vector3(5, 1);
        float drift = number.transform.localPosition.y;
        Run(10);
        Assert.Equal(new Vector3(5, 1.6f), holder.position);
        Assert.True(number.transform.localPosition.y > drift);
        Assert.Equal(1, number.color.a);

        // By 23 frames after the hit the number is fading, and 30 frames later it is gone from the
        // UI.
        Run(20);
        Assert.InRange(number.color.a, 0.01f, 0.99f);
        Run(30);
        Assert.Empty(Numbers());
    }

    [Fact]
    public void ContactDamage()
    {
        // At (3.5, 0) the boss's contact costs 10 health within two frames, and the number's
        // holder sits 0.6 above the player.
        Place(3.5f, 0);
        Run(2);
        Assert.Equal(90, Stats.currentHealth);
        Text number = Numbers().Single();
        Assert.Equal("10", number.text);
        Assert.Equal(new Vector3(3.5f, 0.6f), number.transform.parent.position);
    }

    [Fact]
    public void Invincibility()
    {
        BoxCollider2D playerHitbox = Player.transform.Find("Hitbox").GetComponent<BoxCollider2D>();
        // After the first contact hit, the hitbox collider is still off 57 frames on and health
        // stays at 90. Ten frames later the window has ended and a second hit brings health to 80.
        Place(3.5f, 0);
        Run(2);
        Run(55);
        Assert.False(playerHitbox.enabled);
        Assert.Equal(90, Stats.currentHealth);
        Run(10);
        Assert.Equal(80, Stats.currentHealth);

        // Reloading the scene checks the boss's own hitbox: it is off 5 frames after a click and
        // back on 12 frames later.
        Load(false);
        FaceBoss(0);
        BoxCollider2D bossHitbox = Find("Boss").transform.Find("Hitbox").GetComponent<BoxCollider2D>();
        Run(1, KeyCode.Mouse0);
        Run(4);
        Assert.False(bossHitbox.enabled);
        Run(12);
        Assert.True(bossHitbox.enabled);
    }

    [Fact]
    public void EnemyDeathGivesExperience()
    {
        FaceBoss(0);
        // After thirteen idle frames, one 5 point hit kills the boss. Its death is logged, pathing
        // and contact damage are off, the bar hides, and 300 experience raises the player to level
        // 2.
        Boss.health = 5;
        Run(13);
        LightAttack();
        Assert.Contains("Boss is Dead!", log.ToString());
        Assert.Equal(0, Boss.health);
        Assert.False(Find("Boss").GetComponent<AIPath>().enabled);
        Assert.False(Find("Boss").transform.Find("ContactDamage").gameObject.activeSelf);
        Assert.False(UI.Find("BossHealthBar").gameObject.activeSelf);
        Assert.Equal(300, Stats.exp);
        Assert.Equal(2, Stats.level);

        // Another enemy dies even when woken with no boss bar showing, and leaves a showing bar alone.
        GameObject bar = UI.Find("BossHealthBar").gameObject;
        // Enemy clones the boss at (8, 0) under the enemies group with isDead cleared and health
        // at -3. The next frame must detect the death and clamp health to 0.
        EnemyStats Enemy()
        {
            EnemyStats enemy = Object.Instantiate(Find("Boss"), new Vector3(8, 0), Quaternion.identity, Find("--- Enemies ---").transform).GetComponent<EnemyStats>();
            enemy.isDead = false;
            enemy.health = -3;
            return enemy;
        }
        EnemyStats slime = Enemy();
        Run(1);
        Assert.Equal(0, slime.health);
        // With the bar shown by hand, a second enemy's death must leave it showing.
        bar.SetActive(true);
        Enemy();
        Run(1);
        Assert.True(bar.activeSelf);
    }

    [Fact]
    public void PlayerDeath()
    {
        // With defense at -100, contact kills the player within three frames: death is logged and
        // movement, attacks and the hitbox are disabled.
        Stats.currentDefense = -100;
        Place(3.5f, 0);
        Run(3);
        Assert.Contains("You are Dead!", log.ToString());
        Assert.Equal(0, Stats.currentHealth);
        Assert.False(Player.GetComponent<PlayerMovement>().enabled);
        Assert.False(Player.GetComponent<PlayerAttacks>().enabled);
        Assert.False(Player.transform.Find("Hitbox").GetComponent<BoxCollider2D>().enabled);
        // Unlike the invincibility window, the hitbox stays disabled 65 frames after death.
        Run(65);
        Assert.False(Player.transform.Find("Hitbox").GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void Levelling()
    {
        // The first KeypadPlus press brings exp to 300 and level 2, with 125 health and the listed
        // defense and damage values. A second press leaves the level at 2, and a third reaches
        // level 3 with 157 health.
        Press(KeyCode.KeypadPlus);
        Assert.Equal((300f, 2), (Stats.exp, Stats.level));
        Assert.Equal((125f, 125f, 125f), (Stats.baseHealth, Stats.currentHealth, Stats.maxHealth));
        Assert.Equal((3f, 13f, 7f), (Stats.currentDefense, Stats.currentPhysDamage, Stats.currentMagicDamage));

        Press(KeyCode.KeypadPlus);
        Assert.Equal(2, Stats.level);
        Press(KeyCode.KeypadPlus);
        Assert.Equal(3, Stats.level);
        Assert.Equal(157, Stats.currentHealth);
    }

    [Fact]
    public void Hud()
    {
        // Health set to 60 directly shows on the bar's text and slider after one frame, against a
        // maximum of 100.
        Stats.currentHealth = 60;
        Run(1);
        Transform healthBar = UI.Find("PlayerUI").Find("PlayerHealthBar");
        BossHealthBar bossBar = UI.Find("BossHealthBar").GetComponent<BossHealthBar>();
        Assert.Equal("60 / 100", healthBar.GetComponent<PlayerHealthBar>().health.text);
        Assert.Equal((100f, 60f), (healthBar.GetComponent<Slider>().maxValue, healthBar.GetComponent<Slider>().value));
        Assert.Equal("Level 1", UI.Find("PlayerUI").Find("Level").GetComponent<Text>().text);
        Assert.Equal(("Boss", "150 / 150"), (bossBar.bossName.text, bossBar.health.text));
        Assert.Equal(150, bossBar.GetComponent<Slider>().value);
        // The boss bar must be the UI's last child, so it draws over the other UI elements.
        Assert.Same(bossBar.transform, UI.GetChild(UI.childCount - 1));
    }

    [Fact]
    public void Interact()
    {
        GameObject outline = Find("Villager").transform.Find("Outline").gameObject;
        // At (-3, 0) the villager's outline shows; at the origin it hides again.
        Place(-3, 0);
        Run(2);
        Assert.True(outline.activeSelf);
        Place(0, 0);
        Run(2);
        Assert.False(outline.activeSelf);

        GameObject lever = Find("Lever");
        Place(0, -2.5f);
        // At (0, -2.5), E used on the lever stops the player for the next frame even with D held.
        // It activates OnInteraction, logs, clears the lever's tag and leaves isInteracting false.
        Run(2, KeyCode.D);
        Run(1, KeyCode.E);
        Run(1, KeyCode.D);
        Assert.Equal(0, Body.linearVelocity.x);
        Assert.True(lever.transform.Find("OnInteraction").gameObject.activeSelf);
        Assert.Contains("Interacted", log.ToString());
        Assert.Equal("Untagged", lever.tag);
        Assert.False(Stats.isInteracting);
    }

    [Fact]
    public void Dialogue()
    {
        // Talking sets isInteracting, hides the player UI and moves the camera follower to (-3.5,
        // 1).
        Talk();
        Assert.True(Stats.isInteracting);
        Assert.False(UI.Find("PlayerUI").gameObject.activeSelf);
        Assert.Equal(new Vector3(-3.5f, 1), Find("PlayerFollower").transform.position);
        Run(10);
        // Ten frames in, the line is partly typed. With StartsWith's arguments in this order, it
        // checks that typed is a prefix of the full line. The lens is between 4 and 3.5, and the
        // window is still scaling in.
        string typed = Window.textField.text;
        Assert.InRange(typed.Length, 1, 11);
        Assert.StartsWith(typed, "Hello there.");
        Assert.InRange(Lens, 3.51f, 3.99f);
        Assert.InRange(Window.transform.localScale.x, 0.01f, 0.99f);

        // After 30 more frames the line is complete, the lens has settled at 3.5, and the window
        // is full size at (-4, 0.5).
        Run(30);
        Assert.Equal("Hello there.", Window.textField.text);
        Assert.Equal((3.5f, Vector3.one), (Lens, Window.transform.localScale));
        Assert.Equal(new Vector3(-4, 0.5f), Window.transform.position);

        // The next line, then the whole of it at once with E.
        Press(KeyCode.Mouse0);
        // Four frames into the next line, the window has moved to (-5, 1.5).
        Run(4);
        Assert.True(Window.textField.text.Length < "The boss waits east.".Length);
        Assert.Equal(new Vector3(-5, 1.5f), Window.transform.position);
        Press(KeyCode.E);
        Assert.Equal("The boss waits east.", Window.textField.text);

        Press(KeyCode.Mouse0);
        Run(40);
        // Alpha1 picks the first choice, which leads to the closing line. One more click ends the
        // dialogue over 30 frames: the lens returns to 4 and the HUD comes back.
        Press(KeyCode.Alpha1);
        Run(40);
        Assert.Equal("Good luck!", Window.textField.text);
        Press(KeyCode.Mouse0);
        Run(30);
        Assert.Equal(4, Lens);
        Assert.False(Window.gameObject.activeSelf);
        Assert.False(Stats.isInteracting);
        Assert.True(UI.Find("PlayerUI").gameObject.activeSelf);
        Assert.Contains("End of Dialogue.", log.ToString());
    }

    [Fact]
    public void DialogueChoices()
    {
        ToChoice();
        Transform choices = Window.transform.Find("Choices");
        Assert.Equal("Will you go?", Window.textField.text);
        Assert.Equal(new[] { "Yes", "No", "Later" }, Enumerable.Range(0, 3).Select(i => choices.GetChild(i).GetComponent<Text>().text));

        // Aim(-4, -0.4) puts the mouse at pixel (280, 324), over the second choice, which gains an
        // outline while the first has none.
        Aim(-4, -0.4f);
        Run(1);
        Assert.True(choices.Find("Choice2").GetComponent<Outline>().enabled);
        Assert.False(choices.Find("Choice1").GetComponent<Outline>().enabled);

        // Alpha2 chooses the second option: the choices hide and index jumps to 4, the line for
        // that answer.
        Press(KeyCode.Alpha2);
        Run(1);
        Assert.False(choices.gameObject.activeSelf);
        Assert.Equal(4, Window.index);
        Run(50);
        Assert.Equal("Then stay safe.", Window.textField.text);
    }

    [Fact]
    public void CameraTarget()
    {
        // While walking, the follower sits on the player. Once talking, it moves to (-3.5, 1) and
        // stays there.
        Run(10, KeyCode.D);
        Assert.Equal(Player.transform.position, Find("PlayerFollower").transform.position);

        Run(1);
        Talk();
        Run(10);
        Assert.Equal(new Vector3(-3.5f, 1), Find("PlayerFollower").transform.position);
    }

    [Fact]
    public void DrawOrder()
    {
        // With the player below the others at y -2 their z becomes 1; above them at y 2 it becomes
        // -1.
        Place(0, -2);
        Run(1);
        Assert.Equal(new[] { 1f, 1f, 1f }, new[] { "Boss", "Villager", "Guard" }.Select(n => Find(n).transform.position.z));
        Place(0, 2);
        Run(1);
        Assert.Equal(new[] { -1f, -1f, -1f }, new[] { "Boss", "Villager", "Guard" }.Select(n => Find(n).transform.position.z));
    }

    [Fact]
    public void ControlsWindow()
    {
        // Tab toggles the controls window, and the hint stays hidden after the first press.
        Press(KeyCode.Tab);
        Assert.True(UI.Find("Controls").gameObject.activeSelf);
        Assert.False(UI.Find("Hint").gameObject.activeSelf);
        Press(KeyCode.Tab);
        Assert.False(UI.Find("Controls").gameObject.activeSelf);
        Assert.False(UI.Find("Hint").gameObject.activeSelf);
    }

    [Fact]
    public void RestartAndQuit()
    {
        GameObject player = Player;
        Stats.currentHealth = 20;
        // R reloads the scene, so a new Player object with full health replaces the old one.
        // Escape sets Host.quit.
        Press(KeyCode.R);
        Assert.NotSame(player, Player);
        Assert.Equal(100, Stats.currentHealth);

        Press(KeyCode.Escape);
        Assert.True(Host.quit);
    }
}
