using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time, each on a fresh scene built by the player.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Holds all output since the test began, so checks with Contains see every earlier line too.
    /// </summary>
    readonly StringWriter _output = new StringWriter();
    Scene _scene;

    public GameTests()
    {
        // Redirected before the scene is built, so lines printed in the first Awake and Start are
        // captured.
        Console.SetOut(_output);
        NewScene();
    }

    void NewScene()
    {
        _scene = Scene.Build();
        _scene.Frames(1);
    }

    static EGameState State => SingletonBehaviour<GameStateManager>.Instance.GameState;

    // The quote lines of a file, as the GUI shows them.
    static string[] Quotes(string topic) => File.ReadAllLines(Path.Combine(Application.dataPath, "quotes", topic + ".csv"))
        .Where(line => line.Contains(';')).Select(line => line.Trim().Replace(";", ", ")).ToArray();

    void Click(InteractionBehaviour item)
    {
        // Goes through the same camera as the player, so the click lands on the centre of the
        // object's collider.
        var point = Camera.main.WorldToScreenPoint(item.transform.position);
        _scene.Click(point.x, point.y);
    }

    /// <summary>
    /// Written with invariant culture, so 1.1 reaches Command as "1.1" and becomes 66 frames.
    /// </summary>
    void Wait(float seconds) => _scene.Command(FormattableString.Invariant($"wait {seconds}"));

    static bool Lit(InteractionBehaviour candle) => candle.GetComponent<Animator>().GetBool("Light");

    void SolveCandles()
    {
        // The key press leaves the splash screen first.
        _scene.Command("key");
        // With one action allowed, the first click solves the puzzle. The wait of 1.1 seconds
        // outlasts the one-second fade, so the bell puzzle is active afterwards.
        _scene.Candles.MaxActionsToSolve = 1;
        Click(_scene.Candles.Objectives[0]);
        Wait(1.1f);
    }

    void SolveBells()
    {
        SolveCandles();
        _scene.Bells.MaxActionsToSolve = 1;
        Click(_scene.Bells.Objectives[0]);
        Wait(1.1f);
    }

    [Fact]
    public void EachTopicGivesAQuoteFromOneLineOfItsFile()
    {
        foreach (var (topic, file) in new[] { (RandomQuotes.ETopics.Candle, "candle"),
            (RandomQuotes.ETopics.Bell, "bell"), (RandomQuotes.ETopics.Stone, "stone") })
        {
            // Twenty draws per topic, so that several quotes are checked, not just one.
            for (int i = 0; i < 20; i++)
            {
                Quote quote = new RandomQuotes().getQuote(topic);
                // A file line matches once its semicolons become ", ", the same join that this
                // line builds from the quote.
                Assert.Contains(quote.Quotation + ", " + quote.Author, Quotes(file));
            }
        }
    }

    [Fact]
    public void AKeyOrAClickLeavesTheSplashScreen()
    {
        Assert.Equal(EGameState.SplashScreen, State);
        Assert.False(_scene.Command("jump"));
        Assert.Equal(EGameState.SplashScreen, State);
        Assert.True(_scene.Command("key"));
        Assert.False(_scene.Gui.SplashscreenPanel.activeSelf);
        Assert.Equal(EGameState.CandlePuzzle, State);

        NewScene();
        Assert.Equal(EGameState.SplashScreen, State);
        // Pixel 5 5 is world x -6.58, y -4.92, far from every collider, yet any click still leaves
        // the splash screen.
        Assert.True(_scene.Command("click 5 5"));
        Assert.False(_scene.Gui.SplashscreenPanel.activeSelf);
        Assert.Equal(EGameState.CandlePuzzle, State);
    }

    [Fact]
    public void CandlesToggleAndAFailurePutsThemOut()
    {
        _scene.Command("key");
        _scene.Candles.FailPercentage = 100;
        var candles = _scene.Candles.Objectives;
        Click(candles[0]);
        Assert.Contains("sound: event:/Candle/On", _output.ToString());
        Assert.True(Lit(candles[0]));
        Assert.True(candles[0].GetComponentInChildren<ParticleSystem>().isPlaying);
        Click(candles[0]);
        Assert.Contains("sound: event:/Candle/Off", _output.ToString());
        Assert.False(Lit(candles[0]));

        // Another click on no candle. With failure set to certain, the state stays CandlePuzzle
        // through candles 1 and 2, and the next candle click fails the puzzle.
        _scene.Command("click 5 5");
        Click(candles[1]);
        Click(candles[2]);
        Assert.Equal(EGameState.CandlePuzzle, State);
        Click(candles[0]);
        Assert.Equal(EGameState.InTransition, State);
        Assert.Contains("sound: event:/Candle/Failure", _output.ToString());
        // Clicks still light a candle during the transition; the wait that follows puts every
        // candle out.
        Click(candles[0]);
        Assert.True(Lit(candles[0]));

        Wait(1);
        Assert.All(candles, candle => Assert.False(Lit(candle)));
        Assert.Equal(EGameState.CandlePuzzle, State);
        Assert.Contains(_scene.Quote.text, Quotes("candle"));
    }

    [Fact]
    public void ACandlePuzzleIsSolvedByTimeOrByTheRoll()
    {
        // One click, a second of waiting, then the click that solves it.
        void SolvedBySecondClick()
        {
            Click(_scene.Candles.Objectives[0]);
            Wait(1);
            Assert.Equal(EPuzzleState.Ongoing, _scene.Candles.PuzzleState);
            Click(_scene.Candles.Objectives[0]);
            Assert.Equal(EPuzzleState.Success, _scene.Candles.PuzzleState);
        }

        _scene.Command("key");
        _scene.Candles.MaxSecondsToSolve = 1;
        SolvedBySecondClick();

        NewScene();
        _scene.Command("key");
        _scene.Candles.SuccessPercentage = 100;
        _scene.Candles.MinSecondsToSolve = 0.5f;
        _scene.Candles.MinActionsToSolve = 2;
        SolvedBySecondClick();
    }

    [Fact]
    public void BellsSwingAndAFailureShowsAQuote()
    {
        SolveCandles();
        Assert.Equal(EGameState.BellPuzzle, State);
        _scene.Bells.FailPercentage = 100;
        var bells = _scene.Bells.Objectives;
        Click(bells[1]);
        // The push sends the bell to the left.
        Assert.True(bells[1].GetComponent<Rigidbody>().velocity.x < 0);
        Assert.Contains("sound: event:/Bells/2", _output.ToString());
        Click(bells[0]);
        Click(bells[0]);
        Click(bells[0]);
        Assert.DoesNotContain("Bells/Failure", _output.ToString());
        Click(bells[2]);
        Assert.Contains("sound: event:/Bells/Failure", _output.ToString());
        Assert.Contains(_scene.Quote.text, Quotes("bell"));
        Assert.Equal(EGameState.BellPuzzle, State);
        Click(bells[2]);
        Assert.Contains("sound: event:/Bells/3", _output.ToString());
    }

    [Fact]
    public void StonesSlideDownAndRiseAgainAfterAFailure()
    {
        SolveBells();
        Assert.Equal(EGameState.StonePuzzle, State);
        _scene.Stones.FailPercentage = 100;
        // Failure may come from the first try on.
        _scene.Stones.MinTriesBeforeFailure = 1;
        var stones = _scene.Stones.Objectives;
        Click(stones[0]);
        Assert.Equal(EGameState.InTransition, State);
        Assert.Contains("sound started: event:/Stones/Move", _output.ToString());
        Click(stones[1]);
        Wait(1.1f);
        // Stone 0 has slid about one unit down; the range leaves a little room for the last
        // frame's step.
        Assert.InRange(stones[0].transform.position.y, -1.02f, -1f);
        Assert.Equal(0, stones[1].transform.position.y);
        Assert.Contains("sound: event:/Stones/Mechanism", _output.ToString());
        Assert.Equal(EGameState.StonePuzzle, State);

        Click(stones[1]);
        Wait(1.1f);
        Assert.True(stones[1].transform.position.y < -1);
        Click(stones[0]);
        Wait(1.1f);
        Assert.InRange(stones[0].transform.position.y, 0, 0.02f);
        Wait(1.1f);
        Assert.InRange(stones[1].transform.position.y, 0, 0.02f);
        Assert.True(string.IsNullOrEmpty(_scene.Quote.text) || Quotes("stone").Contains(_scene.Quote.text));

        // A stone unloaded while it moves stops and releases its move sound.
        Click(stones[2]);
        // Only the output written from here on, during the unload, is checked.
        int unloadedAt = _output.ToString().Length;
        NewScene();
        // Carriage returns are removed, so the two lines match on Windows too, where WriteLine
        // ends lines with \r\n.
        Assert.Contains("sound stopped: event:/Stones/Move\nsound released: event:/Stones/Move",
            _output.ToString().Substring(unloadedAt).Replace("\r", ""));
    }

    [Fact]
    public void SolvedPuzzlesFadeIntoTheNextUntilGameOver()
    {
        string Fade() => _scene.Gui.FadePanel.GetComponent<Animator>().lastTrigger;
        _scene.Command("key");
        _scene.Candles.MaxActionsToSolve = 1;
        Click(_scene.Candles.Objectives[0]);
        Assert.Contains("sound: event:/General/Success", _output.ToString());
        Assert.Equal("FadeToBlack", Fade());
        // The solved puzzle stays active until the one-second fade has run.
        Assert.True(_scene.Candles.gameObject.activeSelf);
        Wait(1.1f);
        Assert.False(_scene.Candles.gameObject.activeSelf);
        Assert.True(_scene.Bells.gameObject.activeSelf);
        Assert.Equal("FadeFromBlack", Fade());

        _scene.Bells.MaxActionsToSolve = 1;
        Click(_scene.Bells.Objectives[0]);
        Assert.Contains("sound: event:/Bells/Success", _output.ToString());
        Assert.Equal("FadeToBlack", Fade());
        Wait(1.1f);
        Assert.False(_scene.Bells.gameObject.activeSelf);
        Assert.True(_scene.Stones.gameObject.activeSelf);

        _scene.Stones.MaxActionsToSolve = 1;
        Click(_scene.Stones.Objectives[0]);
        Wait(1.1f);
        Assert.True(_scene.Gui.GameOverPanel.activeSelf);
        Assert.Equal(EGameState.GameOver, State);
    }
}
