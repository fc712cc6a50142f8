using Cinemachine;
using Pathfinding;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the objects of the scene "Game" with their inspector values, as Unity would load them.
/// </summary>
public static class GameScene
{
    #region Variables
    // Set by the argument "town", as a town scene would set it.
    public static bool inTown;
    #endregion

    #region Build
    /// <summary>
    /// Program.Status and the tests look objects up by name ("Player", "Boss", "--- UI ---",
    /// "DialogueManager", "Virtual Camera", "PlayerFollower"), so a rename here must be made there
    /// too.
    /// </summary>
    public static void Build()
    {
        GameObject mainCamera = Make("Main Camera", null, 0, 0);
        // With the camera at x, y 0, the screen's middle pixel (640, 360) maps to world (0, 0).
        mainCamera.transform.localPosition = new Vector3(0, 0, -10);
        mainCamera.AddComponent<Camera>().orthographicSize = 4;
        // Lens 4 is the resting size: the tests expect 3.5 during a dialogue and 4 again once it
        // ends.
        Make("Virtual Camera", null, 0, 0).AddComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize = 4;
        // Made before the player; its player and stats are wired once the player exists.
        PlayerFollower follower = Make("PlayerFollower", null, 0, 0).AddComponent<PlayerFollower>();
        Make("GameManager", null, 0, 0).AddComponent<GameManager>();
        // Built first because the attack triggers and the boss's contact damage hold it.
        GameObject damageNumber = DamageNumber();

        #region Player
        GameObject player = Make("Player", null, 0, 0, tag: "Player");
        PlayerStats stats = player.AddComponent<PlayerStats>();
        // The tests count on these values: a run of 3 and a walk of 1 unit per second from
        // baseMoveSpeed 1, and 5 off the boss (150 to 145) for a plain light hit against its
        // defense 5.
        stats.baseHealth = 100;
        stats.baseDefense = 2;
        stats.basePhysDamage = 10;
        stats.baseMagicDamage = 5;
        stats.baseCritChance = 0.2f;
        stats.baseCritDamage = 1.5f;
        stats.baseMoveSpeed = 1;
        stats.level = 1;
        stats.evadeTime = 0.2f;
        stats.evadeCooldown = 0.6f;
        stats.readyToEvade = true;
        stats.lightAttackTime = 0.15f;
        stats.lightAttackCooldown = 0.3f;
        stats.comboCounter = 3;
        stats.comboTime = 0.8f;
        stats.heavyAttackOffset = 0.3f;
        stats.heavyAttackTime = 0.2f;
        stats.heavyAttackCooldown = 0.8f;
        stats.physicalRes = 1;
        stats.allowInteraction = true;
        stats.invTime = 1;
        // Read once here, so GameScene.inTown must be set before the scene is built.
        stats.inTown = inTown;
        follower.player = player;
        follower.stats = stats;

        Rigidbody2D body = player.AddComponent<Rigidbody2D>();
        GameObject spriteHolder = Make("SpriteHolder", player, 0, 0);
        // The player's only hitbox. Death and invincibility both get this collider, and the tests
        // see it disabled while the player is invincible and after death.
        BoxCollider2D hitbox = Box(Make("Hitbox", player, 0, 0, tag: "PlayerHitbox"), 0.5f, 0.8f);
        PlayerInteractor interactor = Make("Interactor", player, 0, 0).AddComponent<PlayerInteractor>();
        interactor.stats = stats;
        interactor.rb = body;
        // This 1.5 by 1.5 box must overlap an object's 1 by 1 "Range". At x = -3 it reaches -3.75,
        // inside the villager's range from -4.5 to -3.5; at (0, 0) it touches none.
        Box(interactor.gameObject, 1.5f, 1.5f);
        GameObject triggers = Make("AttackTriggers", player, 0, 0);
        triggers.AddComponent<PlayerAttackTriggersRotation>().stats = stats;
        // Both triggers start inactive and sit on the +x axis of "AttackTriggers", so they swing
        // with its aim. The light one is 0.7 out; the heavy one is 0.8 out with a larger box.
        GameObject lightTrigger = Make("LightAttackTrigger", triggers, 0.7f, 0, active: false);
        Box(lightTrigger, 0.8f, 0.8f);
        PlayerLightAttackDamage lightDamage = lightTrigger.AddComponent<PlayerLightAttackDamage>();
        lightDamage.stats = stats;
        lightDamage.damageDealtNumber = damageNumber;
        GameObject heavyTrigger = Make("HeavyAttackTrigger", triggers, 0.8f, 0, active: false);
        Box(heavyTrigger, 1.2f, 1.2f);
        PlayerHeavyAttackDamage heavyDamage = heavyTrigger.AddComponent<PlayerHeavyAttackDamage>();
        heavyDamage.stats = stats;
        heavyDamage.damageDealtNumber = damageNumber;

        PlayerMovement movement = player.AddComponent<PlayerMovement>();
        movement.stats = stats;
        movement.rb = body;
        movement.spriteHolder = spriteHolder;
        // One Animator is shared: movement sets its bools, and Program.Status reads "isMoving",
        // "isRunning" and "isEvading" from it.
        movement.animator = player.AddComponent<Animator>();
        PlayerAttacks attacks = player.AddComponent<PlayerAttacks>();
        attacks.stats = stats;
        attacks.lightAttackTrigger = lightTrigger;
        attacks.heavyAttackTrigger = heavyTrigger;
        PlayerDeath death = player.AddComponent<PlayerDeath>();
        death.stats = stats;
        death.movement = movement;
        death.attack = attacks;
        death.collider = hitbox;
        player.AddComponent<PlayerLevelSystem>().stats = stats;
        PlayerInvincibility invincibility = player.AddComponent<PlayerInvincibility>();
        invincibility.stats = stats;
        invincibility.collider = hitbox;
        #endregion

        #region Enemies
        // The boss sits under the "--- Enemies ---" root, 4 units right of the player; the tests
        // instantiate more enemies under the same root.
        GameObject boss = Make("Boss", Make("--- Enemies ---", null, 0, 0), 4, 0);
        EnemyStats bossStats = boss.AddComponent<EnemyStats>();
        // health and maxHealth start equal, so the boss bar shows "150 / 150".
        bossStats.health = 150;
        bossStats.maxHealth = 150;
        bossStats.defense = 5;
        bossStats.physDamage = 12;
        bossStats.physicalRes = 1;
        // The tests expect this 300 to take the player from level 1 to 2 when the boss dies.
        bossStats.exp = 300;
        bossStats.level = 3;
        bossStats.invTime = 0.2f;
        BoxCollider2D bossHitbox = Box(Make("Hitbox", boss, 0, 0, tag: "EnemyHitbox"), 1, 1);
        // Contact damage lives on its own child so the boss's death can switch it off alone. The
        // tests expect a touch to take 10 (100 to 90) from physDamage 12 against the player's
        // defense 2.
        EnemyContactDamage contactDamage = Make("ContactDamage", boss, 0, 0).AddComponent<EnemyContactDamage>();
        contactDamage.stats = bossStats;
        contactDamage.damageDealtNumber = damageNumber;
        Box(contactDamage.gameObject, 0.8f, 0.8f);
        EnemyDeath bossDeath = boss.AddComponent<EnemyDeath>();
        bossDeath.stats = bossStats;
        // Created here only to hand to EnemyDeath; the tests expect it disabled after the boss
        // dies.
        bossDeath.aiPath = boss.AddComponent<AIPath>();
        bossDeath.contactDamage = contactDamage.gameObject;
        bossDeath.collider = bossHitbox;
        EnemyInvincibility bossInvincibility = boss.AddComponent<EnemyInvincibility>();
        bossInvincibility.stats = bossStats;
        bossInvincibility.collider = bossHitbox;
        boss.AddComponent<ZIndexControl>();
        #endregion

        #region UI
        // The UI root is handed to light and heavy damage, and Program.Status reads damage numbers
        // from its direct children only.
        GameObject ui = Make("--- UI ---", null, 0, 0, ui: true);
        lightDamage.UI = ui;
        heavyDamage.UI = ui;
        ui.AddComponent<UILogic>();
        TestTips tips = ui.AddComponent<TestTips>();
        // Built before PlayerUI, yet the tests expect the boss bar to end as the UI's last child.
        GameObject bossBar = Make("BossHealthBar", ui, 0, 0, ui: true);
        bossBar.AddComponent<Slider>();
        BossHealthBar bossHealthBar = bossBar.AddComponent<BossHealthBar>();
        bossHealthBar.boss = boss;
        bossHealthBar.bossName = Label("Name", bossBar, "");
        bossHealthBar.health = Label("Health", bossBar, "");
        GameObject playerUI = Make("PlayerUI", ui, 0, 0, ui: true);
        GameObject healthBar = Make("PlayerHealthBar", playerUI, 0, 0, ui: true);
        healthBar.AddComponent<Slider>();
        PlayerHealthBar playerHealthBar = healthBar.AddComponent<PlayerHealthBar>();
        playerHealthBar.stats = stats;
        playerHealthBar.health = Label("Health", healthBar, "");
        Label("Level", playerUI, "").gameObject.AddComponent<PlayerLevel>().stats = stats;
        // The hint shows and the controls window is hidden at start. The first Tab shows the
        // controls and hides the hint, which then stays hidden.
        tips.hint = Label("Hint", ui, "Press Tab for the controls").gameObject;
        tips.controlsWindow = Label("Controls", ui, "WASD move, Shift walk or run, Space evade, left click light attack, right click heavy attack, E interact, 1 to 3 choose, R restart, Escape quit").gameObject;
        tips.controlsWindow.SetActive(false);
        #endregion

        #region Dialogue
        // Starts inactive and at scale zero; the tests see it grow to scale 1 as a dialogue opens.
        GameObject window = Make("DialogueWindow", Make("DialogueManager", null, 0, 0), 0, 0, ui: true, active: false);
        window.transform.localScale = Vector3.zero;
        DialogueWindow dialogueWindow = window.AddComponent<DialogueWindow>();
        dialogueWindow.player = player;
        dialogueWindow.stats = stats;
        dialogueWindow.playerUI = playerUI;
        dialogueWindow.soundLibrary = window.transform.parent.gameObject.AddComponent<SoundLibrary>();
        // An empty array, so the typewriter has no sound to play.
        dialogueWindow.soundLibrary.typeWriter = new AudioSource[0];
        dialogueWindow.textField = Label("Text", Make("Field", window, 0, 0, ui: true), "");
        dialogueWindow.lines = new System.Collections.Generic.List<DialogueLine>();
        Make("Pointer", window, 0, 0, ui: true);
        GameObject choices = Make("Choices", window, 0, 0, ui: true, active: false);
        dialogueWindow.dialogueChoiceWindow = choices;
        // Every choice holds this same array of all three.
        var options = new DialogueChoice[3];
        for (int i = 0; i < 3; i++)
        {
            // In front of the NPCs' ranges, so the mouse finds the choices first.
            Text text = Label("Choice" + (i + 1), choices, "");
            // Local y is -0.6, -0.9 and -1.2 below the window. With the window over the villager
            // at (-4, 0.5), "Choice2" lies at world (-4, -0.4), where the tests aim.
            text.transform.localPosition = new Vector3(0, -0.6f - 0.3f * i, -2);
            Box(text.gameObject, 1, 0.25f);
            options[i] = text.gameObject.AddComponent<DialogueChoice>();
            options[i].dialogueWindow = dialogueWindow;
            options[i].textField = text;
            options[i].outline = text.gameObject.AddComponent<Outline>();
            options[i].outline.enabled = false;
            // 1-based, like the keys Alpha1 to Alpha3.
            options[i].dialogueChoice = i + 1;
            options[i].options = options;
        }
        #endregion

        #region NPCs
        GameObject npcs = Make("--- NPCs ---", null, 0, 0);
        // Only the villager is tagged "Interactable" and has a "Range"; the guard speaks only as
        // participant 1 of the villager's dialogue.
        GameObject villager = Interactable("Villager", npcs, -4, 0, "Interactable", true);
        GameObject guard = Interactable("Guard", npcs, -5, 1, "Untagged", false);
        villager.AddComponent<ZIndexControl>();
        guard.AddComponent<ZIndexControl>();
        GameObject villagerLines = villager.transform.Find("OnInteraction").Find("DialogueLines").gameObject;
        GameObject guardLines = guard.transform.Find("OnInteraction").Find("DialogueLines").gameObject;
        // Lines are linked by index across both NPCs' holders, and participant indexes
        // npcsInDialogue (0 villager, 1 guard). The tests see the window 0.5 above the speaker:
        // (-4, 0.5) for the villager, (-5, 1.5) for the guard.
        Line(villagerLines, 0, 0, "Hello there.");
        Line(guardLines, 1, 1, "The boss waits east.");
        DialogueLine question = Line(villagerLines, 2, 0, "Will you go?");
        question.giveChoice = true;
        question.choiceText = new[] { "Yes", "No", "Later" };
        question.sendToLine = new[] { 3, 4, 5 };
        Line(villagerLines, 3, 0, "Good luck!").finalDialogue = true;
        Line(villagerLines, 4, 0, "Then stay safe.").finalDialogue = true;
        Line(guardLines, 5, 1, "Come back soon.");
        // Sits on "OnInteraction", which starts inactive; the tests see interacting activate it on
        // the lever.
        NPCInteraction talk = villager.transform.Find("OnInteraction").gameObject.AddComponent<NPCInteraction>();
        talk.isDialogue = true;
        talk.npcsInDialogue = new[] { villager, guard };
        talk.playerUI = playerUI;

        GameObject lever = Interactable("Lever", npcs, 0, -3, "Interactable", true);
        // The tests see the lever's tag turn "Untagged" after its first use.
        lever.transform.Find("OnInteraction").gameObject.AddComponent<NPCInteraction>().isOneTimeInteraction = true;
        #endregion
    }
    #endregion

