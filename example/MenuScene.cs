// Does the engine's part for the menu scene: builds it as Unity would load it, runs its frames on the
// stand-in's player loop and passes the player's typed clicks, one a line.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MenuScene
{
    /// <summary>
    /// Scripts sit on three objects, and Run hands them to the player loop in the order menu,
    /// music, buttons. So Awake, Start and each frame reach the menu scripts first, in the order
    /// they were added.
    /// </summary>
    GameObject menu = new GameObject(), music = new GameObject(), buttons = new GameObject();
    public UserToDatabase user;
    public UserLeaderboard leaderboard;
    public Soundtrack soundtrack;
    public AudioSource audio;
    public ToggleAudio toggle;
    public StartMessage message;

    public MenuScene()
    {
        user = menu.AddComponent<UserToDatabase>();
        menu.AddComponent<RetrieveUserData>();
        leaderboard = menu.AddComponent<UserLeaderboard>();
        user.NewUserScreen = new GameObject();
        user.createUserButton = new Button();
        user.usernickname = new InputField();
        user.infoText = new Text();
        user.greetingText = new Text();
        leaderboard.loadingWindow = new GameObject();
        leaderboard.currentRankWindow = new GameObject();
        leaderboard.topTenWindow = new GameObject();
        leaderboard.button = new GameObject();
        leaderboard.placement = new Text();
        leaderboard.standing = new Text();
        leaderboard.buttonText = new Text { text = "TOp" };

        audio = music.AddComponent<AudioSource>();
        soundtrack = music.AddComponent<Soundtrack>();
        // A clip is only a name, and Screen prints that name for the one playing.
        soundtrack.tracks = Enumerable.Range(1, 3).Select(i => new AudioClip { name = "Track " + i }).ToList();

        toggle = buttons.AddComponent<ToggleAudio>();
        toggle.soundOn = new GameObject();
        toggle.soundOff = new GameObject();
        message = buttons.AddComponent<StartMessage>();
        message.messageText = new Text();
        message.messages = Enumerable.Range(1, 6).Select(i => "Message " + i).ToArray();
    }

    /// <summary>
    /// Time.Frames rounds seconds times ten, so Run(1) is 10 frames, and Run(0) only calls Awake
    /// and Start on scripts not yet started.
    /// </summary>
    public void Run(float seconds) => PlayerLoop.Run(new[] { menu, music, buttons }, seconds);

    // A click on a hidden button does nothing. Returns the seconds of game time to run after it.
    public float Click(string line)
    {
        // The limit of 2 keeps everything after the first space as one word, so "name Bob Smith"
        // sets "Bob Smith". A bare "name" gets null from ElementAtOrDefault and sets "".
        string[] words = line.Trim().Split(' ', 2);
        bool newPlayer = user.NewUserScreen.activeSelf;
        switch (words[0])
        {
            case "name": if (newPlayer) user.usernickname.text = words.ElementAtOrDefault(1) ?? ""; break;
            case "create": if (newPlayer) user.CreateUser(user.usernickname.text); break;
            case "guest": if (newPlayer) user.playAsGuest(); break;
            case "sound": toggle.toggleAudio(); break;
            case "switch": if (leaderboard.button.activeSelf) leaderboard.switchView(); break;
            // For example, "wait 4" returns 4 seconds (40 frames) and touches nothing.
            case "wait": return float.Parse(words[1]);
        }
        // Every other line, including unknown or empty ones, is followed by one second, or 10
        // frames.
        return 1;
    }

    public string Screen()
    {
        // The track name is read only while isPlaying, which is false whenever clip is null.
        string screen = $"{user.greetingText.text}\n{message.messageText.text} (alpha {message.messageText.alpha:0.00})\n"
            + $"sound {(toggle.soundOn.activeSelf ? "on" : "off")}, volume {AudioListener.volume}\n"
            + $"playing: {(audio.isPlaying ? audio.clip.name : "-")}\n";
        // A window adds its lines only while its object is active, always in this order, so tests
        // can match the tail of the screen.
        if (user.NewUserScreen.activeSelf)
            screen += $"NEW PLAYER  nickname: [{user.usernickname.text}]  {user.infoText.text}\n";
        if (leaderboard.loadingWindow.activeSelf)
            screen += "Loading...\n";
        if (leaderboard.currentRankWindow.activeSelf)
            screen += $"YOUR RANK\n{leaderboard.standing.text}\n";
        if (leaderboard.topTenWindow.activeSelf)
            screen += $"TOP TEN\n{leaderboard.placement.text}\n";
        if (leaderboard.button.activeSelf)
            screen += $"[{leaderboard.buttonText.text}]\n";
        return screen;
    }

    static void Main()
    {
        MenuScene scene = new MenuScene();
        scene.Run(1);
        Console.Write(scene.Screen());
        // Runs each line's returned seconds before printing, so effects that appear after the
        // click show in the same echo.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            scene.Run(scene.Click(line));
            Console.Write($"\n> {line}\n{scene.Screen()}");
        }
    }
}
