// Stand-in for iTween, the Unity tweening add-on: the members the game calls. RotateTo turns an
// object from its rotation to the one given over "time" seconds, once, in a loop or back and forth.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum LoopType { none, loop, pingPong }
    public enum EaseType { linear }

    Quaternion m_from, m_to;
    float m_time = 1, m_start;
    LoopType m_loop = LoopType.none;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        iTween t = target.AddComponent<iTween>();
        t.m_from = target.transform.rotation;
        t.m_to = Quaternion.Euler((Vector3)args["rotation"]);
        if (args.ContainsKey("time")) t.m_time = System.Convert.ToSingle(args["time"]);
        if (args.ContainsKey("looptype")) t.m_loop = (LoopType)args["looptype"];
        t.m_start = Time.time;
    }

    void Update()
    {
        float p = m_time > 0 ? (Time.time - m_start) / m_time : 1;
        if (p >= 1 && m_loop == LoopType.none)
        {
            transform.rotation = m_to;
            Destroy(this);
            return;
        }
        if (m_loop == LoopType.pingPong) p = Mathf.PingPong(p, 1);
        else p = Mathf.Repeat(p, 1);
        transform.rotation = Quaternion.Slerp(m_from, m_to, p);
    }
}
