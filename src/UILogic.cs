/*
 * Keeps the BossHealthBar child last among its siblings, so it draws on top.
 */
using UnityEngine;

public class UILogic : MonoBehaviour
{
    private void Update()
    {
        BossBarPositioning();
    }
    void BossBarPositioning()
    {
        transform.Find("BossHealthBar").SetAsLastSibling();
    }
}
