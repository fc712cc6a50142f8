/*
 * Each frame sets this object's z one unit above the player's z when the player is lower on y, and
 * one unit below when higher; equal y leaves z unchanged.
 */
using UnityEngine;

public class ZIndexControl : MonoBehaviour
{
    // Z-Index control
    #region Update
    void Update()
    {
        if (GameObject.Find("Player").transform.position.y < gameObject.transform.position.y)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, GameObject.Find("Player").transform.position.z + 1);
        }
        else if (GameObject.Find("Player").transform.position.y > gameObject.transform.position.y)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, GameObject.Find("Player").transform.position.z - 1);
        }
    }
    #endregion
}
