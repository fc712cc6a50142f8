/*
 * Runs an NPC's interaction each time this object is enabled: it finds the player and dialogue
 * window by name, then calls every action whose flag is set, so one object may both open dialogue
 * and end as a one-time interaction.
 */
using UnityEngine;

public class NPCInteraction : MonoBehaviour
{
    #region Variables
    public GameObject player;
    public PlayerStats stats;
    public GameObject dialogueWindow;
    public GameObject[] npcsInDialogue;
    public GameObject playerUI;

    public bool isDialogue;
    public bool isContainer;
    public bool isOneTimeInteraction;
    #endregion

    #region OnEnable
    private void OnEnable()
    {
        player = GameObject.Find("Player");
        stats = player.GetComponent<PlayerStats>();
        dialogueWindow = GameObject.Find("DialogueManager").transform.Find("DialogueWindow").gameObject;

        if (isDialogue)
        {
            Dialogue();
        }

        if (isContainer)
        {
            Container();
        }

        if (isOneTimeInteraction)
        {
            OneTimeInteraction();
        }
    }
    #endregion

    private void OneTimeInteraction()
    {
        Debug.Log("Interacted");
        // Untagging the parent stops PlayerInteractor's Interactable checks from matching it
        // again, and clearing isInteracting hands control back to movement and attacks.
        transform.parent.tag = "Untagged";
        stats.isInteracting = false;
    }

    private void Dialogue()
    {
        GameObject playerFollower = GameObject.Find("PlayerFollower");
        // Places the object named PlayerFollower midway between the NPC and the player, one unit
        // above that midpoint.
        playerFollower.transform.position = new Vector2((transform.parent.position.x + player.transform.position.x) / 2, (transform.parent.position.y + player.transform.position.y) / 2 + 1);
        playerUI.SetActive(false);
        dialogueWindow.GetComponent<DialogueWindow>().npcs = npcsInDialogue;
        dialogueWindow.SetActive(true);
    }

    private void Container()
    {

    }
}
