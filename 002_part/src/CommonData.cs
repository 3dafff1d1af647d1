/*
 * Keeps two process-wide NetClient connections alive across scene loads. It updates both clients
 * every frame and, when either is flagged connected, sends a keep-alive to each connected one at
 * most once per interval. The static clients and connection flags are shared with other classes,
 * which set the flags; this component only reads them.
 */
using UnityEngine;
using System;
using static FactoryMessage;

public class CommonData : MonoBehaviour
{
    /// <summary>
    /// DateTime ticks are 100 ns each, so 150000000 ticks makes 15 seconds between heartbeat
    /// rounds.
    /// </summary>
    private const int INTERVAL_SEND = 150000000;
    public static string OBJECT_NAME = "CommonData";
    public static NetClient m_cGameClient = new NetClient();
    public static bool m_bGameConnected = false;
    public static bool m_bIsAgainLogin = false;
    public static byte[] m_msgCompeteState = null;
    public static bool m_bAllStackConnected = false;
    public static NetClient m_cNetAllStack = new NetClient();
    private long m_iLastSend = 0;
    
	void Awake () {
        // Without this the component would be destroyed on a scene change, and these two clients
        // would no longer be updated or sent heartbeats from here.
        DontDestroyOnLoad(gameObject);
	}

	// Use this for initialization
	void Start (){
	}
	
	// Update is called once per frame
	void Update (){
        if (m_bGameConnected || m_bAllStackConnected)
        {            
            long l = System.DateTime.Now.Ticks;
            if (l - m_iLastSend > INTERVAL_SEND)
            {
                // One timestamp covers both heartbeats, so the two clients are always sent
                // keep-alives in the same frame.
                m_iLastSend = l;
                if (m_bGameConnected)
                    SendHeartBeat();
                if (m_bAllStackConnected)
                    AllSendHeartBeat();
            }
        }
        
        m_cGameClient.Update();
        m_cNetAllStack.Update();
	}

    public void SendHeartBeat()
    {
        KeepAliveDef msg = new KeepAliveDef();
        SendClientMsg(msg, COMMON_MESSAGE_ID.COMMON_MESSAGE_ID_HEART_BEAT);
    }

    private int SendClientMsg(object obj, byte type)
    {
        // When the flag is clear, nothing is sent; an error code is shown and -1 is returned.
        if (!m_bGameConnected)
        {
            MessageBox.Instance().ShowCommonError("0x010020");
            return -1;
        }
        return m_cGameClient.SendCliMsg(obj, type, false);
    }

    public void AllSendHeartBeat()
    {
        KeepAliveDef msg = new KeepAliveDef();
        AllSendClientMsg(msg, COMMON_MESSAGE_ID.COMMON_MESSAGE_ID_HEART_BEAT);
    }

    private int AllSendClientMsg(object obj, byte type)
    {
        if (!m_bAllStackConnected)
        {
            MessageBox.Instance().ShowCommonError("0x010021");
            return -1;
        }
        return m_cNetAllStack.SendCliMsg(obj, type, false);
    }
}
