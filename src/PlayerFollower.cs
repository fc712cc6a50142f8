/*
 * Keeps this object on the player's position every frame, except while isInteracting is set, when
 * it stays where it was placed.
 */
using UnityEngine;

public class PlayerFollower : MonoBehaviour
{
    #region Variables
    public GameObject player;
    public PlayerStats stats;
    #endregion

    #region Update
    private void Update()
    {
        if (stats.isInteracting == false)
        {
            transform.position = player.transform.position;
        }
    }
    #endregion
}
