/*
 * A bell that is pushed sideways through its Rigidbody when clicked. It then reports itself to the
 * BellPuzzle above it so the puzzle can play its note. It has no highlight or reset behaviour.
 */
using UnityEngine;

public class BellScript : InteractionBehaviour
{
    private bool _candleLit = false;
    private Rigidbody _rb;

    private void Awake()
        {
            _rb = GetComponent<Rigidbody>();
        }

        // Use this for initialization
        void Start()
        {

        }

    private void Trigger()
    {
        _rb.AddForce(Vector3.left * 30);
        BellPuzzle puzzle = GetComponentInParent<BellPuzzle>();
        puzzle.setBellIndex(this);
    }

    public override void Highlight()
    {
    }

    public override void Interact()
    {
        Trigger();
    }

    public override void Reset()
    {
    }
}
