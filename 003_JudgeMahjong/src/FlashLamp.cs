/*
 * Drives a light through a repeating dark, ramp-up, ramp-down cycle. The first flash comes after
 * delay plus interval, and each later one comes interval after the last ends. Stop leaves the
 * light dark for good, since no branch handles Stoped.
 */
using UnityEngine;

public class FlashLamp : MonoBehaviour {
	public float interval = 2.0f;
	public float delay = 0.0f;
	public float flashTime = 0.5f;
	private enum State
	{
		Black = 0,
		FlashUp,
		FlashDown,
		Stoped
	}
	private State _state;
	private float _timer;
	// Use this for initialization
	void Start () {
		_state = State.Black;
		_timer = Time.time + delay;
	}
	
	// Update is called once per frame
	void Update () {
		if(_state == State.Black)
		{
			if(light.intensity > 0.0f)
			{
				light.intensity = 0.0f;
			}
			
			if(Time.time > _timer + interval)
			{
				_timer = Time.time;
				_state = State.FlashUp;
			}
		}
		else if(_state == State.FlashUp)
		{
			// Rises linearly to 8 over flashTime/2: with flashTime 0.5, at 0.125 s in the
			// intensity is 8*0.125/0.25 = 4.
			light.intensity = 8.0f * (Time.time - _timer) / (flashTime/2.0f);
			if(Time.time > _timer + flashTime / 2.0f)
			{
				_timer = Time.time;
				_state = State.FlashDown;
			}
		}
		else if(_state == State.FlashDown)
		{
			light.intensity = 8.0f * (_timer + flashTime/2.0f - Time.time) / (flashTime/2.0f);
			if(Time.time > _timer + flashTime / 2.0f)
			{
				_timer = Time.time;
				_state = State.Black;
			}
		}
	}
	public void Stop()
	{
		light.intensity = 0.0f;
		_state = State.Stoped;
	}
}
