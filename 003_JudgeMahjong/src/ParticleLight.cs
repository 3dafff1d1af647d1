/*
 * Animates the Light on the same GameObject through a fixed sequence: a wait, a linear fade-in of
 * intensity and range, a hold, a linear fade-out, then a stop. Update switches on _state once per
 * frame. Each phase compares Time.time with _timer, which is reset at every transition, except the
 * hold phase, which measures from the time Start ran.
 */
using UnityEngine;

public class ParticleLight : MonoBehaviour {
    enum State
    {
        startDelay,
        fadeIn,
        holdOn,
        fadeOut,
        finish
    }

    public float startDelay;

    public float startMinInt;
    public float startMaxInt;
	public float startMinRange;
    public float startMaxRange;
	
	public float startTime;
	public float endDelay;
	public float endMinInt;
    public float endMinRange;
    public float endTime;

    private State _state;
    private Light _light;
    private float _timer;
    private float _startTimer;

    void Start()
    {
        _light = gameObject.GetComponent<Light>();
        if (_light == null)
        {
            // Without a Light component, the script stays in finish and does nothing.
            _state = State.finish;
        }
        else
        {
            // Range is not set here, so it keeps its value until the fade-in starts.
            _light.intensity = startMinInt;
            _timer = Time.time;
            _startTimer = _timer;
            _state = State.startDelay;
        }
    }
	
	// Update is called once per frame
	void Update () {
	    switch (_state)
        {
            case State.startDelay:
                StartDelayUpdate();
                break;
            case State.fadeIn:
                FadeInUpdate();
                break;
            case State.holdOn:
                HoldOnUpdate();
                break;
            case State.fadeOut:
                FadeOutUpdate();
                break;
            case State.finish:
                break;
            default:
                break;
        }
	}

    void StartDelayUpdate()
    {
        if (Time.time > _timer + startDelay)
        {
            _timer = Time.time;
            _state = State.fadeIn;
        }
    }

    void FadeInUpdate()
    {
        if (Time.time > _timer + startTime)
        {
            _light.intensity = startMaxInt;
            _light.range = startMaxRange;
            _timer = Time.time;
            _state = State.holdOn;
        }
        else
        {
            // With startTime 0 the division is skipped, and the next frame whose time has moved on
            // ends the phase and snaps the light to the maximum values.
            if (startTime != 0)
            {
                // Example: with startMinInt 0, startMaxInt 2 and startTime 4, one second into the
                // fade the intensity is 0 + 2 * 1 / 4 = 0.5.
                _light.intensity = startMinInt + (startMaxInt - startMinInt) * (Time.time - _timer) / startTime;
                _light.range = startMinRange + (startMaxRange - startMinRange) * (Time.time - _timer) / startTime;
            }
        }
    }

    void HoldOnUpdate()
    {
        // endDelay is measured from Start, so it includes startDelay and startTime. With
        // startDelay 1, startTime 2 and endDelay 5, the light holds for about 2 seconds; if
        // endDelay is shorter than the first two added together, the hold lasts a single frame.
        if (Time.time > _startTimer + endDelay)
        {
            _timer = Time.time;
            _state = State.fadeOut;
        }
    }

    void FadeOutUpdate()
    {
        if (Time.time > _timer + endTime)
        {
            _light.intensity = endMinInt;
            _light.range = endMinRange;
            _timer = Time.time;
            _state = State.finish;
        }
        else
        {
            if (endTime != 0)
            {
               // Fades from the start maximum values, not from the light's current values, down to
               // the end minimum values.
               _light.intensity = startMaxInt - (startMaxInt - endMinInt) * (Time.time - _timer) / endTime;
               _light.range = startMaxRange - (startMaxRange - endMinRange) * (Time.time - _timer) / endTime;
            }
        }
    }
}
