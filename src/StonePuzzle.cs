/*
 * Runs the stone puzzle with the same click counting and success rules as the other puzzles. A
 * failure is not reset at once: it sets InTransition and raises _isFail. The reset waits until a
 * rod finishes moving up and calls checkFailure. The reset may show a stone quote, sends every
 * lowered rod back up and returns the game state to StonePuzzle. The timer and action count are
 * kept across failures.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StonePuzzle : MonoBehaviour
{
    bool _isFail = false;
    int _actionsSinceLastFailure = 0;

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
                        _isFail = true;
                        
                    }
                }
            }
        }
    }

    void DisplayQuoteRandom()
    {
        // Random.Range(1, 3) returns 1 or 2, so a quote appears on about half of the resets.
        if (Random.Range(1, 3) == 2)
        {
            var randomQuotes = new RandomQuotes();
            Quote quote = randomQuotes.getQuote(RandomQuotes.ETopics.Stone);
            SingletonBehaviour<GameManager>.Instance.GuiManager.ShowInspiration(quote.Quotation + ", " + quote.Author);
        }
    }

    public float MinSecondsToSolve = 45f;
    public float MaxSecondsToSolve = 120f;
    public int MinActionsToSolve = 10;
    public int MaxActionsToSolve = 60;
    public int MinTriesBeforeFailure = 4;
    public int FailPercentage = 33;
    public int SuccessPercentage = 5;
    int _actionsTaken = 0;
    float _startTime = 0;

    IList<string> ActionsPerformed = new List<string>();

    EPuzzleState CheckSolution()
    {
        // With the defaults, a click 120 seconds after the first one, or the 60th action, always
        // succeeds.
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

        // Rolls run from 1 to 99. A FailPercentage of 33 fails on 32 of them, once more than
        // MinTriesBeforeFailure actions have passed since the last failure.
        if (_actionsSinceLastFailure > MinTriesBeforeFailure && FailPercentage > Random.Range(1, 100))
        {
            _actionsSinceLastFailure = 0;
            return EPuzzleState.Fail;
        }
        return EPuzzleState.Ongoing;
    }

    void ResetPuzzle()
    {
        DisplayQuoteRandom();
        Debug.Log("StonePuzzle failure.");

        // Reset only sends up rods that are resting at the bottom, and each rising rod holds
        // InTransition while it moves.
        foreach (var objective in Objectives)
        {
            objective.Reset();
        }
        PuzzleState = EPuzzleState.Ongoing;
        SingletonBehaviour<GameStateManager>.Instance.GameState = EGameState.StonePuzzle;
    }

    public void checkFailure()
    {
        if (_isFail)
        {
            // Clearing the flag means the rods raised by this reset, which call back here when
            // they arrive, do not reset the puzzle again.
            _isFail = false;
            ResetPuzzle();
        }
    }
}
