/*
 * Spawns a burst of copies of a loaded prefab at this object's position and reports back once
 * through a callback. Start loads the prefab in a coroutine and moves the state from Init to
 * Ready. Emit only acts in Ready; Update then calls Emitting each frame, and reaching the
 * requested count switches the state to Finish. Clear has to run before the next Emit to destroy
 * the spawned copies and return to Ready. The static instance field points to whichever emitter
 * was awakened most recently.
 */
using UnityEngine;
using System.Collections;

public class ObjectEmiter : MonoBehaviour {

	public delegate void OnComplete(int param);
	public static ObjectEmiter instance;
	
	enum State
	{
		Init,
		Ready,
		Emitting,
		Finish,
	}
	
	private string _parentName = "__objs";
	private float _interval = 0.07f;
	private int _max = 30;
	private int m_iParam=0;
	
	GameObject obj;
	
	private OnComplete _onComplete;
	private Transform _transform;
	private float _timer;
	private int _counter;
	private Transform _objs;
	private State _state;

	void Awake ()
	{
		instance = this;
		_state = State.Init;
		_transform = transform;
		GameObject go = GameObject.Find(_parentName);
		if (go == null)
		{
			go = new GameObject(_parentName);
		}
		_objs = go.transform;
		_counter = 0;
	}
	
	// Use this for initialization
    IEnumerator Start()
    {
		// The cast applies before the multiplication, so at 2.7 seconds the seed is 2 * 10 = 20.
		Random.seed = (int)Time.time * 10;
		// Create the resource
        IResource _res;
		_res = ResourceManager.Instance().LoadAssets("level0/ConstObject/Yuanbao", null, null, 2);        

        // Polls once per frame until the bundle is loaded; until then the state stays Init and
        // Emit is ignored.
        while( false == _res.m_bIsLoaded )
        {
            yield return 0;
        }

        obj = (GameObject)_res.assetBundle.mainAsset;
		_state = State.Ready;
	}
	
	// Update is called once per frame
	void Update ()
	{
			switch(_state)
			{
			case State.Init:
				break;
			case State.Ready:
				break;
			case State.Emitting:
				Emitting();
				break;
			case State.Finish:
				break;
			}
	}
	
	void Emitting()
	{		
		// With the default 0.07 s interval, each tick spawns two objects, so 30 objects take 15
		// ticks, about 1.05 s.
		if (Time.time > _timer +_interval )
	  {
			for(int i=0;i<2;i++)
			{
			Vector3 vv=_transform.position;
			vv.x+=Random.Range(-2.5f,2.5f)*obj.renderer.bounds.size.x;
			vv.y+=Random.Range(-2.5f,2.5f)*obj.renderer.bounds.size.y;			
			GameObject go = Object.Instantiate(obj, _transform.position, Quaternion.Euler(new Vector3(270, 0, 0))) as GameObject;
			if (go == null)
					return;
			go.transform.parent = _objs;
			go.rigidbody.AddForce(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)));
            _counter++;
            if (_counter >= _max)
            {
                _state = State.Finish;
                Invoke("CallBack",3.0f);
                break;
            }
            }

			_timer=Time.time;         
        }
	}
	
	void CallBack()
	{
		if (_onComplete != null)
		{
			_onComplete(m_iParam);
			_onComplete = null;
		}
	}
	
	public bool IsReady()
	{
		return _state == State.Ready;
	}

    /// <param name="iCount">个数</param>
    public void Emit(int iCount, OnComplete onComplete , int param)
    {
        if (!IsReady())
            return;

        _max = iCount;
		_counter = 0;
        _timer = Time.time;
        _onComplete = onComplete;
        _state = State.Emitting;
		m_iParam=param;
        // CallBack runs 2 s after Emit and clears _onComplete after calling it, so the later 3 s
        // call made at Finish does nothing unless a new callback has been set.
        Invoke("CallBack",2.0f);
    }
	
	public void Clear()
	{
		// GetComponentsInChildren also returns the container's own transform, and the name check
		// keeps that container from being destroyed.
		Transform[] children = _objs.GetComponentsInChildren<Transform>();
		foreach ( Transform child in children)
		{
			if (child.name != _parentName)
			{
			Object.Destroy(child.gameObject);
			}
		}
		if (obj != null)
			_state = State.Ready;
	}
}
