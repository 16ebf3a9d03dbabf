/*
 * A rod that slides between its start height and a point downPosOffset below it. A click at the
 * top sends it down, and any other click sends it up. While moving, it plays the move sound from
 * one FMOD event instance and holds the game in InTransition. On arrival it stops that sound,
 * plays a mechanism sound and restores StonePuzzle. Arriving at the top also lets the parent
 * StonePuzzle carry out a pending failure reset.
 */
using System;
using FMOD;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;

public class StoneScript : InteractionBehaviour
{
    private Vector3 _upperPosition;
    public float downPosOffset = 1f;
    public float Speed = 1f;

    private EMovement _movement;

    private String soundEventMove = "event:/Stones/Move";
    private String soundEventMechanism = "event:/Stones/Mechanism";

    private enum EMovement
    {
        Up,
        Down,
        UpperPos,
        LowerPos
    }

    private void Awake()
    {
        _movement = EMovement.UpperPos;
        // The start position is the upper stop, recorded before any movement.
        _upperPosition = transform.position;
    }

    private FMOD.Studio.EventInstance fmodEventInstance_Move;


    private void Start()
    {
        FMOD.Studio.EventDescription moveEventDescr = RuntimeManager.GetEventDescription(soundEventMove);
        // One instance is created here and reused for every move.
        moveEventDescr.createInstance(out fmodEventInstance_Move);
    }

    private void OnDestroy()
    {
        // The instance outlives the stone unless it is stopped and released with it.
        fmodEventInstance_Move.stop(STOP_MODE.IMMEDIATE);
        fmodEventInstance_Move.release();
    }

    private void Trigger()
    {
    }

    private void StopMoveSound()
    {
        fmodEventInstance_Move.stop(STOP_MODE.IMMEDIATE);
        FMODUnity.RuntimeManager.PlayOneShot(soundEventMechanism, Vector3.zero);
        SingletonBehaviour<GameStateManager>.Instance.GameState = EGameState.StonePuzzle;
    }

    public override void Highlight()
    {
    }

    public override void Interact()
    {
        MoveRod();
    }

    void Update()
    {
        if (_movement == EMovement.Down)
        {
            // Speed is in units per second. Positions are not snapped, so the rod may end up to
            // one frame's step past a stop.
            transform.Translate(Vector3.down * Time.deltaTime * Speed);

            playMovementSound();
            SingletonBehaviour<GameStateManager>.Instance.GameState = EGameState.InTransition;



            // Example: starting at y 5 with an offset of 1, the rod stops once y is 4 or lower.
            if (transform.position.y <= _upperPosition.y - downPosOffset)
            {
                _movement = EMovement.LowerPos;

                StopMoveSound();
                SingletonBehaviour<GameStateManager>.Instance.GameState = EGameState.StonePuzzle;
            }
        }
        else if (_movement == EMovement.Up)
        {
            transform.Translate(Vector3.up * Time.deltaTime * Speed);

            playMovementSound();
            SingletonBehaviour<GameStateManager>.Instance.GameState = EGameState.InTransition;

            if (transform.position.y >= _upperPosition.y)
            {
                _movement = EMovement.UpperPos;

                StopMoveSound();
                SingletonBehaviour<GameStateManager>.Instance.GameState = EGameState.StonePuzzle;
                // Only an arrival at the top checks for a pending failure, and the parent
                // StonePuzzle must be found on this object or above it.
                GetComponentInParent<StonePuzzle>().checkFailure();
            }
        }
    }

    private void playMovementSound()
    {
        PLAYBACK_STATE fmodPlaybackState;
        fmodEventInstance_Move.getPlaybackState(out fmodPlaybackState);
        // Starting the sound only when it is not already playing lets Update call this every frame
        // without restarting it.
        if (fmodPlaybackState != PLAYBACK_STATE.PLAYING)
        {
            fmodEventInstance_Move.start();
        }
    }

    private void MoveRod()
    {
        // Any state other than resting at the top, including mid-move, sends the rod up, so a
        // moving rod reverses.
        if (_movement == EMovement.UpperPos)
        {
            _movement = EMovement.Down;
        }
        else
        {
            _movement = EMovement.Up;
        }
    }

    public override void Reset()
    {
        // Only a rod resting at the bottom is sent up. Rods at the top, or already moving, keep
        // their state.
        if (_movement == EMovement.LowerPos)
        {
            _movement = EMovement.Up;
        }
        Debug.Log(String.Format("Rod {0} reset", this.gameObject.name));
    }
}
