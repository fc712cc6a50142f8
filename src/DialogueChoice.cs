/*
 * One answer in the choice panel. When enabled, it reads its label and target line from
 * DialogueWindow and outlines itself on hover. On a click or number key, it jumps the window to
 * that line and hides the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogueChoice : MonoBehaviour
{
    public DialogueWindow dialogueWindow;
    public Text textField;
    public Outline outline;
    public int dialogueChoice, goToDialogue;
    public DialogueChoice[] options;

    private void OnEnable()
    {
        // dialogueChoice is 1-based, so choice 1 reads entry 0 of goToDialogue and options.
        goToDialogue = dialogueWindow.goToDialogue[dialogueChoice - 1];
        textField.text = dialogueWindow.options[dialogueChoice - 1];
    }
    private void OnMouseEnter()
    {
        outline.enabled = true;
    }
    private void OnMouseExit()
    {
        outline.enabled = false;
    }
    private void Update()
    {
        // Keys 1 to 3 act as a click on the matching entry of options.
        if (Input.GetKeyUp(KeyCode.Alpha1))
        {
            options[0].OnMouseUp();
        }
        else if (Input.GetKeyUp(KeyCode.Alpha2))
        {
            options[1].OnMouseUp();
        }
        else if (Input.GetKeyUp(KeyCode.Alpha3))
        {
            options[2].OnMouseUp();
        }
    }
    public void OnMouseUp()
    {
        StartCoroutine(Delay());
    }
    IEnumerator Delay()
    {
        yield return new WaitForSeconds(0.01f);
        // Line index and position in the sorted lines list match, so goToDialogue values are used
        // directly as list positions.
        dialogueWindow.index = goToDialogue;
        dialogueWindow.textField.text = "";
        dialogueWindow.dialogueText = dialogueWindow.lines[dialogueWindow.index].text;
        dialogueWindow.participant = dialogueWindow.lines[dialogueWindow.index].participant;
        dialogueWindow.allowNextLine = false;
        dialogueWindow.goToDialogue = null;
        outline.enabled = false;
        // LetterCount runs on the window rather than here, because disabling the parent panel next
        // would stop coroutines on this object.
        dialogueWindow.StartCoroutine(dialogueWindow.LetterCount());
        textField.text = "";
        transform.parent.gameObject.SetActive(false);
    }
}
