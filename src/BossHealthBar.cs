/*
 * Each frame, copies the boss's EnemyStats health and maxHealth into this object's Slider, and
 * shows the boss name and a "current / max" label.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossHealthBar : MonoBehaviour
{
    public GameObject boss;
    public Text bossName, health;

    private void Update()
    {
        gameObject.GetComponent<Slider>().maxValue = boss.GetComponent<EnemyStats>().maxHealth;
        gameObject.GetComponent<Slider>().value = boss.GetComponent<EnemyStats>().health;
        bossName.text = boss.name;
        health.text = boss.GetComponent<EnemyStats>().health.ToString() + " / " + boss.GetComponent<EnemyStats>().maxHealth.ToString();
    }
}
