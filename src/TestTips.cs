/*
 * Tab toggles the controls window; opening it also hides the hint, which nothing here shows again.
 */
using UnityEngine;

public class TestTips : MonoBehaviour
{
    public GameObject hint, controlsWindow;
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab) && !controlsWindow.activeInHierarchy)
        {
            hint.SetActive(false);
            controlsWindow.SetActive(true);
        }
        else if (Input.GetKeyDown(KeyCode.Tab) && controlsWindow.activeInHierarchy)
        {
            controlsWindow.SetActive(false);
        }
    }
}
