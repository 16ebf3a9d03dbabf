// The player does the engine's part for the game's scripts, on the stand-ins in stubs/: it builds the objects
// a scene would hold, runs 60 frames a second, takes typed key presses and clicks, and prints what the screen
// shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
    /// <summary>
    /// Seconds per frame; the wait command divides its seconds by this to get a frame count.
    /// </summary>
    public const float FrameTime = 1f / 60;

    public GameManager Game;
    public GuiManager Gui;
    public Text Quote;
    public CandlePuzzle Candles;
    public BellPuzzle Bells;
    public StonePuzzle Stones;

    /// <summary>
    /// Unloads the scene before, then builds the objects and inspector values that the scripts need; their
    /// Awake and Start run at the first frame.
    /// </summary>
    public static Scene Build()
    {
        // Destroys everything a previous Build made, except objects kept with DontDestroyOnLoad,
        // so that each Build starts from an empty scene.
        Host.UnloadScene();
        var scene = new Scene();
        // At x 0 and y 0 the world origin falls on the screen centre, pixel 400 300; z -10 puts
        // the camera in front of the objects, which sit at z 0.
        new GameObject("Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);

        var gui = new GameObject("GuiManager");
        scene.Gui = gui.AddComponent<GuiManager>();
        scene.Gui.FadePanel = Child(gui, "FadePanel");
        scene.Gui.FadePanel.AddComponent<Animator>();
        scene.Gui.SplashscreenPanel = Child(gui, "SplashscreenPanel");
        scene.Gui.GameOverPanel = Child(gui, "GameOverPanel");
        scene.Gui.GameOverPanel.AddComponent<Animator>();
        // Screen reports the game over panel as hidden until something activates it.
        scene.Gui.GameOverPanel.SetActive(false);
        var quote = Child(gui, "QuoteText");
        scene.Quote = quote.AddComponent<Text>();
        quote.AddComponent<Animator>();

        var candles = new GameObject("CandlePuzzle");
        scene.Candles = candles.AddComponent<CandlePuzzle>();
        scene.Candles.Objectives = Objects<CandleScript>(candles, "Candle", candle =>
        {
            candle.AddComponent<Animator>();
            Child(candle, "Flame").AddComponent<ParticleSystem>();
        });
        var bells = new GameObject("BellPuzzle");
        // Host.Active skips inactive objects, so the bell and stone behaviours get no Awake, Start
        // or Update, and Screen lists none of their objects, until their puzzle is activated.
        bells.SetActive(false);
        scene.Bells = bells.AddComponent<BellPuzzle>();
        scene.Bells.Objectives = Objects<BellScript>(bells, "Bell", bell => bell.AddComponent<Rigidbody>());
        var stones = new GameObject("StonePuzzle");
        stones.SetActive(false);
        scene.Stones = stones.AddComponent<StonePuzzle>();
        scene.Stones.Objectives = Objects<StoneScript>(stones, "Stone", stone => { });

        scene.Game = new GameObject("GameManager").AddComponent<GameManager>();
        scene.Game.candlePuzzle = scene.Candles;
        scene.Game.bellPuzzle = scene.Bells;
        scene.Game.stonePuzzle = scene.Stones;
        // A one-second fade; the tests wait 1.1 seconds after a solve before they expect the next
        // puzzle.
        scene.Game.fadeToBlackAnimation = new AnimationClip { length = 1 };
        return scene;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    // Three clickable objects in a row, children of their puzzle.
    static InteractionBehaviour[] Objects<T>(GameObject puzzle, string name, Action<GameObject> addParts)
        where T : InteractionBehaviour
    {
        // With the camera at the origin, 60 pixels per unit puts the three objects at screen x
        // 220, 400 and 580, all at y 300: for x -3, (-3 - 0) * 60 + 400 = 220.
        return new[] { -3f, 0f, 3f }.Select((x, i) =>
        {
            // Names run from 1, as Candle1 to Candle3.
            var child = Child(puzzle, name + (i + 1));
            child.transform.position = new Vector3(x, 0, 0);
            // The 1 by 2 box takes clicks up to 30 pixels left or right of the centre and 60
            // pixels above or below it.
            child.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
            addParts(child);
            // Cast to the base type so that the array fits each puzzle's Objectives field.
            return (InteractionBehaviour)child.AddComponent<T>();
        }).ToArray();
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++) Host.Frame(FrameTime);
    }

    // Held for one frame, released in the next.
    public void Press(KeyCode key)
    {
        // Input.GetKeyDown is true only in the frame where the key is held and was not held
        // before. The release frame clears that state, so the next Press counts as a new press.
        // Each press takes two frames.
        Input.SetKey(key, true);
        Frames(1);
        Input.SetKey(key, false);
        Frames(1);
    }

    public void Click(float x, float y)
    {
        // Screen pixels counted from the bottom left, as WorldToScreenPoint gives them.
        Input.mousePosition = new Vector3(x, y, 0);
        Press(KeyCode.Mouse0);
    }

    /// <summary>
    /// Runs one command: key, click X Y, or wait S. False for a command it doesn't know.
    /// </summary>
    public bool Command(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Any argument that does not parse as a number becomes NaN, and so does the word NaN. Both
        // are then rejected below, as is an empty line.
        var numbers = words.Skip(1).Select(w =>
            float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
        if (words.Length == 0 || numbers.Any(float.IsNaN)) return false;
        // The command name and its argument count are matched together, so "key 1" or "click 5"
        // falls through to false.
        switch ((words[0], numbers.Length))
        {
            case ("key", 0):
                Press(KeyCode.Space);
                return true;
            case ("click", 2):
                Click(numbers[0], numbers[1]);
                return true;
            case ("wait", 1):
                // For example, wait 1.1 gives 1.1 * 60 = 66 frames. A negative wait gives a
                // negative count, and no frame runs.
                Frames((int)Math.Round(numbers[0] / FrameTime));
                return true;
        }
        return false;
    }

    public string Screen()
    {
        var screen = new StringBuilder();
        screen.AppendLine(FormattableString.Invariant(
            $"state: {SingletonBehaviour<GameStateManager>.Instance.GameState}, splash screen: {Shows(Gui.SplashscreenPanel)}, game over: {Shows(Gui.GameOverPanel)}, fade: {Gui.FadePanel.GetComponent<Animator>().lastTrigger ?? "none"}"));
        if (!string.IsNullOrEmpty(Quote.text)) screen.AppendLine("quote: " + Quote.text);
        // Lists only the objects of active puzzles, in the order candles, bells, stones.
        foreach (var item in Objectives(Candles, Candles.Objectives).Concat(Objectives(Bells, Bells.Objectives))
            .Concat(Objectives(Stones, Stones.Objectives)))
        {
            var point = Camera.main.WorldToScreenPoint(item.transform.position);
            // Positions are rounded to whole pixels, so they can be typed back as click
            // coordinates.
            screen.AppendLine(FormattableString.Invariant($"  {item.gameObject.name} at {point.x:0} {point.y:0}: {Look(item)}"));
        }
        return screen.ToString();
    }

    /// <summary>
    /// Reads the panel's own flag, not whether its parents are active.
    /// </summary>
    static string Shows(GameObject panel) => panel.activeSelf ? "shown" : "hidden";

    static IEnumerable<InteractionBehaviour> Objectives(MonoBehaviour puzzle, InteractionBehaviour[] objectives) =>
        puzzle.gameObject.activeSelf ? objectives : Enumerable.Empty<InteractionBehaviour>();

    /// <summary>
    /// Objects that are neither candles nor bells, which here means the stones, show their height.
    /// </summary>
    static string Look(InteractionBehaviour item) => item switch
    {
        CandleScript candle => (candle.GetComponent<Animator>().GetBool("Light") ? "lit" : "unlit") + ", flame " +
            (candle.GetComponentInChildren<ParticleSystem>().isPlaying ? "burning" : "out"),
        BellScript bell => "velocity " + bell.GetComponent<Rigidbody>().velocity,
        _ => FormattableString.Invariant($"height {item.transform.position.y:0.00}")
    };
}

public static class Program
{
    public static void Main()
    {
        var scene = Scene.Build();
        // This first frame runs every Awake and Start, so the first screen shows the game's
        // starting state.
        scene.Frames(1);
        Console.Write(scene.Screen());
        // Runs until the input ends. The screen is printed after every line, even after an unknown
        // command.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            if (!scene.Command(line)) Console.WriteLine("unknown command: " + line);
            Console.Write(scene.Screen());
        }
    }
}
