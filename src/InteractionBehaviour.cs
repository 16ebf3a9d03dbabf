/*
 * Contract for clickable puzzle pieces: puzzles call Interact on a click and Reset after a
 * failure.
 */
using UnityEngine;

public abstract class InteractionBehaviour : MonoBehaviour
{
    public abstract void Highlight();
    public abstract void Interact();
    public abstract void Reset();
}
