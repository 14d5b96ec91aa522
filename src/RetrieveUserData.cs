using System.Collections;
using UnityEngine;

public class RetrieveUserData : MonoBehaviour {

    public string[] data = new string[0];
    private string url = "https://games.example/sphere/retrieveuser.php";

    // Use this for initialization
    void Start () {
        StartCoroutine(retrieveUser());  // Loads a returning player's row for the leaderboard
    }

    public IEnumerator retrieveUser()
    {
        // Only a registered player (a stored Username, the generated id) has a row to fetch.
        if (PlayerPrefs.GetString("Username") != string.Empty)
        {
            WWWForm form = new WWWForm();
            form.AddField("idPost", PlayerPrefs.GetString("Username"));
            WWW www = new WWW(url, form);
            yield return www;
            // The reply is the player's row, '|'-separated with each field URL-escaped: row number,
            // id, nickname, score.
            data = www.text.Split('|');

            for (int x = 0; x < data.Length; x++)
                data[x] = WWW.UnEscapeURL(data[x]);
        }
    }
}
