/*
 * Plays a random clip from tracks two seconds after Start, and switches to another random clip on
 * a fixed 150-second timer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class Soundtrack : MonoBehaviour
{

    AudioSource audioSource;
    public List<AudioClip> tracks = new List<AudioClip>();
    private int trackId;
    float length;

    // Use this for initialization
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        trackId = Random.Range(0, tracks.Count);
        audioSource.clip = tracks[trackId];
        audioSource.PlayDelayed(2f);
    }

    private void Awake()
    {
        InvokeRepeating("playNext", 0, 150);  // Next track every 2:30
    }

    private void playNext()
    {
        // The new pick can repeat the current track, and an empty tracks list makes this index
        // lookup throw.
        trackId = Random.Range(0, tracks.Count);
        audioSource.clip = tracks[trackId];
        audioSource.PlayDelayed(2f);
    }
}
