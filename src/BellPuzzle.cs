/*
 * Runs the bell puzzle. Each click that hits an InteractionBehaviour rings it and counts as an
 * action. A mix of elapsed time, action count and dice rolls then decides whether the puzzle goes
 * on, fails or succeeds. A bell reports its own index through setBellIndex during Interact, so
 * playSound plays the note of the bell just clicked. A failure only plays a sound and shows a bell
 * quote. The timer and action count are kept, so the limits that force success keep counting.
 * GameManager polls PuzzleState to move on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BellPuzzle : MonoBehaviour
{
    public EPuzzleState PuzzleState { get; private set; }
    public InteractionBehaviour[] Objectives;

    void Start()
    {
        PuzzleState = EPuzzleState.Ongoing;
        // NaN marks "not started", so the timer begins at the first hit rather than when the
        // component starts.
        _startTime = float.NaN;
        _actionsTaken = 0;
        ActionsPerformed.Clear();
        SingletonBehaviour<GameStateManager>.Instance.GameState = EGameState.BellPuzzle;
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
                    // Interact runs before CheckSolution, so a bell has already stored its index
                    // when playSound reads it.
                    objective.Interact();
                    _actionsTaken++;
                    _actionsSinceLastFailure++;
                    PuzzleState = CheckSolution();

                    if (PuzzleState == EPuzzleState.Fail)
                    {
                        FMODUnity.RuntimeManager.PlayOneShot("event:/Bells/Failure", Vector3.zero);
                        var randomQuotes = new RandomQuotes();
                        Quote quote = randomQuotes.getQuote(RandomQuotes.ETopics.Bell);
                        SingletonBehaviour<GameManager>.Instance.GuiManager.ShowInspiration(quote.Quotation + ", " + quote.Author);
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
    int lastBellIndex = 0;

    EPuzzleState CheckSolution()
    {
        // Checks run only on a click, so a timed-out puzzle still needs one more hit to succeed.
        // With the defaults, the 60th action always succeeds.
        if (Time.time - _startTime > MaxSecondsToSolve || _actionsTaken >= MaxActionsToSolve)
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/Bells/Success", Vector3.zero);
            FMODUnity.RuntimeManager.PlayOneShot("event:/General/Success", Vector3.zero);
            return EPuzzleState.Success;
        }

        // Random.Range with int arguments excludes the upper bound, so the roll is 1 to 99. A
        // SuccessPercentage of 5 passes on rolls 1 to 4.
        if (Time.time - _startTime > MinSecondsToSolve && _actionsTaken >= MinActionsToSolve &&
            SuccessPercentage > Random.Range(1, 100))
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/Bells/Success", Vector3.zero);
            FMODUnity.RuntimeManager.PlayOneShot("event:/General/Success", Vector3.zero);
            return EPuzzleState.Success;
        }

        var dice = Random.Range(1, 100);
        // With MinTriesBeforeFailure at 4, the fifth action since the last failure is the first
        // that can fail. A FailPercentage of 33 then fails on rolls 1 to 32.
        if (_actionsSinceLastFailure > MinTriesBeforeFailure && FailPercentage > dice)
        {
            Debug.Log("Würfel: " + dice);
            _actionsSinceLastFailure = 0;
            return EPuzzleState.Fail;
        }
        playSound();
        return EPuzzleState.Ongoing;
    }
        
    public void setBellIndex(BellScript bell)
    {
        int index = 0;
        // If the bell is not in Objectives, the index ends as Objectives.Length.
        foreach(InteractionBehaviour b in Objectives)
        {
            if (b == bell)
            {
                break;
            }
            index++;
        }
        lastBellIndex = index;
    }

    public void playSound()
    {
        // Index 0 plays event:/Bells/1, so the event names are numbered from one.
        FMODUnity.RuntimeManager.PlayOneShot("event:/Bells/" + (lastBellIndex + 1), Vector3.zero);
    }
}
