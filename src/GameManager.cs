/*
 * Drives the game through its phases by polling the shared game state every frame. Any key leaves
 * the splash screen, and each puzzle's Success moves the game on. Leaving the candle or bell
 * puzzle fades to black. After the fade clip's length, it deactivates the finished puzzle,
 * activates the next one and fades back in. Success in the stone puzzle shows the game over panel.
 * The GuiManager found in Start is exposed to the puzzles.
 */
using UnityEngine;

public class GameManager : SingletonBehaviour<GameManager>
{
    public CandlePuzzle candlePuzzle;
    public BellPuzzle bellPuzzle;
    public StonePuzzle stonePuzzle;
    public AnimationClip fadeToBlackAnimation;

    private GuiManager _guiManager;

    // Use this for initialization
    void Awake()
    {

    }

    void Start()
    {
        _guiManager = FindObjectOfType<GuiManager>();
        if (_guiManager == null)
        {
            Debug.LogError("No GuiManager found!");
        }
        SingletonBehaviour<GameStateManager>.Instance.GameState = EGameState.SplashScreen;
    }
	
    // Update is called once per frame
	void Update ()
    {
        switch (SingletonBehaviour<GameStateManager>.Instance.GameState)
        {
            case EGameState.SplashScreen:
                CheckSplashScreen();
                break;
            case EGameState.CandlePuzzle:
                CheckCandlePuzzle();
                break;
            case EGameState.BellPuzzle:
                CheckBellPuzzle();
                break;
            case EGameState.StonePuzzle:
                CheckStonePuzzle();
                break;
        }
    }

    void CheckSplashScreen()
    {
        if (Input.anyKey)
        {
            _guiManager.StartGame();
            SingletonBehaviour<GameStateManager>.Instance.GameState = EGameState.CandlePuzzle;
        }
    }

    void CheckCandlePuzzle()
    {
        if (candlePuzzle.PuzzleState == EPuzzleState.Success)
        {
            _guiManager.FadeToBlack(true);
            // Invoke looks the method up by name, and the swap waits for the length of the fade
            // clip.
            Invoke("DisableCandlePuzzle",fadeToBlackAnimation.length);
            // The state changes at once, so this check does not repeat the fade and Invoke on
            // later frames while the fade runs.
            SingletonBehaviour<GameStateManager>.Instance.GameState = EGameState.BellPuzzle;
        }
    }

    void CheckBellPuzzle()
    {
        if (bellPuzzle.PuzzleState == EPuzzleState.Success)
        {
            _guiManager.FadeToBlack(true);
            Invoke("DisableBellPuzzle", fadeToBlackAnimation.length);
            SingletonBehaviour<GameStateManager>.Instance.GameState = EGameState.StonePuzzle;
        }
    }

    void CheckStonePuzzle()
    {
        if (stonePuzzle.PuzzleState == EPuzzleState.Success)
        {
            _guiManager.ShowGameOver();
            // GameOver has no case in Update, so polling stops here.
            SingletonBehaviour<GameStateManager>.Instance.GameState = EGameState.GameOver;
        }
    }

    void DisableCandlePuzzle()
    {
        DisableGameObject(candlePuzzle.gameObject);
        EnableGameObject(bellPuzzle.gameObject);
        _guiManager.FadeToBlack(false);
    }

    void DisableBellPuzzle()
    {
        DisableGameObject(bellPuzzle.gameObject);
        EnableGameObject(stonePuzzle.gameObject);
        _guiManager.FadeToBlack(false);
    }

    void EnableGameObject(GameObject gameObject)
    {
        gameObject.SetActive(true);
    }

    void DisableGameObject(GameObject gameObject)
    {
        gameObject.SetActive(false);
    }

    public GuiManager GuiManager
    {
        get { return _guiManager; }
    }
}
