using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static, so the tests of this one class run one at a time.
public class MenuTests
{
    MenuScene scene = new MenuScene();
    string players = Path.GetTempFileName();

    public MenuTests()
    {
        // PlayerPrefs reads this file on every get, so once it is deleted GetString returns empty
        // for any key.
        File.Delete("playerprefs.txt");
        Environment.SetEnvironmentVariable("WWW_SERVER", null);
    }

    /// <summary>
    /// Runs the seconds the click returns, which is one for most commands. Where a test calls
    /// scene.Click alone, it checks what the click did with no frame run.
    /// </summary>
    void Click(string line) => scene.Run(scene.Click(line));
    void Shows(string part) => Assert.Contains(part, scene.Screen());
    // What the screen shows below the music, to its end.
    void Below(string windows) => Assert.Matches("playing: .*\n" + Regex.Escape(windows) + "$", scene.Screen());
    string Info => scene.user.infoText.text;

    // The server stand-in on a free loopback port, with WWW_SERVER pointing at it.
    void Serve(params string[] rows)
    {
        File.WriteAllLines(players, rows);
        // Port 0 makes the system pick a free port, and the probe is stopped at once to leave that
        // port for the listener.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Server.Listen(address + "/", players);
        Environment.SetEnvironmentVariable("WWW_SERVER", address);
    }

    [Fact]
    public void MusicPlaysTracksInTurns()
    {
        scene.Run(3);
        Assert.Contains(scene.audio.clip, scene.soundtrack.tracks);
        Assert.True(Enumerable.Range(0, 20).Select(_ => { scene.Run(150); return scene.audio.clip; }).Distinct().Count() > 1);
    }

    [Fact]
    public void StartMessageFadesOutInThreeSeconds()
    {
        scene.Run(1.5f);
        Assert.Contains(scene.message.messageText.text, scene.message.messages);
        // For a fade from 1 to 0 over 3 seconds begun as the run starts, Text.alpha after 15
        // frames is 1 + (0 - 1) * 15 / 30 = 0.5.
        Assert.Equal(.5f, scene.message.messageText.alpha);
        scene.Run(1.5f);
        Assert.Equal(0f, scene.message.messageText.alpha);
    }

    [Fact]
    public void SoundToggleIsStoredAndPolled()
    {
        PlayerPrefs.SetInt("ToggleAudio", 1);
        scene.Run(1);
        Assert.True(scene.toggle.soundOff.activeSelf);
        Shows("sound off, volume 0\n");
        // Cleared before clicking, so the 0.8 asserted next can only come from the click.
        AudioListener.volume = 0;
        Click("sound");
        Assert.False(scene.toggle.soundOff.activeSelf);
        Shows("sound on, volume 0.8\n");
        Assert.Equal(0, PlayerPrefs.GetInt("ToggleAudio"));
        // There is no Run here, so the change must happen within the click itself.
        scene.Click("sound");
        Assert.True(scene.toggle.soundOff.activeSelf);
        Shows("sound off, volume 0\n");
        Assert.Equal(1, PlayerPrefs.GetInt("ToggleAudio"));
    }

    [Fact]
    public void GreetingFollowsTheLocalHour()
    {
        scene.Run(1);
        int hour = DateTime.Now.Hour;
        Assert.Equal(hour >= 4 && hour < 10 ? "Good morning!" : hour >= 10 && hour < 18 ? "Good afternoon!" : "Good evening!",
            scene.user.greetingText.text);
    }

    [Fact]
    public void NicknameRulesNeedANetwork()
    {
        scene.Run(1);
        // Bobby has five letters, so the asserted message comes from WWW_SERVER being unset.
        Click("name Bobby");
        Click("create");
        Assert.Equal("No internet connection", Info);
        Serve();
        foreach (string nickname in new[] { "Bob", "Bob!x" })
        {
            Click("name " + nickname);
            Click("create");
            Assert.Equal("Username must be between 4-12 characters (A-Z 0-9)", Info);
        }
        // The server appends a row only on success, so an empty file shows that no account was
        // made.
        Assert.Empty(File.ReadAllText(players));
    }

    [Fact]
    public void NewPlayerCreatesAnAccountThenSeesTheLeaderboard()
    {
        Serve("B1|Bobby|5");
        scene.Run(1);
        Click("name Alice");
        scene.Click("create");
        Assert.Equal("Working...", Info);
        scene.Run(2);
        Assert.Equal("Welcome, Alice!", Info);
        Assert.Matches("^[A-Z0-9]{32}$", PlayerPrefs.GetString("Username"));
        Assert.Equal("Alice", PlayerPrefs.GetString("Nickname"));
        Shows("NEW PLAYER");
        scene.Run(4);
        // Rank counts the players who score more: only Bobby's 5 beats Alice's 0, which gives #2.
        Below("YOUR RANK\n#2\n0 points\n[TOp]\n");
        Assert.Equal("1. Bobby 5\n2. Alice 0", scene.leaderboard.placement.text);
    }

    [Fact]
    public void TakenNicknameStoresNothing()
    {
        Serve("B1|Bobby|5");
        scene.Run(1);
        Click("name Bobby");
        Click("create");
        Assert.Equal("Bobby is already taken :(", Info);
        Assert.Empty(PlayerPrefs.GetString("Username"));
        Assert.Equal(new[] { "B1|Bobby|5" }, File.ReadAllLines(players));
    }

    [Fact]
    public void ReturningPlayerGetsRankAndTopTenAtStart()
    {
        // Ties share a rank; the top ten keeps the file's order among them.
        Serve(Enumerable.Range(0, 12).Select(i => $"ID{i}|P{i}|{i}").Append("ID12|Tie|7").ToArray());
        // Stored before the first Run, so Start sends ID7 to retrieveuser.php. Four rows score
        // above 7, which gives #5.
        PlayerPrefs.SetString("Username", "ID7");
        scene.Run(2);
        Below("YOUR RANK\n#5\n7 points\n[TOp]\n");
        Assert.Equal("1. P11 11\n2. P10 10\n3. P9 9\n4. P8 8\n5. P7 7\n6. Tie 7\n7. P6 6\n8. P5 5\n9. P4 4\n10. P3 3",
            scene.leaderboard.placement.text);
    }

    [Fact]
    public void SwitchButtonTogglesTopTenAndRank()
    {
        Serve("ID1|Ann|3");
        PlayerPrefs.SetString("Username", "ID1");
        scene.Run(2);
        Click("switch");
        Below("TOP TEN\n1. Ann 3\n[yOU]\n");
        Click("switch");
        Below("YOUR RANK\n#1\n3 points\n[TOp]\n");
    }

    [Fact]
    public void NewPlayerScreenShowsUntilGuestWhoGetsNoRank()
    {
        // Ann's row exists but no id is stored, so the new-player screen shows.
        Serve("ID1|Ann|3");
        scene.Run(1);
        Shows("NEW PLAYER");
        Click("guest");
        scene.Run(3);
        Below("Loading...\nYOUR RANK\n\n");
    }
}
