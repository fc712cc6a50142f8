/*
 * Inspector data for one dialogue line: its text, typing speed, sort index, speaking NPC, optional
 * choices and a voice source.
 */
using UnityEngine;

public class DialogueLine : MonoBehaviour
{
    [Header("Text Settings")]
    public string text;
    public float letterAppearanceTiming;

    [Header("Index")]
    public int index, participant;
    public bool finalDialogue;
    
    [Header("Choice Settings")]
    public bool giveChoice;
    public int[] sendToLine;
    public string[] choiceText;

    [Header("NPC Voice")]
    public AudioSource npcVoice;
}
