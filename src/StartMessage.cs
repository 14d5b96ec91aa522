/*
 * Shows one random entry from messages in messageText, then fades that text to invisible over
 * three seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartMessage : MonoBehaviour {
    
    public Text messageText;

    public string[] messages = new string[6];

    void Start () {
        messageText.text = messages[Random.Range(0, messages.Length)];
        messageText.CrossFadeAlpha(0f, 3f, false);
    }
}
