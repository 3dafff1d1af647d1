/*
 * Fades out and then destroys its own game object on a timer. Start records the start time. After
 * life seconds, each frame lowers the alpha of every child skinned mesh material that has a
 * _TintColor or _Color property, and once life plus fadeOut has passed the object is destroyed.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class AutoDestroy : MonoBehaviour
{
    [SerializeField] public float life;
    [SerializeField] public float fadeOut;

    private float timer;

    //游戏开始
    private void Start()
    {
        timer = Time.time;
    }

    //每帧更新
    private void Update()
    {
        // With fadeOut at 0 this block never runs, so the object just disappears after life
        // seconds. Example: life=2 and fadeOut=1; at 2.5s the time left is 0.5, so _Color alpha is
        // 0.5 and _TintColor alpha is 0.25.
        if (fadeOut > 0 && Time.time > timer + life)
        {
            SkinnedMeshRenderer[] rds = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer rd in rds)
            {
                if (rd.material.HasProperty("_TintColor"))
                {
                    // _TintColor ramps from 0.5 down to 0 over the fade, half the range of _Color.
                    rd.material.SetColor("_TintColor", new Color(
                                                               rd.material.GetColor("_TintColor").r,
                                                               rd.material.GetColor("_TintColor").g,
                                                               rd.material.GetColor("_TintColor").b,
                                                               (timer + life + fadeOut - Time.time) * 0.5f /
                                                                      fadeOut));
                }
                if (rd.material.HasProperty("_Color"))
                {
                    // _Color alpha ramps from 1 down to 0, keeping the material's current RGB.
                    rd.material.SetColor("_Color", new Color(
                                                           rd.material.GetColor("_Color").r,
                                                           rd.material.GetColor("_Color").g,
                                                           rd.material.GetColor("_Color").b,
                                                           (timer + life + fadeOut - Time.time) / fadeOut));
                }
            }
        }

        //time out then destroy
        if (Time.time > timer + life + fadeOut)
        {
            Destroy(gameObject);
        }
    }
}
