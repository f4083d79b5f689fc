/*
 * End-to-end tests of the title, menus, intro, HUD, music and high-score board, driven through the
 * Play base: each test steps frames, holds keys or calls button handlers, then checks the active
 * scene, the selected object, text fields and the "Sound:" lines captured in log. The static
 * helpers bundle the recurring sequences: loading a scene, clicking, moving an object onto the
 * player, winning a stage and reaching game over with a chosen coin total. Because log is never
 * cleared within a test, each Heard check only needs its clips to have played at some point before
 * it.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests : Play
{
    static GameManager G => GameManager.Instance;

    /// <summary>
    /// Find takes the first Transform with the exact name and throws if there is none, so a missing
    /// object fails the test at once.
    /// </summary>
    static T Get<T>(string name) => Find(name).GetComponent<T>();

    static string Text(string name) => Get<TMP_Text>(name).text;

    /// <summary>
    /// Unlike Find, this never throws: it is false when no found Transform has that name.
    /// </summary>
    static bool Shown(string name) => Object.FindObjectsOfType<Transform>().Any(t => t.name == name);

    /// <summary>
    /// The ?. gives null when nothing is selected, but it needs an enabled EventSystem; without
    /// one, current is null and the read throws.
    /// </summary>
    static string Selected => EventSystem.current.currentSelectedGameObject?.name;

    static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Frames(3);
    }

    static void Click(string name)
    {
        // The handlers run directly, so no selection, Submit key or event system is involved; one
        // frame then lets their effects land.
        Get<Button>(name).onClick.Invoke();
        Frames(1);
    }

    static void Bring(string name)
    {
        // Putting the object on the player's position makes the player touch it, and the two
        // frames let that contact be handled.
        Find(name).transform.position = Player.Instance.transform.position;
        Frames(2);
    }

    static void Win()
    {
        G.BeatBoss = true;
        Frames(1);
        Bring("EndTreasure");
    }

    static float Wait(Func<bool> done)
    {
        float start = Time.time;
        // The loop stops after 2000 frames, so a condition that never comes true ends the wait and
        // the returned time fails the caller's InRange check instead of hanging the test.
        for (int i = 0; i < 2000 && !done(); i++) Host.Frame();
        return Time.time - start;
    }

    static void GameOver(int coins)
    {
        Stage(1);
        G.CoinsTotal = coins;
        // Escape in a stage opens the quit dialog, and its Quit button leads to the GameOver
        // scene, as EscapeInAStageShowsTheQuitDialogAndItsQuitEndsTheGame checks.
        Hold(KeyCode.Escape, 1);
        Click("Quit");
        Frames(1);
    }

    void Heard(params string[] clips)
    {
        // The trailing " (" makes each clip match by its whole name, as in "Sound: coin
        // (SoundManager)", so "hurt1" cannot be satisfied by a longer name that starts with it.
        foreach (var c in clips) Assert.Contains("Sound: " + c + " (", log.ToString());
    }

    [Fact]
    public void TitleShowsPressSpaceAfterASecondAndSpaceOpensTheMenu()
    {
        Assert.Null(Object.FindObjectsOfType<TMP_Text>().FirstOrDefault());
        // No text exists before any frame runs; after 62 frames Single also fails if more than one
        // text is present.
        Frames(62);
        Assert.Equal("PressSpace", Object.FindObjectsOfType<TMP_Text>().Single().name);
        Hold(KeyCode.Space, 1);
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void MainMenuOpensItsScenesAndAsksBeforeQuitting()
    {
        Hold(KeyCode.Space, 1);
        Assert.Equal("Play", Selected);
        // Each pair is a button and the scene it opens; reloading Menu after each one puts the
        // next button back in reach.
        foreach (var (button, scene) in new[] { ("HowToPlay", "HowToPlay"), ("HighScores", "HighScores"), ("Play", "Intro") })
        {
            Click(button);
            Assert.Equal(scene, Scene);
            Load("Menu");
        }
        Click("Quit");
        Assert.Equal("Cancel", Selected);
        Click("Cancel");
        Assert.False(Shown("QuitDialog"));
        Assert.Equal("Play", Selected);
        // The first Quit opens the dialog; the second is the dialog's own Quit, which asks the
        // host to quit.
        Click("Quit");
        Click("Quit");
        Assert.True(Host.QuitRequested);
        Hold(KeyCode.Escape, 1);
        Assert.Equal("Init", Scene);
    }

    [Fact]
    public void IntroSlidesTakeLongerForLongerTextAndThenStageOneStarts()
    {
        Hold(KeyCode.Space, 1);
        Click("Play");
        Frames(1);
        Assert.Equal(1000, Get<AudioLowPassFilter>("MusicManager").cutoffFrequency);
        // Each Wait measures from its own start, so these are per-slide times: about 3.5 s, then 6
        // s, then 8.15 s for the last slide before stage 1 loads, growing with the slide text.
        Assert.InRange(Wait(() => Text("SlideText").StartsWith("Then")), 3.5f, 3.6f);
        Assert.Equal("intro2Static", Get<Image>("StaticImage").sprite.name);
        Assert.InRange(Wait(() => Text("SlideText").StartsWith("Only")), 6f, 6.05f);
        Assert.InRange(Wait(() => Scene == "1"), 8.15f, 8.2f);
        Heard("intro1", "intro2", "intro3");
        Assert.Equal(1, G.Stage);
    }

    [Fact]
    public void SubScreensSelectBackAndEscapeReturnsToTheMenu()
    {
        Hold(KeyCode.Space, 1);
        Click("HighScores");
        Frames(1);
        Assert.Equal("Back", Selected);
        Hold(KeyCode.Escape, 1);
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void StagesStartANewGameAndTheEndTreasureLeadsOnToGameOver()
    {
        // The coin total is set before the stage loads so the test can see that starting stage 1
        // resets it to 0.
        G.CoinsTotal = 5;
        Assert.False(Shown("HUD"));
        Stage(1);
        Assert.Equal((1, 0), (G.Stage, G.CoinsTotal));
        Assert.True(Shown("HUD"));
        Win();
        Assert.True(G.LevelWon);
        // The stage is still 1 at 115 frames after the win and has become 2 by 125 frames.
        Frames(115);
        Assert.Equal("1", Scene);
        Frames(10);
        Assert.Equal("2", Scene);
        G.LoadLevel(4);
        Frames(2);
        Win();
        Frames(125);
        Assert.Equal("YouWinTransition", Scene);
        Assert.False(Shown("HUD"));
        Frames(185);
        Assert.Equal("GameOver", Scene);
    }

    [Fact]
    public void HudShowsCountersHealthBossAndNotices()
    {
        Stage(1);
        G.CoinsTotal = 3;
        G.CollectablesTotal = 2;
        G.Powerups = 1;
        Frames(1);
        Assert.Equal(new[] { "3", "1", "2", "600" }, new[] { "Coins", "Powerups", "Collectables", "Score" }.Select(Text));
        // The GotBlueberry notice is still up 149 frames after the powerup count rose and gone
        // three frames later.
        Frames(148);
        Assert.True(Shown("GotBlueberry"));
        Frames(3);
        Assert.False(Shown("GotBlueberry"));
        Player.Instance.Hit(3);
        Frames(1);
        Assert.Equal("health1", Get<Image>("Health").sprite.name);
        Heard("beep");
        Player.Instance.TryHeal();
        Frames(1);
        Assert.False(Get<AudioSource>("LowHealthBeep").isPlaying);
        Assert.False(Get<Image>("WonLevel").enabled);
        G.LevelWon = true;
        Frames(1);
        Assert.True(Get<Image>("WonLevel").enabled);
        Find("BossAnchor").transform.position = new Vector3(4, 12, 0);
        Frames(2);
        Assert.Equal(400, Get<RectTransform>("BossHealthFill").sizeDelta.x);
        G.ActiveBoss.Hit(true);
        Frames(1);
        // The bar starts at 400 for the boss's 3 HP; one forced hit leaves 2 of 3, so 400 × 2 / 3
        // ≈ 266.67, compared to two decimal places.
        Assert.Equal(800 / 3f, Get<RectTransform>("BossHealthFill").sizeDelta.x, 2);
    }

    [Fact]
    public void PlayerSoundsAndMusicFollowThePlay()
    {
        Hold(KeyCode.Space, 1);
        Stage(1);
        Frames(15);
        // Holding Space for five frames gives a jump, and LeftControl a punch, which supply the
        // jump1 and punch1 clips heard below.
        Hold(KeyCode.Space, 5);
        Frames(60);
        Hold(KeyCode.LeftControl, 1);
        Player.Instance.Hit();
        Frames(1);
        Heard("mainTheme", "mainThemeInstrumental", "level1", "go", "jump1", "punch1", "hurt1");
        // With two powerups the berry power can be used twice; the first use plays bbPowerFirst
        // and bbPower, and by the second use yay has been heard.
        G.Powerups = 2;
        Hold(KeyCode.LeftAlt, 1);
        Frames(200);
        Heard("bbPowerFirst", "bbPower");
        Hold(KeyCode.LeftAlt, 1);
        Frames(200);
        Heard("yay");
        Player.Instance.transform.position = new Vector3(0, 20, 0);
        Frames(70);
        Heard("fall");
        Frames(900);
        Heard("idle");
        Find("BossAnchor").transform.position = new Vector3(4, 12, 0);
        Frames(2);
        Heard("bossTheme");
        Player.Instance.Hit(4);
        Frames(1);
        Heard("dead");
    }

    [Fact]
    public void EscapeInAStageShowsTheQuitDialogAndItsQuitEndsTheGame()
    {
        Stage(1);
        Hold(KeyCode.Escape, 1);
        Assert.Equal("Cancel", Selected);
        Hold(KeyCode.RightArrow, 20);
        Assert.Equal(0, Player.Instance.transform.position.x);
        Hold(KeyCode.Escape, 1);
        Assert.False(Shown("QuitDialog"));
        Hold(KeyCode.RightArrow, 20);
        Assert.True(Player.Instance.transform.position.x > 0);
        // The key is pressed for one frame and released without the extra frame, and then pressed
        // again at once; the dialog has to open on the first press and close on the second, so it
        // is gone afterwards.
        Host.Hold(KeyCode.Escape, true);
        Frames(1);
        Host.Hold(KeyCode.Escape, false);
        Hold(KeyCode.Escape, 1);
        Assert.False(Shown("QuitDialog"));
        Hold(KeyCode.Escape, 1);
        Click("Quit");
        Assert.Equal("GameOver", Scene);
    }

    [Fact]
    public void GameOverShowsTheScoreAndAddsANamedEntryToTheBoard()
    {
        GameOver(5);
        // Five coins give a score of 500 here and seven give 700 further down.
        Assert.Equal("Your score:\n500", Text("YourScore"));
        Assert.Equal("NameInput", Selected);
        Get<TMP_InputField>("NameInput").text = "Ann";
        Hold(KeyCode.Return, 1);
        Assert.False(Shown("NameDialog"));
        Assert.Equal(("Ann", "500", true), (Text("Name1"), Text("Score1"), Get<Image>("Highlight1").enabled));
        GameOver(7);
        // The name field starts with the name entered in the previous game.
        Assert.Equal("Ann", Get<TMP_InputField>("NameInput").text);
        Click("OK");
        Assert.Equal(("700", "Ann", "500"), (Text("Score1"), Text("Name2"), Text("Score2")));
        Assert.False(Get<Image>("Highlight2").enabled);
        // The board is written to highScores.json in persistentDataPath, which Play points at a
        // new temporary folder for each test.
        Assert.Contains("\"Score\": 700", File.ReadAllText(Path.Combine(Application.persistentDataPath, "highScores.json")));
    }

    [Fact]
    public void TheBoardKeepsTheTopTenAndAsksOnlyForAScoreBeatingItsLast()
    {
        GameOver(0);
        Assert.False(Shown("NameDialog"));
        var list = Get<HighScoreList>("HighScoreList");
        // Scores 100 to 1100 are added; only the top ten stay, so 1100 is first, 200 is tenth and
        // 100 drops off. A later 200 only ties the last entry and gets no name dialog, while 300
        // beats it and does.
        for (int i = 1; i <= 11; i++) list.AddHighScoreEntry("P" + i, i * 100);
        Frames(1);
        Assert.Equal(("1100", "200"), (Text("Score1"), Text("Score10")));
        GameOver(2);
        Assert.False(Shown("NameDialog"));
        GameOver(3);
        Assert.True(Shown("NameDialog"));
    }

    [Fact]
    public void AnEmptyNameIsListedAsNoNameAndRememberedEmpty()
    {
        GameOver(3);
        Get<TMP_InputField>("NameInput").text = "";
        Click("OK");
        Assert.Equal("No Name", Text("Name1"));
        // The board shows "No Name" for an empty name, but the saved name stays empty; the "?"
        // default tells a missing key apart from a stored empty string.
        Assert.Equal("", PlayerPrefs.GetString("LastPlayerName", "?"));
    }

    [Theory]
    [InlineData("Init", "mainTheme")]
    [InlineData("Intro", "mainThemeInstrumental")]
    [InlineData("GameOver", "mainThemeInstrumental")]
    [InlineData("3", "level3")]
    [InlineData("4", "bossTheme")]
    public void MusicFollowsTheSceneAndTheBoss(string scene, string clip)
    {
        Load(scene);
        if (clip == "bossTheme")
        {
            Find("BossAnchor").transform.position = new Vector3(4, 12, 0);
            Frames(2);
        }
        var music = Find("MusicManager");
        Assert.Equal(clip, music.GetComponent<AudioSource>().clip.name);
        // Only the Intro scene lowers the music's low-pass cutoff to 1000; every other case
        // expects 22000.
        Assert.Equal(scene == "Intro" ? 1000 : 22000, music.GetComponent<AudioLowPassFilter>().cutoffFrequency);
    }

    [Fact]
    public void ResetLevelTakesBackOnlyThisAttemptsCoinsAndCollectables()
    {
        Stage(1);
        Bring("Coin");
        Bring("Collectable");
        // Completing stage 1 with one coin and one collectable carries them over, and the 125
        // frames let stage 2 load.
        G.LevelComplete();
        Frames(125);
        Bring("Coin");
        Bring("Coin");
        Bring("Collectable");
        Assert.Equal((2, 3, 2), (G.Stage, G.CoinsTotal, G.CollectablesTotal));
        G.ResetLevel();
        Frames(2);
        // Stage 2 adds two coins and one collectable, giving totals of 3 and 2; resetting takes
        // back just this level's 2 and 1, leaving 1 and 1, and reloads stage 2 with both level
        // counters at 0.
        Assert.Equal(("2", 1, 1, 0, 0), (Scene, G.CoinsTotal, G.CollectablesTotal, G.CoinsThisLevel, G.CollectablesThisLevel));
    }
}
