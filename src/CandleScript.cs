/*
 * A candle that toggles between lit and unlit on each click. It plays an on or off sound, starts
 * or stops the flame particles in its children, and sets the Animator's Light flag. Reset forces
 * it unlit without a sound.
 */
using System;
using UnityEngine;

public class CandleScript : InteractionBehaviour
{
    private Animator _animator;
    private ParticleSystem _particleSystem;
    private bool _candleLit = false;

    private void Awake()
    {
        _animator = GetComponent<Animator>();
        _particleSystem = GetComponentInChildren<ParticleSystem>();
        if (_animator == null)
        {
            Debug.LogError("No Animator found.");
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    private void Trigger()
    {
        // The new state decides the sound and particles. The Animator must have a bool parameter
        // named Light.
        _candleLit = !_candleLit;
        if (_candleLit)
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/Candle/On", Vector3.zero);
            _particleSystem.Play();
        }
        else
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/Candle/Off", Vector3.zero);
            _particleSystem.Stop();
        }
        
        _animator.SetBool("Light", _candleLit);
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
        _candleLit = false;
        Debug.Log(String.Format("Candle {0} reset", this.gameObject.name));
        _animator.SetBool("Light", false);
        _particleSystem.Stop();
    }
}
