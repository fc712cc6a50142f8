/*
 * Turns this object about z each frame to point from its position toward the mouse in world space,
 * holding the last angle while the player evades or attacks so a swing keeps its direction.
 */
using UnityEngine;

public class PlayerAttackTriggersRotation : MonoBehaviour
{
    #region Variables
    public PlayerStats stats;
    #endregion

    #region Update
    private void Update()
    {
        if (stats.isEvading == false && stats.isAttacking == false)
        {
            // Get mouse position
            Vector3 difference = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position;

            // Get angle
            float rotationAngle = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;

            // Rotate attack triggers
            transform.rotation = Quaternion.Euler(0, 0, rotationAngle);
        }
    }
    #endregion
}
