/*
 * Runs a timed particle effect, then destroys it. Start hides every part and records the start
 * time. Update fades the attached Light up over the first third of destroyTime, holds it, and
 * fades it down over the last third. Each part moves through the states 0 (waiting), 1 (emitting)
 * and 2 (stopped) by its own begin and life times. At destroyTime the ParticleFinish event fires
 * and the object is destroyed.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class ParticleDirector : MonoBehaviour {

    public delegate void EventHandler(GameObject sender);
    public event EventHandler ParticleFinish;
    public void OnParticleFinish()
    {
        if(ParticleFinish != null)
        {
            ParticleFinish(gameObject);
            // Clearing the event makes it fire at most once, so the OnDestroy call that follows
            // Destroy finds it null.
            ParticleFinish = null;
        }
    }

    [SerializeField] public float destroyTime;
    [SerializeField] public GameObject[] parts;
    [SerializeField] public float[] beginTimes;
    [SerializeField] public float[] lifeTimes;

    private int[] states;
    private float startTime;

    private float intensityMax;
    private Light pointLight;

    /// <summary>
    /// Length of each light ramp, which is one third of destroyTime.
    /// </summary>
    private float oneThirdTime;

    // Use this for initialization
    void Start()
    {
        oneThirdTime = this.destroyTime/3.0f;

        pointLight = this.gameObject.GetComponent<Light>();
        if(pointLight != null)
        {
            intensityMax = pointLight.intensity;
        }

        // A length mismatch is only logged, and setup goes on regardless.
        if (parts == null || beginTimes == null || lifeTimes == null || parts.Length != beginTimes.Length || beginTimes.Length != lifeTimes.Length)
        {
            Debug.LogError("ParticleDirector setup particle error.\n");
        }
        states = new int[parts.Length];
        for (int i = 0; i < parts.Length; ++i)
        {
            
            if (parts[i] == null) continue;
            parts[i].SetActive(false);
            var particle = parts[i].GetComponent<ParticleEmitter>();
            if (particle != null)
            {
                particle.emit = false;
            }
            states[i] = 0;
        }
        startTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if(pointLight)
        {
            if(Time.time-startTime <= destroyTime/3)
            {
                // Ramps up from 0. Example: destroyTime=3 and intensityMax=2; at 0.5s the
                // intensity is 2*0.5/1 = 1.
                float lightIntensity = intensityMax * (Time.time - startTime) / oneThirdTime;
                pointLight.intensity = lightIntensity;
            }
            else if (Time.time - startTime > destroyTime * 2 / 3)
            {
                // Ramps down to 0 at destroyTime. With the same numbers, at 2.5s the intensity is
                // 2*(3-2.5)/1 = 1.
                float lightIntensity = intensityMax *(startTime+destroyTime-Time.time)/ oneThirdTime;
                pointLight.intensity = lightIntensity;
            }
            else
            {
                pointLight.intensity = intensityMax;
            }
        }
        
        for (int i = 0; i < parts.Length; ++i)
        {
            if (states[i] == 0 && Time.time > startTime + beginTimes[i])
            {

                if (parts[i] != null)
                {
                    // Activates the part at its begin time; stopping it later only turns emission
                    // off, and the object stays active.
                    parts[i].SetActive(true);
                    var particle = parts[i].GetComponent<ParticleEmitter>();
                    if(particle != null)
                    {
                        particle.emit = true;
                    }
                }
                states[i] = 1;
            }
            else if (states[i] == 1 && Time.time > startTime + beginTimes[i] + lifeTimes[i])
            {
                if (parts[i] != null)
                {
                    var particle = parts[i].GetComponent<ParticleEmitter>();
                    if (particle != null)
                    {
                        particle.emit = false;
                    }
                }
                // State 2 is final, so each part starts and stops once.
                states[i] = 2;
            }
        }

        if (Time.time > startTime + destroyTime)
        {
            OnParticleFinish();
            // Invoking first lets listeners receive the sender before the object goes away.
            Destroy(gameObject);
        }
    }

    //当特效被销毁的时候也强制回调一次
    private void OnDestroy()
    {
        OnParticleFinish();
    }
}
