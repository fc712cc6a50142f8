using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-in engine is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the Game scene through the example's own build and drives it as the example does.
/// </summary>
public abstract class Play
{
    protected readonly StringWriter log = new();
    Vector3 mouse = new(640, 360);

    protected Play()
    {
        Console.SetOut(log);
        Load(false);
    }

    protected static void Load(bool town)
    {
        GameScene.inTown = town;
        Host.AddScene("Game", GameScene.Build);
        Host.LoadScene("Game");
    }

    protected void Run(int frames, params KeyCode[] keys)
    {
        for (int i = 0; i < frames; i++)
        {
            Host.Frame(keys, mouse);
        }
    }

    // Pressed for a frame, released on the next.
    protected void Press(KeyCode key)
    {
        Run(1, key);
        Run(1);
    }

    // Moves the mouse over a world point (90 pixels a unit, the origin at pixel 640, 360).
    protected void Aim(float x, float y)
    {
        mouse = new Vector3(640 + 90 * x, 360 + 90 * y);
    }

    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static GameObject Player => Find("Player");
    protected static PlayerStats Stats => Player.GetComponent<PlayerStats>();
    protected static Rigidbody2D Body => Player.GetComponent<Rigidbody2D>();
    protected static EnemyStats Boss => Find("Boss").GetComponent<EnemyStats>();
    protected static Transform UI => Find("--- UI ---").transform;
    protected static DialogueWindow Window => Find("DialogueManager").transform.Find("DialogueWindow").GetComponent<DialogueWindow>();
    protected static float Lens => Find("Virtual Camera").GetComponent<Cinemachine.CinemachineVirtualCamera>().m_Lens.OrthographicSize;

    protected static void Place(float x, float y)
    {
        Player.transform.position = new Vector3(x, y);
    }

    // The damage numbers on screen.
    protected static List<Text> Numbers() => Enumerable.Range(0, UI.childCount).Select(UI.GetChild)
        .Where(t => t.GetComponent<DamageDealtNumber>() != null).Select(t => t.Find("Text").GetComponent<Text>()).ToList();

    // Stands before the boss, aims at it and sets the crit chance.
    protected void FaceBoss(float critChance)
    {
        Place(2.8f, 0);
        Aim(4, 0);
        Stats.currentCritChance = critChance;
    }

    // A light attack, run until the next one can start.
    protected void LightAttack()
    {
        Press(KeyCode.Mouse0);
        Run(18);
    }

    protected void Talk()
    {
        Place(-3, 0);
        Run(2);
        Press(KeyCode.E);
    }

    // Talks to the Villager until the choices show.
    protected void ToChoice()
    {
        Talk();
        Run(40);
        Press(KeyCode.Mouse0);
        Press(KeyCode.Mouse0);
        Press(KeyCode.Mouse0);
        Run(40);
    }
}
