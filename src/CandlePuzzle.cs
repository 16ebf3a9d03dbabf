/*
 * Runs the candle puzzle with the same click counting and success rules as the bell puzzle. A
 * failure puts the game into InTransition, which blocks clicks in every puzzle. One second later,
 * ResetPuzzle puts out every candle, returns the game state to CandlePuzzle and shows a candle
 * quote. The timer and action count survive the reset, so the limits that force success keep
 * counting across failures.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CandlePuzzle : MonoBehaviour
{
    public EPuzzleState PuzzleState { get; private set; }
    public InteractionBehaviour[] Objectives;

    void Start()
    {
        PuzzleState = EPuzzleState.Ongoing;
        _startTime = float.NaN;
        _actionsTaken = 0;
        ActionsPerformed.Clear();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Mouse0) && SingletonBehaviour<GameStateManager>.Instance.GameState != EGameState.InTransition)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hitInfo = new RaycastHit();
            if (Physics.Raycast(ray, out hitInfo, 100))
            {
                InteractionBehaviour objective =
                    hitInfo.collider.gameObject.GetComponent<InteractionBehaviour>();
                if (objective != null)
                {
                    if (float.IsNaN(_startTime))
                    {
                        _startTime = Time.time;
                    }
                    objective.Interact();
                    _actionsTaken++;
                    _actionsSinceLastFailure++;
                    PuzzleState = CheckSolution();

                    if (PuzzleState == EPuzzleState.Fail)
                    {
                        SingletonBehaviour<GameStateManager>.Instance.GameState = EGameState.InTransition;
                        FMODUnity.RuntimeManager.PlayOneShot("event:/Candle/Failure", Vector3.zero);
                        // Invoke finds the method by its name, so renaming ResetPuzzle stops the
                        // reset without a compile error.
                        Invoke("ResetPuzzle", 1.0f);
                    }
                }
            }
        }
    }

    public float MinSecondsToSolve = 45f;
    public float MaxSecondsToSolve = 120f;
    public int MinActionsToSolve = 10;
    public int MaxActionsToSolve = 60;
    public int FailPercentage = 33;
    public int SuccessPercentage = 5;
    public int MinTriesBeforeFailure = 4; 
    int _actionsTaken = 0;
    int _actionsSinceLastFailure = 0;
    float _startTime = 0;

    IList<string> ActionsPerformed = new List<string>();

    EPuzzleState CheckSolution()
    {
        // With the defaults, any click 120 seconds after the first one, or the 60th action,
        // succeeds. Only the general success sound plays here.
        if (Time.time - _startTime > MaxSecondsToSolve || _actionsTaken >= MaxActionsToSolve)
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/General/Success", Vector3.zero);
            return EPuzzleState.Success;
        }

        if (Time.time - _startTime > MinSecondsToSolve && _actionsTaken >= MinActionsToSolve &&
            SuccessPercentage > Random.Range(1, 100))
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/General/Success", Vector3.zero);
            return EPuzzleState.Success;
        }

        // The counter is cleared on failure, so at least MinTriesBeforeFailure plus one actions
        // pass between two failures.
        if (_actionsSinceLastFailure > MinTriesBeforeFailure && FailPercentage > Random.Range(1, 100))
        {
            _actionsSinceLastFailure = 0;
            return EPuzzleState.Fail;
        }
        return EPuzzleState.Ongoing;
    }

    void ResetPuzzle()
    {
        Debug.Log("Failure.");
        foreach (var objective in Objectives)
        {
            // Candles are put out silently, without their off sound.
            objective.Reset();
        }
        PuzzleState = EPuzzleState.Ongoing;
        // Restoring CandlePuzzle lifts the InTransition block set when the failure happened.
        SingletonBehaviour<GameStateManager>.Instance.GameState = EGameState.CandlePuzzle;
        var randomQuotes = new RandomQuotes();
        Quote quote = randomQuotes.getQuote(RandomQuotes.ETopics.Candle);
        SingletonBehaviour<GameManager>.Instance.GuiManager.ShowInspiration(quote.Quotation + ", " + quote.Author);

    }
}
