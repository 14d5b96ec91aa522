/*
 * Mutes or unmutes all audio through the global AudioListener volume, shows the matching one of
 * two on/off icons, and stores the choice in PlayerPrefs under "ToggleAudio", with 0 for on and 1
 * for off. toggleAudio only silences sound. A check that runs once per second applies the volume
 * for both states, so turning sound back on takes effect within about a second.
 */
using UnityEngine;

public class ToggleAudio : MonoBehaviour {

    public GameObject soundOn;
    public GameObject soundOff;
    private bool musicOn = true;

    // Use this for initialization
    void Start () {
		// A missing key reads as 0, so sound starts on by default; any other stored value leaves
		// the volume and icons as they are.
		if (PlayerPrefs.GetInt("ToggleAudio") == 0)
        {
            AudioListener.volume = 1;
            musicOn = true;
            soundOff.SetActive(false);
            soundOn.SetActive(true);
        }
        else if (PlayerPrefs.GetInt("ToggleAudio") == 1)
        {
            AudioListener.volume = 0;
            musicOn = false;
            soundOff.SetActive(true);
            soundOn.SetActive(false);
        }
    }

    private void Awake()
    {
        InvokeRepeating("checkAudio", 1, 1);  // Ensuring audio is cut on other menus
    }

    public void toggleAudio()
    {
        musicOn = !musicOn;
        if (musicOn == true)
        {
            soundOff.SetActive(false);
            soundOn.SetActive(true);
            PlayerPrefs.SetInt("ToggleAudio", 0);
        }
        else
        {
            soundOff.SetActive(true);
            soundOn.SetActive(false);
            AudioListener.volume = 0;
            PlayerPrefs.SetInt("ToggleAudio", 1);
        }
    }

    private void checkAudio()
    {
        if(musicOn == true && AudioListener.volume == 0)
        {
            AudioListener.volume = .8f;
        }
        if (musicOn == false && AudioListener.volume >= .7)
        {
            AudioListener.volume = 0;  // Ensuring score sound doesn't play in other menus
        }
    }
}
