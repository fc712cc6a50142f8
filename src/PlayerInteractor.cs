/*
 * Tracks one nearby object whose parent is tagged Interactable, shows its Outline child while in
 * range, and on releasing E starts the interaction by stopping the player and activating its
 * OnInteraction child. Only one object is held at a time; the trigger callbacks fill and clear the
 * slot and Update acts on it.
 */
using UnityEngine;

public class PlayerInteractor : MonoBehaviour
{
    #region Variables
    public PlayerStats stats;
    public Rigidbody2D rb;
    public GameObject interactableObj;
    #endregion

    #region Trigger Enter
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Assigns interactable obj
        if (collision.gameObject.transform.parent.CompareTag("Interactable") && interactableObj == null)
        {
            interactableObj = collision.gameObject.transform.parent.gameObject;
            interactableObj.transform.Find("Outline").gameObject.SetActive(true);
        }
    }
    #endregion

    #region Trigger Stay
    private void OnTriggerStay2D(Collider2D collision)
    {
        // Assigns interactable obj
        if (collision.gameObject.transform.parent.CompareTag("Interactable") && interactableObj == null)
        {
            // Stay refills the slot after an exit cleared it while another interactable still
            // overlaps.
            interactableObj = collision.gameObject.transform.parent.gameObject;
            interactableObj.transform.Find("Outline").gameObject.SetActive(true);
        }
    }
    #endregion

    #region Update
    private void Update()
    {
        // isInteracting blocks a second start until the interaction clears it, as
        // NPCInteraction.OneTimeInteraction does.
        if (interactableObj != null && stats.isInteracting == false && stats.allowInteraction == true && stats.isEvading == false)
        {
            if (Input.GetKeyUp(KeyCode.E))
            {
                stats.isInteracting = true;
                rb.linearVelocity = Vector2.zero;

                interactableObj.transform.Find("Outline").gameObject.SetActive(false);

                interactableObj.transform.Find("OnInteraction").gameObject.SetActive(true);
            }

            // Enables interaction key when not interacting
            if (stats.isInteracting == false)
            {
                interactableObj.transform.Find("Outline").gameObject.SetActive(true);
            }
        }
    }
    #endregion

    #region Trigger Exit
    private void OnTriggerExit2D(Collider2D collision)
    {
        // Deassigns interactable oj
        if (collision.gameObject.transform.parent.CompareTag("Interactable") && interactableObj != null)
        {
            // Any Interactable leaving clears the slot, even one other than the held object; Stay
            // then picks up whatever is still in range.
            interactableObj.transform.Find("Outline").gameObject.SetActive(false);
            interactableObj = null;
        }
    }
    #endregion
}
