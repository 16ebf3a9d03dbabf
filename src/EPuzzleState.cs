/*
 * Outcome of a puzzle's latest check. Ongoing is the default value, zero.
 */
using UnityEngine;

public enum EPuzzleState
{
    Ongoing,
    Fail,
    Success
}
