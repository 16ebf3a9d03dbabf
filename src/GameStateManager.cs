using UnityEngine;

/// <summary>
/// Holds the current game state that every script reads and sets; created on first access and kept across
/// scene loads.
/// </summary>
public class GameStateManager : SingletonBehaviour<GameStateManager>
{
    public EGameState GameState { get; set; }
}
