/*
 * Loads the player's rank and then the top-ten list from two server endpoints, and shows them in
 * two text panels that a button switches between. Start launches getPlayerRank, which waits for
 * RetrieveUserData on the same object to hold at least four fields, posts the fourth one, and then
 * chains into getTopTen. getTopTen hides the loading window and shows the switch button once its
 * request is done. Neither coroutine requests anything when PlayerPrefs has no stored Username.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UserLeaderboard : MonoBehaviour {

    public GameObject loadingWindow;
    public GameObject currentRankWindow;
    public GameObject topTenWindow;

    public GameObject button;
    public string[] playerRank;
    public string[] top10;
    private string playerRankURL = "https://games.example/sphere/rank.php";
    private string topTenURL = "https://games.example/sphere/topten.php";


    public Text placement;
    public Text standing;
    public Text buttonText;
    bool topTenView;

    private void Awake()
    {
        placement.text = string.Empty;
        standing.text = string.Empty;
        button.SetActive(false);
        
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(getPlayerRank());
        loadingWindow.SetActive(true);
        topTenWindow.SetActive(false);
        currentRankWindow.SetActive(true);
    }


    public IEnumerator getPlayerRank()
    {
        if (PlayerPrefs.GetString("Username") != string.Empty)
        {
            // Polls once per second until RetrieveUserData holds at least four entries, because
            // index 3 is sent as the rank key; this loop has no time limit.
            while (GetComponent<RetrieveUserData>().data.Length < 4)
            {
                yield return new WaitForSeconds(1);
            }

            WWWForm form = new WWWForm();
            form.AddField("rankPost", GetComponent<RetrieveUserData>().data[3]);
            WWW www = new WWW(playerRankURL, form);
            yield return www;
            // The reply is split on '|' and each field is URL-unescaped, then shown one per line,
            // e.g. "a|b%20c" shows as "a" and "b c" on two lines.
            playerRank = www.text.Split('|');

            for (int x = 0; x < playerRank.Length; x++)
                playerRank[x] = WWW.UnEscapeURL(playerRank[x]);


            // Text is appended rather than replaced, so each further call of getPlayerRank adds
            // its lines after what is already shown.
            for (int z = 0; z < playerRank.Length; z++)
            {
                if (z != playerRank.Length - 1)
                    standing.text += playerRank[z] + "\n";
                else
                    standing.text += playerRank[z];
            }

            if (www.isDone)
            {
                StopCoroutine(getPlayerRank());
                StartCoroutine(getTopTen());
            }
        }
        else
        {
            StopCoroutine(getPlayerRank());
        }
    }


	public IEnumerator getTopTen()
	{
        if (PlayerPrefs.GetString("Username") != string.Empty)
        {
            WWW www = new WWW(topTenURL);
            yield return www;
            top10 = www.text.Split('|');

            for (int x = 0; x < top10.Length; x++)
                top10[x] = WWW.UnEscapeURL(top10[x]);

            for (int z = 0; z < top10.Length; z++)
            {
                if (z != top10.Length - 1)
                    placement.text += top10[z] + "\n";
                else
                    placement.text += top10[z];
            }

            if (www.isDone)
            {
                loadingWindow.SetActive(false);
                StopCoroutine(getTopTen());
                button.SetActive(true);
            }
        }
        else
        {
            StopCoroutine(getTopTen());
        }
    }

    public void switchView()
    {
        // topTenView starts false, so the first press shows the top-ten window and relabels the
        // button.
        topTenView = !topTenView;

        if (topTenView == false)
        {
            topTenWindow.SetActive(false);
            currentRankWindow.SetActive(true);
            buttonText.text = "TOp";
        }
        else
        {
            topTenWindow.SetActive(true);
            currentRankWindow.SetActive(false);
            buttonText.text = "yOU";
        }
    }
}
