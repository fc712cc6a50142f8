/*
 * Shows "Level N" from PlayerStats on this object's Text, refreshed every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerLevel : MonoBehaviour
{
    public PlayerStats stats;
    private void Update()
    {
        gameObject.GetComponent<Text>().text = "Level " + stats.level.ToString();
    }

}