    #region Helpers
    /// <summary>
    /// A UI object gets a RectTransform. The parent is set before localPosition, so x and y are
    /// local to it, and the object is shown or hidden last, once it sits in its place.
    /// </summary>
    static GameObject Make(string name, GameObject parent, float x, float y, bool ui = false, bool active = true, string tag = "Untagged")
    {
        GameObject gameObject = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null)
        {
            gameObject.transform.parent = parent.transform;
        }
        gameObject.transform.localPosition = new Vector3(x, y);
        gameObject.tag = tag;
        gameObject.SetActive(active);
        return gameObject;
    }

    static BoxCollider2D Box(GameObject gameObject, float width, float height)
    {
        BoxCollider2D box = gameObject.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        return box;
    }

    static Text Label(string name, GameObject parent, string text)
    {
        Text label = Make(name, parent, 0, 0, ui: true).AddComponent<Text>();
        label.text = text;
        return label;
    }

    // An object with an "Outline", an optional "Range" and an "OnInteraction" holding "DialogueLines".
    static GameObject Interactable(string name, GameObject parent, float x, float y, string tag, bool range)
    {
        GameObject gameObject = Make(name, parent, x, y, tag: tag);
        Make("Outline", gameObject, 0, 0, active: false);
        if (range)
        {
            Box(Make("Range", gameObject, 0, 0), 1, 1);
        }
        Make("DialogueLines", Make("OnInteraction", gameObject, 0, 0, active: false), 0, 0);
        return gameObject;
    }

    static DialogueLine Line(GameObject holder, int index, int participant, string text)
    {
        // Every line adds its own DialogueLine and AudioSource to the holder, so one holder
        // carries several lines.
        DialogueLine line = holder.AddComponent<DialogueLine>();
        line.index = index;
        line.participant = participant;
        line.text = text;
        // Seconds between letters as a line types out.
        line.letterAppearanceTiming = 0.02f;
        line.npcVoice = holder.AddComponent<AudioSource>();
        return line;
    }

    // The prefab "DamageDealtNumber", kept out of the scene.
    static GameObject DamageNumber()
    {
        GameObject prefab = Make("DamageDealtNumber", null, 0, 0, ui: true);
        DamageDealtNumber number = prefab.AddComponent<DamageDealtNumber>();
        // The tests see the number stay opaque, then fade, then vanish.
        number.fadeOffset = 0.3f;
        number.fadeTime = 0.5f;
        // The text gets a Rigidbody2D; the tests see it drift upward within its holder.
        Label("Text", prefab, "").gameObject.AddComponent<Rigidbody2D>();
        return Host.Prefab(prefab);
    }
    #endregion
}
