using Cinemachine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the host's part: loads the Game scene, plays typed input through the frame loop, one step a line
/// ("N [KEY ...] [@X,Y]": hold the keys for N frames, the mouse first moved to screen pixel X,Y), and prints
/// after each step what the screen would show.
/// </summary>
public static class Program
{
    #region Main
    public static void Main(string[] args)
    {
        // Invariant culture, so "@640.5,360" parses and F2 prints with a dot on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Set before LoadScene, since Build copies inTown into the player's stats.
        GameScene.inTown = args.Contains("town");
        Host.AddScene("Game", GameScene.Build);
        Host.LoadScene("Game");

        // The middle of the 1280 by 720 screen, which maps to the camera's own position. It holds
        // until a later "@X,Y".
        var mouse = new Vector3(640, 360);
        double time = 0;
        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with "#" play nothing and print no status.
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            var keys = new List<KeyCode>();
            try
            {
                // All words are parsed before any frame runs, so a bad word plays none of the
                // line. An "@X,Y" before it has already moved the mouse, though.
                foreach (string word in words.Skip(1))
                {
                    if (word.StartsWith("@"))
                    {
                        float[] xy = word.Substring(1).Split(',').Select(float.Parse).ToArray();
                        mouse = new Vector3(xy[0], xy[1]);
                    }
                    else
                    {
                        // Names must match KeyCode's members exactly, case included.
                        keys.Add(Enum.Parse<KeyCode>(word));
                    }
                }
                // A count of 0 or less plays no frame but still prints a status; quitting stops
                // mid-step.
                for (int frames = int.Parse(words[0]); frames > 0 && !Host.quit; frames--)
                {
                    Host.Frame(keys, mouse);
                    time += Host.frameTime;
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                // Only parse errors are reported and skipped; any other exception ends the
                // program.
                Console.Error.WriteLine("Skipped \"" + line + "\": " + e.Message);
                continue;
            }
            Console.WriteLine(Status(time));
        }
    }
    #endregion

    #region Status
    // One line of what the screen shows.
    static string Status(double time)
    {
        // Looked up again each time, because R rebuilds the scene with a new player.
        GameObject player = GameObject.Find("Player");
        PlayerStats stats = player.GetComponent<PlayerStats>();
        Animator animator = player.GetComponent<Animator>();
        Transform triggers = player.transform.Find("AttackTriggers");
        Transform ui = GameObject.Find("--- UI ---").transform;
        Transform playerUI = ui.Find("PlayerUI");
        BossHealthBar bossBar = ui.Find("BossHealthBar").GetComponent<BossHealthBar>();
        Transform window = GameObject.Find("DialogueManager").transform.Find("DialogueWindow");
        Transform choices = window.Find("Choices");

        // When both triggers are on, "light" is shown.
        string trigger = triggers.Find("LightAttackTrigger").gameObject.activeSelf ? "light"
            : triggers.Find("HeavyAttackTrigger").gameObject.activeSelf ? "heavy" : "none";
        // With the bar hidden, the boss's health is read straight from EnemyStats.
        string boss = bossBar.gameObject.activeSelf ? $"\"{bossBar.bossName.text}\" \"{bossBar.health.text}\""
            : "health " + GameObject.Find("Boss").GetComponent<EnemyStats>().health;
        // Only direct children of the UI root count.
        var numbers = Enumerable.Range(0, ui.childCount).Select(ui.GetChild)
            .Where(t => t.GetComponent<DamageDealtNumber>() != null)
            .Select(t => t.Find("Text").GetComponent<Text>().text);
        string dialogue = window.gameObject.activeSelf ? $" dialogue=\"{window.GetComponent<DialogueWindow>().textField.text}\"" : "";
        if (choices.gameObject.activeSelf)
        {
            dialogue += " choices=[" + string.Join(",", Enumerable.Range(0, choices.childCount).Select(i => choices.GetChild(i).GetComponent<DialogueChoice>())
                .Select(c => (c.outline.enabled ? "*" : "") + c.textField.text)) + "]";
        }

        return $"t={time:F2} pos={Point(player.transform.position)}"
            + $" hp=\"{playerUI.Find("PlayerHealthBar").GetComponent<PlayerHealthBar>().health.text}\" \"{playerUI.Find("Level").GetComponent<Text>().text}\" exp={stats.exp}"
            + $" moving={animator.GetBool("isMoving")} running={animator.GetBool("isRunning")} evading={animator.GetBool("isEvading")}"
            + $" aim={triggers.rotation.eulerAngles.z:F0} trigger={trigger} boss={boss} numbers=[{string.Join(",", numbers)}]"
            + $" hud={On(playerUI)} hint={On(ui.Find("Hint"))} controls={On(ui.Find("Controls"))}{dialogue}"
            + $" lens={GameObject.Find("Virtual Camera").GetComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize:F2}"
            + $" follower={Point(GameObject.Find("PlayerFollower").transform.position)}"
            + $" z=Boss:{Z("Boss")},Villager:{Z("Villager")},Guard:{Z("Guard")}";
    }

    static string Point(Vector3 p) => $"({p.x:F2},{p.y:F2})";

    static string On(Transform t) => t.gameObject.activeSelf ? "on" : "off";

    static string Z(string name) => GameObject.Find(name).transform.position.z.ToString("F0");
    #endregion
}
