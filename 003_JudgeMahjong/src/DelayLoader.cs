/*
 * Spawns a prefab after a delay, keeps it hidden, then fades it in. Update runs through three
 * one-way stages guarded by the loaded, showed and faded flags. First it instantiates goPrefab at
 * this object's position, optionally aimed at pointTrans, with its skinned mesh renderers
 * disabled. Next it enables them at zero alpha. Finally it raises alpha over fadeIn seconds and
 * pins the final values. All stage times are measured from the time recorded in Start.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class DelayLoader : MonoBehaviour
{
    [SerializeField] public GameObject goPrefab;
    [SerializeField] public Transform pointTrans;
    [SerializeField] public float delay;
    [SerializeField] public float showDelay;
    [SerializeField] public float fadeIn;

    private float timer;
    private bool loaded;
    private bool showed;
    private bool faded;

    private Transform myTransform;
    /// <summary>
    /// The spawned instance. Stages two and three read it, so it must be set in stage one first.
    /// </summary>
    private GameObject go;
    private void Start()
    {
        myTransform = transform;
        timer = Time.time;
        loaded = false;
        showed = false;
        faded = false;
    }

    private void Update()
    {
        if (!loaded && Time.time >= timer + delay)
        {
            // Stage one runs once, delay seconds after Start.
            go =  Instantiate(goPrefab, myTransform.position, Quaternion.identity) as GameObject;
            if (pointTrans != null)
            {
                // Faces the spawned object toward pointTrans, then tilts it 90 degrees about its
                // local X axis.
                go.transform.rotation = Quaternion.LookRotation(pointTrans.position - myTransform.position);
                go.transform.Rotate(new Vector3(90,0,0));
            }

            SkinnedMeshRenderer[] rds = go.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer rd in rds)
            {
                // Renderers start hidden so nothing shows during the showDelay gap.
                rd.enabled = false;
            }

            loaded = true;
        }

        // Stage two enables the renderers and zeroes alpha so the fade starts from invisible. It
        // shares its start time with stage three, so both can run in the same frame.
        if (loaded && !showed && Time.time >= timer + delay + showDelay)
        {
            SkinnedMeshRenderer[] rds = go.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer rd in rds)
            {
                rd.enabled = true;
                    
                if (rd.material.HasProperty("_TintColor"))
                {
                    rd.material.SetColor("_TintColor", new Color(
                                                        rd.material.GetColor("_TintColor").r,
                                                        rd.material.GetColor("_TintColor").g,
                                                        rd.material.GetColor("_TintColor").b,0));
                }
                if (rd.material.HasProperty("_Color"))
                {
                    rd.material.SetColor("_Color", new Color(
                                            rd.material.GetColor("_Color").r,
                                            rd.material.GetColor("_Color").g,
                                            rd.material.GetColor("_Color").b,0));
                }
            }
            showed = true;
        }

        // Stage three keeps running every frame until faded is set.
        if (loaded && showed && !faded && Time.time >=timer + delay + showDelay)
        {
            SkinnedMeshRenderer[] rds = go.GetComponentsInChildren<SkinnedMeshRenderer>();
            // With fadeIn at 0 this test fails at once and the else branch sets the final alpha
            // without dividing by fadeIn. Example: delay=1, showDelay=0.5, fadeIn=2; at 2.5s
            // _Color alpha is (2.5-1.5)/2 = 0.5 and _TintColor alpha is 0.25.
            if (Time.time < timer + delay + showDelay + fadeIn)
            {
                foreach (SkinnedMeshRenderer rd in rds)
                {
                    if (rd.material.HasProperty("_TintColor"))
                    {
                        rd.material.SetColor("_TintColor", new Color(
                                                rd.material.GetColor("_TintColor").r,
                                                rd.material.GetColor("_TintColor").g,
                                                rd.material.GetColor("_TintColor").b, (Time.time - (timer + delay + showDelay)) * 0.5f / fadeIn));
                    }

                    if (rd.material.HasProperty("_Color"))
                    {
                        rd.material.SetColor("_Color", new Color(
                                                rd.material.GetColor("_Color").r,
                                                rd.material.GetColor("_Color").g,
                                                rd.material.GetColor("_Color").b, (Time.time - (timer + delay + showDelay)) / fadeIn));
                    }
                }
            }
            else
            {
                // After the fade ends, alpha is pinned to 0.5 for _TintColor and 1 for _Color,
                // matching where the ramps finish.
                foreach (SkinnedMeshRenderer rd in rds)
                {
                    if (rd.material.HasProperty("_TintColor"))
                    {
                        rd.material.SetColor("_TintColor", new Color(
                                                rd.material.GetColor("_TintColor").r,
                                                rd.material.GetColor("_TintColor").g,
                                                rd.material.GetColor("_TintColor").b, 0.5f));
                    }

                    if (rd.material.HasProperty("_Color"))
                    {
                        rd.material.SetColor("_Color", new Color(
                                                rd.material.GetColor("_Color").r,
                                                rd.material.GetColor("_Color").g,
                                                rd.material.GetColor("_Color").b, 1f));
                    }
                }
                // Once faded is set, Update does no more work on the instance.
                faded = true;
            }
        }
    }
}
