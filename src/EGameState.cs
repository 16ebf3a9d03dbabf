/*
 * Phases of the game, held by GameStateManager and read by GameManager and every puzzle.
 */
using UnityEngine;

public enum EGameState
{
    Init,
    SplashScreen,
    InTransition,
    CandlePuzzle,
    BellPuzzle,
    StonePuzzle,
    GameOver
}
