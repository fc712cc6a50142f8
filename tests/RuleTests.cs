/*
 * Checks the edge cases that JobTests' scenarios depend on: crit numbers and their colour, the
 * states that refuse an evade, the town's reversed walk and run keys, and how a dialogue ends and
 * starts again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules and branches that the jobs rest on.
/// </summary>
public class RuleTests : Play
{
    [Fact]
    public void CritsAreYellowWithTheirMultiplier()
    {
        // With crit chance 1 every hit crits: the first shows 10! in yellow (1, 234/255, 0), and
        // the third combo hit shows 18!.
        FaceBoss(1);
        LightAttack();
        Assert.Equal("10!", Numbers().Last().text);
        Assert.Equal((1f, 234f / 255f, 0f), (Numbers().Last().color.r, Numbers().Last().color.g, Numbers().Last().color.b));
        LightAttack();
        LightAttack();
        Assert.Equal("18!", Numbers().Last().text);

        // A crit heavy attack then takes 55, so health ends at 150 - 10 - 10 - 18 - 55 = 57.
        Press(KeyCode.Mouse1);
        Run(30);
        Assert.Equal(150 - 10 - 10 - 18 - 55, Boss.health);
    }

    [Fact]
    public void EvadeRefusedStandingInHeavyAttackOrInteracting()
    {
        // Space is refused while standing still, in the fourth frame of a heavy attack, and during
        // a dialogue.
        Press(KeyCode.Space);
        Assert.False(Stats.isEvading);

        Run(1, KeyCode.Mouse1, KeyCode.D);
        Run(3, KeyCode.D);
        Run(1, KeyCode.D, KeyCode.Space);
        Assert.False(Stats.isEvading);

        Run(60);
        Talk();
        Run(1, KeyCode.A, KeyCode.Space);
        Assert.False(Stats.isEvading);
    }

    [Fact]
    public void InTownShiftRuns()
    {
        // In town the shift key is reversed: D alone walks at 1 and shift runs at 3.
        Load(true);
        Run(2, KeyCode.D);
        Assert.Equal(1, Body.linearVelocity.x, 3);
        Assert.False(Player.GetComponent<Animator>().GetBool("isRunning"));
        Run(2, KeyCode.D, KeyCode.LeftShift);
        Assert.Equal(3, Body.linearVelocity.x, 3);
        Assert.True(Player.GetComponent<Animator>().GetBool("isRunning"));
    }

    [Fact]
    public void LastLineEndsTheDialogueAndATalkStartsAfresh()
    {
        ToChoice();
        // Aiming at (-4, -0.7), pixel (280, 297), and clicking picks the answer whose reply is
        // "Come back soon.", after which one more click closes the window.
        Aim(-4, -0.7f);
        Run(1);
        Press(KeyCode.Mouse0);
        Run(60);
        Assert.Equal("Come back soon.", Window.textField.text);
        Assert.Equal(new Vector3(-5, 1.5f), Window.transform.position);

        Press(KeyCode.Mouse0);
        Run(30);
        Assert.False(Window.gameObject.activeSelf);
        Assert.Contains("End of Dialogue.", log.ToString());

        // A new E press starts the dialogue over at index 0 with all six lines.
        Press(KeyCode.E);
        Run(40);
        Assert.Equal(0, Window.index);
        Assert.Equal("Hello there.", Window.textField.text);
        Assert.Equal(6, Window.lines.Count);
    }
}
