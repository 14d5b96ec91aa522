/*
 * Registers a new player. Start shows the sign-up screen when PlayerPrefs has no Username, and
 * CreateUser checks the typed nickname and posts it with a random 32-character id to the
 * create-user endpoint. On a reply containing "success" it stores the id as Username and the
 * nickname as Nickname, then starts the RetrieveUserData and UserLeaderboard loads on the same
 * object. Start also picks a greeting from the local hour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Security.Cryptography;

public class UserToDatabase : MonoBehaviour
{
    private string url = "https://games.example/sphere/createuser.php";

    public GameObject NewUserScreen;
    public Button createUserButton;
    public InputField usernickname;
    public Text infoText;
    int time;
    public Text greetingText;
    private static readonly char[] Punctuation = "öÖüÜóÓűŰőŐúÚéÉáÁíÍäÄđĐłŁß,;:?!'\"%/=()-_$*&@#<>{}[] ".ToCharArray();

    private string id = string.Empty;
    private char[] chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789".ToCharArray();

    private void Start()
    {
        greetUser();

        if (PlayerPrefs.GetString("Username") == string.Empty)
        {
            NewUserScreen.SetActive(true);
        }
        else
        {
            NewUserScreen.SetActive(false);
        }

        GenerateRandomId();
    }

    public void CreateUser(string username)
    {
        // The argument is overwritten, so the nickname always comes from the input field.
        username = usernickname.text;

        StartCoroutine(createUserProfile(username));
    }

    private IEnumerator createUserProfile(string username)
    {
        WWWForm form = new WWWForm();
        form.AddField("usernamePost", WWW.EscapeURL(username));
        form.AddField("idPost", id);
        // The form is built before these checks, but an unreachable network or an invalid name
        // only updates infoText and sends nothing.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // A name passes with 4 to 12 characters and none from Punctuation, e.g. "abcd" passes
            // and "ab c" fails on its space.
            if (username.IndexOfAny(Punctuation) == -1 && username.Length >= 4 && username.Length <= 12)
            {
                WWW www = new WWW(url, form);
                infoText.fontSize = 32;
                infoText.text = "Working...";
                yield return www;

                if (www.text.Contains("success"))
                {
                    PlayerPrefs.SetString("Username", id);
                    PlayerPrefs.SetString("Nickname", username);
                    infoText.fontSize = 36;
                    infoText.color = Color.white;
                    infoText.text = "Welcome, " + username + "!";
                    yield return new WaitForSeconds(2);
                    NewUserScreen.SetActive(false);
                    StartCoroutine(GetComponent<RetrieveUserData>().retrieveUser());
                    StartCoroutine(GetComponent<UserLeaderboard>().getPlayerRank());
                }
                else
                {
                    // Any reply without "success" is shown as a taken name, and a fresh id is
                    // drawn for the next attempt.
                    infoText.text = username + " is already taken :(";
                    GenerateRandomId();
                }
            }
            else
            {
                infoText.fontSize = 26;
                infoText.text = "Username must be between 4-12 characters (A-Z 0-9)";
            }
        }
        else
        {
            infoText.fontSize = 32;
            infoText.text = "No internet connection";
        }

    }

    public void playAsGuest()
    {
        NewUserScreen.SetActive(false);
    }

    private void GenerateRandomId()
    {
        id = string.Empty;
        byte[] buffer = new byte[4];
        using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
        {
            // Each of the 32 characters comes from a new 4-byte random value taken modulo 36, e.g.
            // 100 gives chars[28], which is '2'.
            for (int i = 0; i < 32; ++i)
            {
                rng.GetBytes(buffer);
                id += chars[BitConverter.ToUInt32(buffer, 0) % (uint)chars.Length];
            }
        }
    }

    void greetUser()
    {
        // Hours 4 to 9 give morning, 10 to 17 give afternoon and all others give evening, e.g. 18
        // or 3 gives "Good evening!".
        time = int.Parse(DateTime.Now.ToString("HH"));

        if (time >= 4 && time < 10)
        {
            greetingText.text = "Good morning!";
        }
        else if (time >= 10 && time < 18)
        {
            greetingText.text = "Good afternoon!";
        }
        else
        {
            greetingText.text = "Good evening!";
        }
    }
}
