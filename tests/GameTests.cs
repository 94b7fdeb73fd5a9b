/*
 * Plays the game headless through text commands and checks what it shows and prints. Game.Do takes
 * the commands and Game.Show returns the current screen as text. Sounds and ads are checked by
 * counting lines such as "sound: coin" in the captured console output. Each test starts from a
 * fresh instance whose constructor clears the shared static state and then loads the scene. The
 * helpers step frames, place prefabs, list the level's pads and end a running game.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>What the game does and the rules it rests on, played through the scene that the start builds.</summary>
public class GameTests
{
    /// <summary>
    /// Collects everything the game writes to Console during one test; Count searches this text.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for each fact, so this runs before every test and clears the
    /// statics that would otherwise carry over. Console is redirected before Game.Load so that
    /// lines written while loading are captured too. Load runs last so that it finds empty prefs,
    /// which the first-run test relies on.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Input.HeldKeys.Clear();
        Input.acceleration = default;
        // A fixed seed makes every random choice, such as where pads are laid, repeat from run to
        // run.
        UnityEngine.Random.InitState(1);
        Console.SetOut(output);
        Game.Load();
    }

    /// <summary>
    /// Looked up by name on each use, so after a restart the new stickman is found.
    /// </summary>
    static GameObject Player => GameObject.Find("stickman");
    static string Screen => Game.Show();
    /// <summary>
    /// The argument is a regex pattern, so a "." in "volume 0.4" matches any character, and
    /// "paper[123]" in a later test is a character class.
    /// </summary>
    int Count(string line) => Regex.Matches(output.ToString(), line).Count;

    /// <summary>
    /// Commands run in order; the tests use bare numbers such as "10" as runs of frames.
    /// </summary>
    static void Do(params string[] commands)
    {
        foreach (string command in commands)
            Game.Do(command);
    }

    /// <summary>
    /// Steps at most 1200 frames and stops as soon as done holds. The closing assert fails the test
    /// instead of letting it wait forever.
    /// </summary>
    static void Until(Func<bool> done)
    {
        for (int i = 0; i < 1200 && !done(); i++)
            Engine.Frame();
        Assert.True(done());
    }

    /// <summary>
    /// No parent is set. Because of that, Pads leaves these objects out, and clones found by name
    /// carry the "(Clone)" suffix.
    /// </summary>
    static GameObject Put(string prefab, float x, float y)
    {
        return UnityEngine.Object.Instantiate(Game.Prefabs[prefab], new Vector3(x, y), Quaternion.identity, null);
    }

    static GameObject[] Pads()
    {
        // The parent filter keeps only pads the level laid out and skips any placed through Put.
        return Engine.Objects.Where(o => o.GetComponent<PadManager>() != null && o.transform.parent != null).ToArray();
    }

    /// <summary>An enemy knocks the stickman out; it falls until the endscreen opens. Returns the score shown before.</summary>
    static string GameOver()
    {
        // Waits until the stickman is falling. The enemy test shows that a rising stickman passes
        // an enemy without a punch, so an enemy placed then might not end the game.
        Until(() => Player.GetComponent<Rigidbody2D>().velocity.y < 0);
        // The score is read now, because once the endscreen opens the screen no longer shows the
        // running Score field.
        string score = Regex.Match(Screen, "Score \"(\\d+)\"").Groups[1].Value;
        Put("Enemy", Player.transform.position.x, Player.transform.position.y);
        Until(() => GameObject.Find("Endscreen") != null);
        return score;
    }

    [Fact]
    public void FirstStartShowsTheMenuAndWritesTheFirstRunTable()
    {
        // A first start opens the menu, not a game.
        Assert.StartsWith("screen: Menu | Info", Screen);
        Assert.False(Manager.gameStarted);
        // The table has nine places. Place i stores its score under the key "i" and its name under
        // "iname".
        for (int i = 0; i < 9; i++)
            Assert.Equal((0, "Stickman Jumper"), (PlayerPrefs.GetInt(i.ToString()), PlayerPrefs.GetString(i + "name")));
        // The stored volume 4 plays as 0.4; later tests show slide 7 playing sounds at 0.7.
        Assert.Equal((4f, 1, 0), (PlayerPrefs.GetFloat("volume"), PlayerPrefs.GetInt("inputgyro"), PlayerPrefs.GetInt("coins")));
        Assert.True(Stickman.InputTypeGyro);
    }

    [Fact]
    public void PlayLaysAFirstPadAndFifteenMoreUpward()
    {
        Do("click Play");
        Assert.StartsWith("screen: Score \"0\" | Coins \"0\" | PauseButton\n", Screen);
        // Distinct keeps the order of first appearance. Skip(1) drops the first pad's height, and
        // 117 then checks that the remaining 15 layers rise in the order Engine.Objects lists
        // them.
        float[] layers = Pads().Select(p => p.transform.position.y).Distinct().Skip(1).ToArray();
        Assert.Equal(15, layers.Length);
        Assert.Equal(layers.OrderBy(y => y), layers);
    }

    /// <summary>
    /// Returns how far the stickman moved sideways while the commands ran.
    /// </summary>
    float Steer(params string[] commands)
    {
        float x = Player.transform.position.x;
        Do(commands);
        return Player.transform.position.x - x;
    }

    [Fact]
    public void SteeringFollowsTiltOrKeysAndScreenHalves()
    {
        Do("click Play");
        // Tilt 0.4 for 10 frames moves 1 unit. After the switch to buttons, tilt moves nothing,
        // while a key or a touched half moves 0.5 in 6 frames.
        Assert.Equal(1, Steer("tilt 0.4", "10"), 2);
        // The tilt is zeroed first so that no leftover tilt acts during the switch.
        Do("tilt 0", "click SwitchControl");
        Assert.Equal(0, Steer("tilt 0.4", "10"), 2);
        Assert.Equal(0.5, Steer("key D", "6"), 2);
        Assert.Equal(-0.5, Steer("key LeftArrow", "6"), 2);
        // The key is released first, so only the touch drives this step.
        Assert.Equal(0.5, Steer("key none", "touch right", "6"), 2);
        Assert.Equal(-0.5, Steer("touch left", "6"), 2);
        Assert.Equal(0, Steer("touch none", "6"), 2);
    }

    [Fact]
    public void SteeringWrapsAtBothEdges()
    {
        // Full right tilt for 14 frames carries the stickman past the right edge to -3.31. One
        // frame of full left tilt then takes it past the left edge to 3.31.
        Do("click Play", "tilt 1", "14");
        Assert.Equal(-3.31, Player.transform.position.x, 2);
        Do("tilt -1", "1");
        Assert.Equal(3.31, Player.transform.position.x, 2);
    }

    [Fact]
    public void PadsBounceTheStickmanUpAndTheLevelGoesOnAbove()
    {
        Do("click Play");
        float top = Pads().Max(p => p.transform.position.y);
        // After 600 frames the test expects the jump sound at 0.4, a score above 35 in steps of 5,
        // and the camera above 6. It also expects the pad at height 0 to be gone and new pads laid
        // above the old top.
        Do("600");
        Assert.Contains("sound: jump at volume 0.4", output.ToString());
        int score = int.Parse(Regex.Match(Screen, "Score \"(\\d+)\"").Groups[1].Value);
        Assert.True(score > 35 && score % 5 == 0);
        Assert.True(Camera.main.transform.position.y > 6);
        Assert.DoesNotContain(Pads(), p => p.transform.position.y == 0);
        Assert.True(Pads().Max(p => p.transform.position.y) > top);
    }

    [Fact]
    public void MovingPadsGoFromEdgeToEdge()
    {
        // Placed at height 20, far above the stickman, so only the pad's own motion is measured.
        // Both extremes start at 0.
        GameObject pad = Put("MovingPad", 0, 20);
        float left = 0, right = 0;
        for (int i = 0; i < 240; i++)
        {
            Engine.Frame();
            left = Math.Min(left, pad.transform.position.x);
            right = Math.Max(right, pad.transform.position.x);
        }
        Assert.Equal(-2.06, left, 1);
        Assert.Equal(2.06, right, 1);
    }

    [Fact]
    public void AOneTryPadBouncesOnceThenABreakstoneFallsAndGivesNoBounce()
    {
        // Retagged so this plain pad acts as a one-try pad. The stickman must rise above it before
        // the pad is gone. A vertical speed above 9 shows that the bounce happened.
        GameObject pad = Put("Pad", 0, 0);
        pad.tag = "onetrypad";
        Until(() => Player.transform.position.y > 0.9f);
        Until(() => !Engine.Objects.Contains(pad));
        Assert.True(Player.GetComponent<Rigidbody2D>().velocity.y > 9);
        Do("10");
        GameObject stone = GameObject.Find("Breakstone(Clone)");
        // The breakstone appears where the pad was.
        Assert.Equal(0, stone.transform.position.y);
        Until(() => Count("sound: break") == 1);
        Do("20");
        Assert.True(Player.GetComponent<Rigidbody2D>().velocity.y < -5);
        Assert.True(stone.GetComponent<Rigidbody2D>().velocity.y < 0);
        Until(() => Player.transform.position.y < -1);
        // On the way back down the stickman falls through, and the break sound has still played
        // only once.
        Assert.Equal(1, Count("sound: break"));
    }

    [Fact]
    public void BoostsBounceHigherThanAPadAndSetTheAnimatorsFlags()
    {
        Animator animator = Player.GetComponent<Animator>();
        // The spring sets the vertical speed to 16 and the trampoline sets it to 24, each checked
        // to two places. The spring also switches its sprite to Feder2.
        GameObject spring = Put("Feder", 0, 0);
        Until(() => Count("sound: spring") == 1);
        Assert.Equal(16, Player.GetComponent<Rigidbody2D>().velocity.y, 2);
        Assert.Equal("Feder2", spring.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(animator.GetBool("Fliegend") && !animator.GetBool("Fallend"));
        // Removed so the stickman meets only the trampoline placed at height 5.
        UnityEngine.Object.Destroy(spring);
        Put("Trampolin", 0, 5);
        Until(() => animator.GetBool("Trampolin"));
        Assert.Equal(24, Player.GetComponent<Rigidbody2D>().velocity.y, 2);
        // Calling the state-exit hook directly, with default state info and layer 0, clears the
        // trampoline flag.
        new DisableAnimation().OnStateExit(animator, default, 0);
        Assert.False(animator.GetBool("Trampolin"));
    }

    [Fact]
    public void CoinsAreCountedSavedSpinAndGoWhenLeftBelow()
    {
        Do("click Play");
        // The first coin lies just below the stickman and is collected. The second lies out of
        // reach and only spins, turning 50 degrees in 30 frames. The third lies far below and is
        // removed without being collected.
        GameObject touched = Put("Coin", 0, -1), spinning = Put("Coin", 2.5f, 20), below = Put("Coin", 2.5f, -12);
        Do("30");
        Assert.Contains("Coins \"1\"", Screen);
        Assert.Equal(1, PlayerPrefs.GetInt("coins"));
        Assert.Equal(1, Count("sound: coin"));
        Assert.Equal(50, spinning.transform.eulerAngles.y, 1);
        Assert.DoesNotContain(touched, Engine.Objects);
        Assert.DoesNotContain(below, Engine.Objects);
    }

    [Fact]
    public void AnEnemyLetsAFastStickmanPassAndKnocksASlowOneThroughThePads()
    {
        // An enemy just under the stickman is passed at speed without a punch. One higher up, at
        // 1.5, is met slowly: it punches, disables the stickman's collider, and the stickman falls
        // through the pads.
        GameObject enemy = Put("Enemy", 0, -0.6f);
        Do("10");
        Assert.Equal(0, Count("sound: punch"));
        UnityEngine.Object.Destroy(enemy);
        Put("Enemy", 0, 1.5f);
        Do("60");
        Assert.Equal(1, Count("sound: punch"));
        Assert.False(Player.GetComponent<BoxCollider2D>().enabled);
        Until(() => Player.transform.position.y < -4);
    }

    [Fact]
    public void ThePaperFliesTowardTheTapOnlyInAGameRemovesAnEnemyAndGoes()
    {
        // Before Play, a tap throws nothing.
        Do("shoot 0 1920");
        Assert.Null(GameObject.Find("Paper(Clone)"));
        Do("click Play");
        GameObject enemy = Put("Enemy", -1.4f, 1.9f);
        Do("shoot 0 1920");
        Vector2 velocity = GameObject.Find("Paper(Clone)").GetComponent<Rigidbody2D>().velocity;
        // Only the direction is checked, as the ratio of the paper's x speed to its y speed. The
        // tap at screen (0, 1920) sends the paper up and to the left.
        Assert.Equal(-2.8125 / 8.15, velocity.x / velocity.y, 3);
        Assert.Equal(1, Count("sound: shoot"));
        Do("30");
        Assert.DoesNotContain(enemy, Engine.Objects);
        Assert.Equal(1, Count("sound: punch"));
        Do("100");
        Assert.Null(GameObject.Find("Paper(Clone)"));
    }

    [Fact]
    public void FallingBelowTheCameraOpensTheEndscreen()
    {
        Do("click Play", "120");
        string score = GameOver();
        Assert.Equal(1, Count("sound: fall at volume 0.8"));
        // The highest score is still 0, because the table is only written on restart.
        Assert.Contains($"Coins \" 0 (+0)\" | Endscreen \"Menu  Play again\" | YourScore \"Your score: {score}\" | HighestScore \"Highest Score: 0\"", Screen);
        // The stickman is left no more than 2 below the camera, with a static body.
        Assert.True(Camera.main.transform.position.y - 2 <= Player.transform.position.y);
        Assert.Equal(RigidbodyType2D.Static, Player.GetComponent<Rigidbody2D>().bodyType);
    }

    [Fact]
    public void AnAdShowsAtEveryThirdGameOverAcrossRestarts()
    {
        // Six rounds of restart followed by game over. Each round where a new ad line appeared is
        // kept; the test expects exactly two such rounds, three apart.
        var shown = Enumerable.Range(0, 6).Where(i =>
        {
            int before = Count("ad: an ad is shown");
            Do("click RestartLevel", "30");
            GameOver();
            return Count("ad: an ad is shown") > before;
        }).ToArray();
        Assert.Equal(2, shown.Length);
        Assert.Equal(3, shown[1] - shown[0]);
    }

    [Fact]
    public void AWatchedAdDoublesTheCollectedCoins()
    {
        Do("click Play", "30");
        // Placed on the stickman so it is collected at once.
        Put("Coin", Player.transform.position.x, Player.transform.position.y);
        GameOver();
        Assert.Contains("Coins \" 1 (+1)\"", Screen);
        Do("click ShowRewardedAd");
        // After the ad the coin text drops its leading space, becoming "2 (+2)" rather than " 2
        // (+2)".
        Assert.Contains("Coins \"2 (+2)\"", Screen);
        Assert.Equal(2, PlayerPrefs.GetInt("coins"));
        Assert.Contains("AdText \"Your collected coins were doubled!\"", Screen);
        Assert.DoesNotContain("DoubleCoins", Screen);
        Do("60");
        // The message is fully opaque after 60 frames and gone 180 frames later.
        Assert.Equal(1, GameObject.Find("AdText").GetComponent<UnityEngine.UI.Text>().color.a, 1);
        Do("180");
        Assert.DoesNotContain("AdText", Screen);
    }

    [Fact]
    public void ASkippedOrFailedAdGivesItsMessageAndNoCoins()
    {
        Do("click Play", "30");
        GameOver();
        // Each "ad" command sets how only the next ad ends. Advertisement.Show then resets
        // NextResult to Finished, so both clicks need their own command.
        Do("ad Skipped", "click ShowRewardedAd");
        Assert.Contains("AdText \"The ad was skipped before reaching the end, no reward :_-(\"", Screen);
        Do("ad Failed", "click ShowRewardedAd");
        Assert.Contains("AdText \"The ad failed to be shown, no reward - maybe retry later\"", Screen);
        Assert.Equal(0, PlayerPrefs.GetInt("coins"));
        Assert.DoesNotContain("DoubleCoins", Screen);
    }

    [Fact]
    public void TheNameAndScoreGoIntoTheTableOnRestart()
    {
        Do("click Play", "120");
        string score = GameOver();
        // The typed name and the last score go into place 0 on RestartLevel. The new game starts
        // at once with 16 pad heights: the first pad plus 15 layers.
        Do("type Ann", "click SetPlayerName", "click RestartLevel");
        Assert.Equal(("Ann", score), (PlayerPrefs.GetString("0name"), PlayerPrefs.GetInt("0").ToString()));
        Assert.True(Manager.gameStarted);
        Assert.StartsWith("screen: Score \"0\" | Coins \"0\" | PauseButton\n", Screen);
        Assert.Equal(16, Pads().Select(p => p.transform.position.y).Distinct().Count());
        GameOver();
        Do("click RestartScene");
        Assert.StartsWith("screen: Menu", Screen);
        // After the second game, leaving through RestartScene still leaves place 1 at its default.
        Assert.Equal("Stickman Jumper", PlayerPrefs.GetString("1name"));
    }

    [Fact]
    public void AScoreGoesInItsPlaceAndPushesTheLowerOnesDown()
    {
        // Scores 90 down to 10. 55 goes into place 4 and pushes 50 through 20 down one place, so
        // 10 drops off. 5 is below every place and changes nothing.
        for (int i = 0; i < 9; i++)
            PlayerPrefs.SetInt(i.ToString(), 90 - i * 10);
        Highscore table = GameObject.Find("GameManager").GetComponent<Highscore>();
        table.SetHighscore(55, "Ann");
        table.SetHighscore(5, "Bob");
        Assert.Equal(new[] { 90, 80, 70, 60, 55, 50, 40, 30, 20 }, Enumerable.Range(0, 9).Select(i => PlayerPrefs.GetInt(i.ToString())));
        Assert.Equal(("Stickman Jumper", "Ann", "Stickman Jumper"), (PlayerPrefs.GetString("3name"), PlayerPrefs.GetString("4name"), PlayerPrefs.GetString("5name")));
    }

    [Fact]
    public void TheHighscoreScreenListsTheNinePlaces()
    {
        Do("click Highscore", "click SetHighscoreText");
        Assert.Contains("Highscores \"Highscores  Back\" | Place1 \"1. Stickman Jumper : 0\" | Place2 \"2. Stickman Jumper : 0\"", Screen);
        Assert.Contains("Place9 \"9. Stickman Jumper : 0\"", Screen);
    }

    [Fact]
    public void SettingsSetTheVolumeAndControlResetDataAndShowCredits()
    {
        // After a reset confirmed through the textbox, the screen still shows volume 7, but the
        // control is back to tilt.
        Do("click Setting", "slide 7", "click SwitchControl");
        Assert.Contains("sound: click at volume 0.7", output.ToString());
        Assert.Contains("Volume 7 | Control [buttons]", Screen);
        Assert.False(Stickman.InputTypeGyro);
        Do("click OpenTextbox");
        Assert.Contains("ResetData \"Reset all data?  Yes  No\"", Screen);
        Do("click ResetData");
        Assert.Contains("Volume 7 | Control [tilt]", Screen);
        Assert.True(Stickman.InputTypeGyro);
        Do("click Credits");
        Assert.Contains("Credits", Screen);
        Assert.DoesNotContain("Settings", Screen);
        Do("click BackButton");
        Assert.StartsWith("screen: Menu | Info \"Stickman Jumper: tilt or hold a side to steer, tap to throw paper\" | MenuButtons", Screen);
    }

    [Fact]
    public void SavedSettingsAreReadBackAndResetDataBringsTheFirstRunBack()
    {
        // Saving and restarting the scene reads back volume 7 and button control.
        Do("slide 7", "click SwitchControl", "click SaveSettings", "click RestartScene", "click Setting");
        Assert.Contains("Volume 7 | Control [buttons]", Screen);
        Assert.Equal(0.7f, Manager.volume);
        Assert.False(Stickman.InputTypeGyro);
        PlayerPrefs.SetInt("0", 50);
        // ResetData also restores the first-run values, volume 4 and a place 0 score of 0.
        Do("click ResetData", "click RestartScene", "click Setting");
        Assert.Contains("Volume 4 | Control [tilt]", Screen);
        Assert.Equal(0, PlayerPrefs.GetInt("0"));
        Assert.True(Stickman.InputTypeGyro);
    }

    [Fact]
    public void PauseStopsTimeSteeringAndCoroutinesUntilUnpaused()
    {
        // While paused, 120 frames move nothing, even with tilt set, and the shop's "soon" stays.
        // One frame after unpausing, steering resumes, and "soon" is gone 100 frames later.
        Do("click Play", "click Shop", "click Pause", "tilt 0.4");
        Vector3 position = Player.transform.position;
        Do("120");
        Assert.Equal(position, Player.transform.position);
        Assert.Contains("Shop \"soon\"", Screen);
        Assert.Contains("Paused", Screen);
        Do("click Unpause", "1");
        Assert.True(Player.transform.position.x > position.x);
        Do("100");
        Assert.DoesNotContain("soon", Screen);
    }

    [Fact]
    public void TheShopSaysSoonForOneAndAHalfSeconds()
    {
        // "soon" is still shown after 80 frames and gone after 100.
        Do("click Shop", "80");
        Assert.Contains("Shop \"soon\"", Screen);
        Do("20");
        Assert.DoesNotContain("soon", Screen);
    }

    [Fact]
    public void ClickAndPaperSoundsPlayAtTheSetVolume()
    {
        Do("slide 2", "click PlayPaperSound");
        Assert.Contains("sound: click at volume 0.2", output.ToString());
        // The paper sound is one of three, so the pattern accepts paper1, paper2 or paper3.
        Assert.Matches("sound: paper[123] at volume 0.2", output.ToString());
    }

    [Fact]
    public void TheInfoTickerScrollsLeftAndComesBackFromTheRight()
    {
        Transform info = GameObject.Find("Info").transform;
        Do("60");
        // In 60 frames the ticker moves to x -200.
        Assert.Equal(-200, info.position.x, 1);
        // Placed near the left end, the ticker reappears beyond 3400 within 6 frames.
        info.position = new Vector3(-2490, 0);
        Do("6");
        Assert.True(info.position.x > 3400);
    }
}
