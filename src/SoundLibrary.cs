/*
 * Holds an inspector-assigned array of typewriter AudioSources.
 */
using UnityEngine;

public class SoundLibrary : MonoBehaviour
{
    public AudioSource[] typeWriter;
}
