/*
 * Drives the game through Host's scene builders and text commands, then reads the outcome from
 * active objects, texts, PlayerPrefs, the rider's summed force and printed lines. The static
 * constructor registers the scenes once. Every test but the last calls Fresh, which clears the
 * saved values, resets the static time scale and rate flag, and loads a scene, since Engine, Time,
 * PlayerPrefs and the host's panel list carry over between tests. The last two tests check the
 * stored-block encoder, once through the deflate command and once directly on a small output
 * array.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Unity.IO.Compression;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so no test runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The jobs, driven through the start's scenes and commands, then the rules they rest on.</summary>
public class GameTests
{
    static GameTests() => Host.Register();

    /// <summary>
    /// Clears every saved value, HighScore and Rate_Us included. Unless told otherwise, it stores
    /// Instruction = 1 before the load, whereas FirstGameWaitsBehindTheInstructions passes false
    /// and sees the Instruction panel hold the rider still.
    /// </summary>
    static void Fresh(string scene, bool instructionsSeen = true)
    {
        PlayerPrefs.DeleteAll();
        if (instructionsSeen)
        {
            PlayerPrefs.SetInt("Instruction", 1);
        }
        // A crash or a pause leaves the static timeScale at 0, which would freeze every frame of
        // the next test.
        Time.timeScale = 1;
        EventHandling.rate_us = false;
        Engine.Load(scene);
    }

    static void Run(params string[] commands)
    {
        foreach (var command in commands)
        {
            Host.Run(command);
        }
    }

    static string Printed(params string[] commands)
    {
        // Captures what the commands print by swapping Console.Out; the finally block puts the
        // screen writer back even when a command throws.
        var screen = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            Run(commands);
        }
        finally
        {
            Console.SetOut(screen);
        }
        return printed.ToString();
    }

    /// <summary>
    /// Find returns only active objects, so this also means the panel is showing.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name) != null;
    static string TextOf(string name) => GameObject.Find(name).GetComponent<Text>().text;
    static Transform Rider => GameObject.Find("Player1").transform;
    static float Force => GameObject.Find("Player1").GetComponent<Rigidbody>().force.y;
    static GameObject[] Live(string name) => Engine.objects.Where(o => o.activeSelf && o.name == name).ToArray();

    /// <summary>
    /// The 0.1-second wait lets hurdle copies appear, then the first active one in creation order
    /// is hit as a solid.
    /// </summary>
    static void Crash() => Run("wait 0.1", "hit Hurdle(Clone)");

    /// <summary>
    /// Rows lie 10 apart from firstZ, for example -33, -43, -53 for coins. Each x must be a lane
    /// and differ from the one before; the first is compared with 0, which is no lane, so it only
    /// has to be a lane.
    /// </summary>
    static void AssertLanes(GameObject[] row, float firstZ)
    {
        for (int i = 0; i < row.Length; i++)
        {
            Assert.Equal(firstZ - 10 * i, row[i].transform.position.z);
            Assert.Contains(row[i].transform.position.x, new[] { 0.7f, 3.7f, 6.5f });
            Assert.NotEqual(i > 0 ? row[i - 1].transform.position.x : 0, row[i].transform.position.x);
        }
    }

    // The best score shows now, is off half a second later and on again after the next half.
    static void AssertBlinks()
    {
        Assert.True(Shown("HighScore"));
        Run("wait 0.5");
        Assert.False(Shown("HighScore"));
        Run("wait 0.5");
        Assert.True(Shown("HighScore"));
    }

    [Fact]
    public void MainMenuBlinksTheBestScore()
    {
        Fresh("MainMenu");
        PlayerPrefs.SetInt("HighScore", 12);
        Run("wait 0.2");
        Assert.True(Shown("Play") && Shown("MoreApp"));
        Assert.Equal("12", TextOf("HighScore"));
        AssertBlinks();
    }

    [Fact]
    public void EscapeOpensTheExitDialogue()
    {
        Fresh("MainMenu");
        Run("key Escape");
        Assert.True(Shown("ExitDialogue"));
        Assert.False(Shown("Play"));
        Run("press exitNoBtn");
        Assert.False(Shown("ExitDialogue"));
        Assert.True(Shown("Play"));
        // Quit clears Application.isPlaying, the static that Host.Main loops on, so it is set back
        // for later tests.
        Run("key Escape", "press exitYesBtn");
        Assert.False(Application.isPlaying);
        Application.isPlaying = true;
    }

    [Fact]
    public void PlayLoadsTheGameBehindTheLoadingScreen()
    {
        Fresh("MainMenu");
        // LoadLevel takes effect at the end of the frame the press runs, so the loading scene is
        // current now and the game scene follows within 6 frames.
        Run("press Play");
        Assert.Equal("LoadingScene", Application.loadedLevelName);
        Run("wait 0.1");
        Assert.Equal("SnowBoard", Application.loadedLevelName);
    }

    [Fact]
    public void RatePromptOpensTheRateUrlOnceAndCanBeDismissed()
    {
        Fresh("SnowBoard");
        // 4 plus this game's crash makes 5, the count from which rate_us is set, as the next test
        // shows.
        PlayerPrefs.SetInt("Rate_Us", 4);
        Crash();
        Run("press Menu", "wait 0.1");
        Assert.True(Shown("RateUs"));
        Assert.Contains("open " + ConsoliAds.Instance.RateUsURL(), Printed("press YesRate"));
        Assert.False(Shown("RateUs"));
        // After YesRate, a further game and return to the menu no longer bring the prompt back.
        Run("press Play", "wait 0.1");
        Crash();
        Run("press Menu", "wait 0.1");
        Assert.False(Shown("RateUs"));

        // DismissRate is checked by setting the static flag by hand and loading the menu without
        // playing.
        EventHandling.rate_us = true;
        Engine.Load("MainMenu");
        Run("wait 0.1", "press DismissRate");
        Assert.False(Shown("RateUs"));
    }

    [Fact]
    public void RateCounterFlagsFromTheFifthFinishedGame()
    {
        Fresh("SnowBoard");
        // The first crash raises 3 to 4 and sets no flag; after the restart, the second crash
        // makes 5 and sets it.
        PlayerPrefs.SetInt("Rate_Us", 3);
        Crash();
        Assert.Equal(4, PlayerPrefs.GetInt("Rate_Us"));
        Assert.False(EventHandling.rate_us);
        Run("press Restart");
        Crash();
        Assert.True(EventHandling.rate_us);
    }

    [Fact]
    public void MoreAppOpensTheMoreAppsUrl()
    {
        Fresh("MainMenu");
        Assert.Contains("open " + ConsoliAds.Instance.MoreFunURL(), Printed("press MoreApp"));
    }

    [Fact]
    public void FirstGameWaitsBehindTheInstructions()
    {
        Fresh("SnowBoard", instructionsSeen: false);
        Run("wait 0.1");
        float z = Rider.position.z;
        Run("wait 0.5");
        Assert.True(Shown("Instruction"));
        Assert.Equal(z, Rider.position.z);
        Run("press cancel", "wait 0.5");
        Assert.False(Shown("Instruction"));
        Assert.True(Rider.position.z > 0);
        Run("press Restart", "wait 0.1");
        Assert.False(Shown("Instruction"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PauseDialogueFreezesResumesRestartsAndLeaves()
    {
        Fresh("SnowBoard");
        Run("wait 0.1", "press Pause", "wait 0.5");
        Assert.True(Shown("PauseDialogue"));
        Assert.Equal(0, Time.timeScale);
        Assert.False(GameObject.Find("Player1").GetComponent<PlayerMove>().enabled);
        Run("press Resume", "wait 0.5");
        Assert.False(Shown("PauseDialogue"));
        Assert.True(Rider.position.z > 0);
        Run("press Pause", "press Restart", "wait 0.1");
        Assert.False(Shown("PauseDialogue"));
        Assert.True(Rider.position.z < 0);
        Run("press Pause", "press MainMenu");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void RiderRidesChangesLanesJumpsDucksAndLands()
    {
        Fresh("SnowBoard");
        Run("wait 1");
        Assert.True(Rider.position.z > 4);
        // Left raises x and right lowers it. One left press reaches the 6.5 lane, a right swipe
        // 3.7 and RightBtn 0.7, each given 0.3 s to slide over.
        Run("press leftBtn", "wait 0.3");
        Assert.InRange(Rider.position.x, 6.5f, 6.7f);
        Run("swipe right", "wait 0.3");
        Assert.InRange(Rider.position.x, 3.6f, 3.8f);
        Run("press RightBtn", "wait 0.3");
        Assert.InRange(Rider.position.x, 0.7f, 0.8f);

        Run("swipe up", "press Jump");
        // The stub's Rigidbody only sums AddForce calls, so Force is the total of every jump so
        // far: 250 here, then 500 after the second.
        Assert.Equal(250, Force);
        Assert.False(Shown("LeftMark"));
        Run("hit Snow");
        Assert.True(Shown("LeftMark") && Shown("RightMark"));
        // The arrow is put in Input.keys by hand so it stays held for all 6 frames, whereas the
        // key command would clear it after one.
        Input.keys.Add(KeyCode.UpArrow);
        Run("wait 0.1");
        Input.keys.Clear();
        Assert.Equal(500, Force);
        Run("hit Slider");
        Assert.False(Shown("LeftMark") || Shown("RightMark"));

        Run("press downBtn", "wait 0.5");
        // Ducking lowers the collider from 1.89 to 1, and it is back to 1.89 by 0.8 s.
        Assert.Equal(1, GameObject.Find("Player1").GetComponent<CapsuleCollider>().height);
        Run("wait 0.3");
        Assert.Equal(1.89f, GameObject.Find("Player1").GetComponent<CapsuleCollider>().height);
        Run("press Jump");
        // The rider is lifted by hand, since the stub has no gravity. The down swipe then brings y
        // to about -0.015 within half a second.
        Rider.position = new Vector3(Rider.position.x, 2, Rider.position.z);
        Run("swipe down", "wait 0.5");
        Assert.InRange(Rider.position.y, -0.02f, -0.01f);
    }

    [Fact]
    public void JumpForceGrowsWithTheSpeedBand()
    {
        Fresh("SnowBoard");
        Run("wait 8", "press Jump");
        // After 8 s a jump gives 300. After 12 s more the total is 610, so the faster jump gave
        // 310.
        Assert.Equal(300, Force);
        Run("hit Snow", "wait 12", "press Jump");
        Assert.Equal(610, Force);
    }

    [Fact]
    public void NoLaneChangeBeyondAnEdge()
    {
        Fresh("SnowBoard");
        // One press reaches the edge lane, and a further press and a swipe the same way leave x
        // unchanged.
        Run("press leftBtn", "wait 0.3");
        float x = Rider.position.x;
        Run("press leftBtn", "swipe left", "wait 0.3");
        Assert.Equal(x, Rider.position.x);
    }

    [Fact]
    public void PassingAPatchMovesTheOldestToTheFarEnd()
    {
        Fresh("SnowBoard");
        Run("wait 1");
        // With 2 patches laid the course reaches 2 × -124 = -248, so coins go as far as -243 and
        // hurdles -240. Hit reaches patch 0 both times, yet ChangePattern moves its oldest each
        // time: patch 0 to -248, then patch 1 to 3 × -124 = -372.
        Assert.Equal(-243, Live("Coin(Clone)").Min(c => c.transform.position.z));
        Assert.Equal(-240, Live("Hurdle(Clone)").Min(c => c.transform.position.z));
        Run("hit Patch", "wait 1");
        Assert.Equal(new[] { -248f, -124f }, Live("Patch").Select(p => p.transform.position.z));
        Assert.Equal(-363, Live("Coin(Clone)").Min(c => c.transform.position.z));
        Assert.Equal(-370, Live("Hurdle(Clone)").Min(c => c.transform.position.z));
        Run("hit Patch", "wait 1");
        Assert.Equal(new[] { -248f, -372f }, Live("Patch").Select(p => p.transform.position.z));
        Assert.Equal(-493, Live("Coin(Clone)").Min(c => c.transform.position.z));
    }

    [Fact]
    public void CoinsLieInRowsAndCountWhenCollected()
    {
        Fresh("SnowBoard");
        Run("wait 1");
        // Live keeps creation order, so coins[0] is the copy the hit command reaches, and it is
        // inactive once collected.
        var coins = Live("Coin(Clone)");
        AssertLanes(coins, -33);
        Assert.Contains("sound coin", Printed("hit Coin(Clone)"));
        Assert.Equal("1", TextOf("Score_img"));
        Assert.True(Shown("Flare"));
        Assert.False(coins[0].activeSelf);
    }

    [Fact]
    public void HurdlesLieInRowsWithTheLastEntryAfterFifteenPicks()
    {
        Fresh("SnowBoard");
        Run("wait 1");
        var hurdles = Live("Hurdle(Clone)");
        AssertLanes(hurdles, -20);
        // Each copy keeps its template's clip name, so the names show which of the seven templates
        // were picked: the first 15 never use crash 6, and the 16th does.
        var sounds = hurdles.Select(h => h.GetComponent<GameOver>().collision_sound.name).ToArray();
        Assert.DoesNotContain("crash 6", sounds.Take(15));
        Assert.Equal("crash 6", sounds[15]);
    }

    [Fact]
    public void CrashEndsTheRunAndKeepsTheBestScore()
    {
        Fresh("SnowBoard");
        // Fresh cleared the saved values, so one coin then a crash makes 1 the best score and
        // raises the Rate_Us count from 0 to 1.
        Run("wait 1", "hit Coin(Clone)");
        string printed = Printed("hit Hurdle(Clone)");
        Assert.Contains("sound crash", printed);
        Assert.Contains("sound game over", printed);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("1", TextOf("GameOver"));
        Assert.False(Shown("Score_img"));
        Assert.False(GameObject.Find("Player1").GetComponent<PlayerMove>().enabled);
        Assert.Equal(1, PlayerPrefs.GetInt("HighScore"));
        Assert.Equal(1, PlayerPrefs.GetInt("Rate_Us"));
    }

    [Fact]
    public void TriggerHurdleEndsTheRunAndALowerScoreKeepsTheBest()
    {
        Fresh("SnowBoard");
        PlayerPrefs.SetInt("HighScore", 5);
        Run("wait 0.1");
        // Making the copy a trigger sends the hit down the OnTriggerEnter path instead; its score
        // of 0 leaves the stored 5 in place.
        Live("Hurdle(Clone)")[0].GetComponent<Collider>().isTrigger = true;
        Run("hit Hurdle(Clone)");
        Assert.True(Shown("GameOver"));
        Assert.Equal(5, PlayerPrefs.GetInt("HighScore"));
    }

    [Fact]
    public void GameOverPanelRestartsOrGoesToTheMenu()
    {
        Fresh("SnowBoard");
        Run("wait 1", "hit Coin(Clone)");
        Crash();
        Run("press Restart", "wait 0.1");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("GameOver"));
        Assert.Equal("0", TextOf("Score_img"));
        Crash();
        Run("press Menu", "wait 0.2");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal(1, Time.timeScale);
        AssertBlinks();
    }

    [Fact]
    public void FlareShowsForOneSecond()
    {
        Fresh("SnowBoard");
        // The flare is still showing 0.8 s after FlareOn and gone by 1.1 s.
        Run("wait 1", "press FlareOn", "wait 0.8");
        Assert.True(Shown("Flare"));
        Run("wait 0.3");
        Assert.False(Shown("Flare"));
    }

    [Fact]
    public void SnowballRollsAndSpins()
    {
        Fresh("SnowBoard");
        Run("wait 1");
        // After 60 frames the snowball is at z 5 to one decimal, and the sphere has turned 90
        // degrees through the stub's unwrapped Rotate.
        Assert.Equal(5, GameObject.Find("Snowball").transform.position.z, 1);
        Assert.Equal(90, GameObject.Find("Sphere").transform.eulerAngles.z, 0);
    }

    [Fact]
    public void SwipeTestNamesTheDirection()
    {
        Fresh("SnowBoard");
        foreach (var direction in new[] { "up", "down", "left", "right" })
        {
            Run("swipe " + direction);
            Assert.Equal(char.ToUpper(direction[0]) + direction.Substring(1) + " Swipe", TextOf("SwipeText"));
        }
    }

    [Fact]
    public void DragsTooShortDoNotCount()
    {
        Fresh("SnowBoard");
        // A 40-pixel drag gives no jump and 150 does. Yet 150 leaves the swipe text empty, while
        // the default 300 in the previous test names the direction, so the text needs a longer
        // drag.
        Run("swipe up 40");
        Assert.Equal(0, Force);
        Run("swipe up 150");
        Assert.Equal(250, Force);
        Assert.Equal("", TextOf("SwipeText"));
    }

    [Fact]
    public void DeflatePrintsAStoredBlockThatInflates()
    {
        Fresh("MainMenu");
        // Only the first printed line is the hex, and the status line follows it. 01 marks a final
        // stored block, 05 00 is the length 5 low byte first, fa ff is its ones' complement, and
        // the five data bytes follow.
        string hex = Printed("deflate hello").Split('\n')[0];
        Assert.Equal("01 05 00 fa ff 68 65 6c 6c 6f", hex);
        // DeflateStream reads raw deflate with no header, so the output must be a complete final
        // block for the text to come back.
        var inflater = new DeflateStream(new MemoryStream(Convert.FromHexString(hex.Replace(" ", ""))), CompressionMode.Decompress);
        Assert.Equal("hello", new StreamReader(inflater).ReadToEnd());
    }

    [Fact]
    public void StoredBlockIsMarkedFinalOnlyWhenAskedAndCappedByTheRoom()
    {
        // 40 bytes go into 20 bytes of room: 5 go to the header, leaving 15 for data. The block is
        // not final, so the first byte is 0, followed by LEN 15 and NLEN 0xfff0, and the input
        // advances by 15, leaving 25.
        var input = new DeflateInput { Buffer = new byte[40], Count = 40 };
        var block = new byte[20];
        var output = new OutputBuffer(block);
        new CopyEncoder().GetBlock(input, output, false);
        Assert.Equal(new byte[] { 0, 15, 0, 0xf0, 0xff }, block.Take(5));
        Assert.Equal(20, output.BytesWritten);
        Assert.Equal(15, input.StartIndex);
        Assert.Equal(25, input.Count);
    }
}
