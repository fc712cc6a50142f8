/*
 * Runs a conversation with a set of NPCs. On enable it gathers their DialogueLine components,
 * sorts them, and zooms the virtual camera in while scaling this window up, then types each line
 * letter by letter. Update keeps the bubble above the speaking NPC and passes clicks or E to
 * NextLine, which either finishes the current line or moves on. A choice line hands control to
 * DialogueChoice instead, which sets index, dialogueText and participant here and restarts
 * LetterCount. Ending the conversation zooms back out, hides the window, restores the player UI
 * and clears state.
 */
using Cinemachine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DialogueWindow : MonoBehaviour
{
    public GameObject player;
    public PlayerStats stats;
    public GameObject playerUI;
    public GameObject dialogueChoiceWindow;
    public SoundLibrary soundLibrary;
    public GameObject[] npcs;
    /// <summary>
    /// Position in the sorted lines list of the line being shown; DialogueChoice also sets it
    /// directly.
    /// </summary>
    public int index = 0;
    public List<DialogueLine> lines;
    public Text textField;
    public string dialogueText;
    public string[] options;
    /// <summary>
    /// Target line positions for the current choice, paired by position with options.
    /// </summary>
    public int[] goToDialogue;
    /// <summary>
    /// Set once the current line is fully shown; the advance branch of NextLine needs it.
    /// </summary>
    public bool allowNextLine;
    public int participant;
    /// <summary>
    /// Number of characters of dialogueText shown so far.
    /// </summary>
    int letterCount;

    private void OnEnable()
    {
        Init();
        textField.text = "";
        StartCoroutine(CameraZoom());
    }
    /// <summary>
    /// Each frame cuts the lens size by a third of its current value per second, so the zoom slows
    /// near 3.5. Window scale is clamp01(4 - size) / 0.5: size 3.75 gives 0.5 and 3.5 gives 1.
    /// NextLine accepts input only once the scale is exactly Vector3.one.
    /// </summary>
    IEnumerator CameraZoom()
    {
        YieldInstruction zoom = new YieldInstruction();
        while (GameObject.Find("Virtual Camera").GetComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize > 3.5f)
        {
            yield return zoom;
            GameObject.Find("Virtual Camera").GetComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize -= Time.deltaTime * (GameObject.Find("Virtual Camera").GetComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize / 3);
            transform.GetComponent<RectTransform>().localScale = new Vector3(Mathf.Clamp01(-GameObject.Find("Virtual Camera").GetComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize + 4) / 0.5f, Mathf.Clamp01(-GameObject.Find("Virtual Camera").GetComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize + 4) / 0.5f, Mathf.Clamp01(-GameObject.Find("Virtual Camera").GetComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize + 4) / 0.5f);

            // The last step can overshoot 3.5, so size and scale are snapped to exact values.
            if (GameObject.Find("Virtual Camera").GetComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize <= 3.5f)
            {
                transform.GetComponent<RectTransform>().localScale = Vector3.one;
                GameObject.Find("Virtual Camera").GetComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize = 3.5f;
                break;
            }
        }
    }
    private void Init()
    {
        // Each NPC needs an OnInteraction child holding a DialogueLines child; the DialogueLine
        // components found there are merged into one list.
        foreach(GameObject npc in npcs)
        {
            lines.AddRange(npc.transform.Find("OnInteraction").Find("DialogueLines").GetComponents<DialogueLine>());
        }

        // Sorting by DialogueLine.index makes a line's list position match its index, which
        // sendToLine targets depend on.
        lines = lines.OrderBy(line => line.index).ToList();
        textField.text = "";
        dialogueText = lines[0].text;
        participant = lines[index].participant;
        StartCoroutine(LetterCount());
    }
    /// <summary>
    /// Reverses CameraZoom: the lens grows toward 4 and the same formula shrinks the window, which
    /// reaches 0 at size 4.
    /// </summary>
    IEnumerator CameraUnzoom()
    {
        YieldInstruction zoom = new YieldInstruction();

        while (GameObject.Find("Virtual Camera").GetComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize < 4)
        {
            yield return zoom;
            GameObject.Find("Virtual Camera").GetComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize += Time.deltaTime * (GameObject.Find("Virtual Camera").GetComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize / 3);
            transform.GetComponent<RectTransform>().localScale = new Vector3(Mathf.Clamp01(-GameObject.Find("Virtual Camera").GetComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize + 4) / 0.5f, Mathf.Clamp01(-GameObject.Find("Virtual Camera").GetComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize + 4) / 0.5f, Mathf.Clamp01(-GameObject.Find("Virtual Camera").GetComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize + 4) / 0.5f);

            if (GameObject.Find("Virtual Camera").GetComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize >= 4)
            {
                transform.GetComponent<RectTransform>().localScale = Vector3.zero;
                GameObject.Find("Virtual Camera").GetComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize = 4;
                // Ending interaction and disabling this window happen only after the unzoom has
                // finished.
                stats.isInteracting = false;
                gameObject.SetActive(false);
                playerUI.SetActive(true);
                StopDialogue();
                break;
            }
        }
    }
    private void Update()
    {
        if (index <= lines.Count)
        {
            // The text rect's height follows its preferred height, so the field grows as the line
            // wraps.
            transform.Find("Field").Find("Text").GetComponent<RectTransform>().sizeDelta = new Vector2(transform.Find("Field").Find("Text").GetComponent<RectTransform>().sizeDelta.x, transform.Find("Field").Find("Text").GetComponent<Text>().preferredHeight);
            // The bubble sits 0.5 units above the NPC whose position in npcs equals the line's
            // participant.
            transform.GetComponent<RectTransform>().position = new Vector2(npcs[participant].transform.position.x, npcs[participant].transform.position.y + 0.5f);
            // The pointer moves down from 150 by half the field height, so it follows the field as
            // its height changes.
            transform.Find("Pointer").GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.Find("Pointer").GetComponent<RectTransform>().anchoredPosition.x, 150 - transform.Find("Field").GetComponent<RectTransform>().sizeDelta.y / 2);
        }

        // While the line offers a choice, its targets and labels are published for DialogueChoice
        // to read when the panel is enabled.
        if (lines[index].giveChoice == true)
        {
            goToDialogue = lines[index].sendToLine;
            options = lines[index].choiceText;
        }
        NextLine();
    }
    /// <summary>
    /// Appends dialogueText one character at a time, plays the line's voice source for each
    /// character, and waits letterAppearanceTiming between characters. After the last character it
    /// opens the choice panel for choice lines and sets allowNextLine without a further wait.
    /// </summary>
    public IEnumerator LetterCount()
    {
        YieldInstruction count = new YieldInstruction();
        letterCount = 0;

        foreach (char c in dialogueText)
        {
            yield return count;
            textField.text += c.ToString();
            letterCount++;
            float pitchSound = UnityEngine.Random.Range(0.9f, 1.1f);
            lines[index].npcVoice.Play();

            if (letterCount == dialogueText.Length)
            {
                if (lines[index].giveChoice == true)
                {
                    dialogueChoiceWindow.SetActive(true);
                }
                allowNextLine = true;
                break;
            }
            yield return new WaitForSeconds(lines[index].letterAppearanceTiming);
        }
    }
    private void NextLine()
    {
        // Pressing click or E while the line is still typing stops typing and shows the whole line
        // at once. Both branches need stats.isInteracting and a fully zoomed-in window.
        if ((Input.GetMouseButtonUp(0) || Input.GetKeyUp(KeyCode.E)) && (letterCount < dialogueText.Length && allowNextLine == false && stats.isInteracting == true && transform.GetComponent<RectTransform>().localScale == Vector3.one))
        {
            // This stops every coroutine on this component, including LetterCount; CameraZoom is
            // already done because the scale check passed.
            StopAllCoroutines();
            allowNextLine = true;
            textField.text = dialogueText;
            letterCount = dialogueText.Length;
            if (lines[index].giveChoice == true)
            {
                dialogueChoiceWindow.SetActive(true);
            }
        }
        else if ((Input.GetMouseButtonUp(0) || Input.GetKeyUp(KeyCode.E)) && (allowNextLine == true && stats.isInteracting == true && transform.GetComponent<RectTransform>().localScale == Vector3.one) && lines[index].giveChoice == false)
        {
            allowNextLine = false;
            // The last line in the list, or one flagged finalDialogue, ends the conversation
            // instead of moving on.
            if (index == lines.Count - 1 || lines[index].finalDialogue == true)
            {
                StartCoroutine(CameraUnzoom());
            }
            else
            {
                textField.text = "";
                index++;
                dialogueText = lines[index].text;
                participant = lines[index].participant;
                StartCoroutine(LetterCount());
            }
        }
    }
    private void StopDialogue()
    {
        foreach (GameObject npc in npcs)
        {
            // Each NPC's OnInteraction object is looked up again by name in the scene and
            // disabled.
            GameObject.Find(npc.name).transform.Find("OnInteraction").gameObject.SetActive(false);
        }
        allowNextLine = false;
        index = 0;
        // Init loops over npcs, so a new array must be assigned before this window is enabled
        // again.
        npcs = null;
        options = null;
        Debug.Log("End of Dialogue.");


        // Unity objects convert to true while they exist, so this removes every live line and
        // leaves the list empty for the next Init.
        lines.RemoveAll(x => x);
    }
}
