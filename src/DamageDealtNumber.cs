/*
 * A damage number follows a unit: the root stays 0.6 units above it while the Text child drifts
 * up, then the text fades and the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DamageDealtNumber : MonoBehaviour
{
    public GameObject unit;
    public Rigidbody2D rb;
    public float fadeOffset, fadeTime, elapsedFadeTime, angle;

    private void OnEnable()
    {
        rb = gameObject.transform.Find("Text").GetComponent<Rigidbody2D>();
        StartCoroutine(FadeAway());
        // Sideways drift speed is picked once per enable, between -0.1 and 0.1 units per second.
        angle = Random.Range(-0.1f, 0.1f);
    }
    private void Update()
    {
        Vector2 location = new Vector2(unit.transform.position.x, unit.transform.position.y + .6f);
        transform.position = location;
        // Translate adds up on the child from the root's position, so the text rises 0.5 units per
        // second relative to the unit.
        transform.Find("Text").Translate(angle * Time.deltaTime, .5f * Time.deltaTime, 0);
    }

    IEnumerator FadeAway()
    {
        YieldInstruction fade = new YieldInstruction();
        elapsedFadeTime = 0;
        // The text stays fully opaque for fadeOffset seconds before fading starts.
        yield return new WaitForSeconds(fadeOffset);

        while (elapsedFadeTime < fadeTime)
        {
            yield return fade;
            elapsedFadeTime += Time.deltaTime;
            // Alpha falls linearly and the colour channels are kept: with fadeTime 1 and 0.25 s
            // elapsed, alpha is 0.75.
            gameObject.transform.Find("Text").GetComponent<Text>().color = new Color(gameObject.transform.Find("Text").GetComponent<Text>().color.r, gameObject.transform.Find("Text").GetComponent<Text>().color.g, gameObject.transform.Find("Text").GetComponent<Text>().color.b, 1 - Mathf.Clamp01(elapsedFadeTime / fadeTime));

            if (elapsedFadeTime > fadeTime)
            {
                gameObject.transform.Find("Text").GetComponent<Text>().color = new Color(gameObject.transform.Find("Text").GetComponent<Text>().color.r, gameObject.transform.Find("Text").GetComponent<Text>().color.g, gameObject.transform.Find("Text").GetComponent<Text>().color.b, 0);
                Destroy(gameObject);
                break;
            }
        }
    }
}
