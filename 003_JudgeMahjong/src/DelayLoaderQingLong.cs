/*
 * Spawns goPrefab once, delay seconds after Start, at this object's position, aimed at pointTrans
 * and tilted 90 degrees about local X. pointTrans must be assigned because Update reads it every
 * frame, both to draw a yellow debug line and to aim the spawn.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// 延迟加载青龙
/// </summary>
public class DelayLoaderQinglong : MonoBehaviour
{
    [SerializeField] public GameObject goPrefab;
    /// <summary>
    /// 被攻击者的引导点
    /// </summary>
    [SerializeField] public Transform pointTrans;
    [SerializeField] public float delay;

    private float timer;
    private bool loaded;

    private Transform camTransform;
    private Transform myTransform;

    private void Start()
    {

        myTransform = transform;
        timer = Time.time;
        loaded = false;
    }

    private void Update()
    {
        Debug.DrawLine(pointTrans.position, myTransform.position, Color.yellow);

        if (!loaded && Time.time >= timer + delay)
        {
            GameObject go = Instantiate(goPrefab, myTransform.position, Quaternion.identity) as GameObject;
            go.transform.rotation = Quaternion.LookRotation(pointTrans.position - myTransform.position);
            go.transform.Rotate(new Vector3(90, 0, 0));

            // Setting loaded stops any further spawns from this component.
            loaded = true;
        }
    }
}
