using UnityEngine;
using FMODUnity;

/// <summary>
/// Exposes a CharacterAudio reference in the Inspector and does nothing at runtime.
/// </summary>
public class TestAudio : MonoBehaviour
{
    public CharacterAudio provina;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
