/*
 * Each frame, copies PlayerStats current and max health into this object's Slider and a "current /
 * max" label.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerHealthBar : MonoBehaviour
{
    public PlayerStats stats;
    public Text health;
    private void Update()
    {
        gameObject.GetComponent<Slider>().maxValue = stats.maxHealth;
        gameObject.GetComponent<Slider>().value = stats.currentHealth;
        health.text = stats.currentHealth.ToString() + " / " + stats.maxHealth.ToString();
    }
}
