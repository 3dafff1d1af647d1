/*
 * Runs one TCP connection at a time and turns its byte stream into typed messages for the game's
 * thread. ConnectServer starts a thread that opens the socket through NetProxy and then stays on
 * as the reader. That thread only fills queues under m_lock; Update drains the queues and runs the
 * callbacks. A session counter, raised by every ConnectServer and Disconnect, lets old threads see
 * they no longer own the client and drop their results.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// A TCP client for the signup, game and competition servers. Each message on the wire is its
/// body's length (4 bytes, little-endian), its type (1 byte) and the body. Connecting and reading
/// run on their own threads; Update, called every frame, hands results and whole messages to the
/// callbacks on the game's thread, unless delivery is locked.
/// </summary>
public class NetClient
{
    public const int CONNECT_OK = 0;
    public const int CONNECT_FAILED = -1;
    /// <summary>
    /// 4 bytes of body length plus 1 byte of message type.
    /// </summary>
    const int HEAD_LEN = 5;

    public delegate void ONNETMSG(byte type, byte[] msg, int len);
    public delegate void ONDISCONNECT(int closeByServer);
    public delegate void ONNETSTATE(int result);

    class NetMsg
    {
        public byte type;
        public byte[] body;
    }

    ONNETMSG m_fOnMsg = null;
    ONDISCONNECT m_fOnDisconnect = null;
    ONNETSTATE m_fOnState = null;

    /// <summary>
    /// Guards the socket, the session counter, both queues and the two closed flags, which the
    /// worker threads share with Update. m_bLocked is outside this lock.
    /// </summary>
    object m_lock = new object();
    Socket m_socket = null;
    int m_iSession = 0;
    Queue<NetMsg> m_queueMsg = new Queue<NetMsg>();
    Queue<int> m_queueState = new Queue<int>();
    bool m_bClosedByServer = false;
    bool m_bClosedBySelf = false;
    bool m_bLocked = false;

    public void SetCallBack(ONNETMSG onMsg, ONDISCONNECT onDisconnect, ONNETSTATE onState)
    {
        m_fOnMsg = onMsg;
        m_fOnDisconnect = onDisconnect;
        m_fOnState = onState;
    }

    public int ConnectServer(NetComm.NetProxy.ProxyType type, string proxyIP, ushort proxyPort, string ip, ushort port, string proxyUser, string proxyPassword)
    {
        // Disconnect raises the session and empties the queues first, so the previous connection's
        // reader can no longer deliver into the new one.
        Disconnect();
        int session;
        lock (m_lock)
        {
            session = ++m_iSession;
            m_queueMsg.Clear();
            m_bClosedByServer = false;
            m_bClosedBySelf = false;
        }
        Thread t = new Thread(() => _connect(session, type, proxyIP, proxyPort, ip, port, proxyUser, proxyPassword));
        t.IsBackground = true;
        t.Start();
        // Always returns 0. The real outcome arrives later, as CONNECT_OK or CONNECT_FAILED,
        // through the state callback in Update.
        return 0;
    }

    void _connect(int session, NetComm.NetProxy.ProxyType type, string proxyIP, ushort proxyPort, string ip, ushort port, string user, string pwd)
    {
        Socket s = null;
        try
        {
            s = NetComm.NetProxy.Connect(type, proxyIP, proxyPort, ip, port, user, pwd);
            // Turns off Nagle's algorithm, so small messages go out without waiting to be
            // combined.
            s.NoDelay = true;
        }
        catch (Exception e)
        {
            Logger.Log("NetClient connect " + ip + ":" + port + " failed: " + e.Message);
        }
        lock (m_lock)
        {
            // A Disconnect or a newer ConnectServer ran while this thread was connecting. The
            // socket is closed and no result is reported.
            if (session != m_iSession)
            {
                if (s != null) s.Close();
                return;
            }
            m_socket = s;
            m_queueState.Enqueue(s != null ? CONNECT_OK : CONNECT_FAILED);
        }
        if (s != null) _recvLoop(session, s);
    }

    void _recvLoop(int session, Socket s)
    {
        try
        {
            while (true)
            {
                byte[] head = NetComm.NetProxy._read(s, HEAD_LEN);
                // BitConverter reads the length in the machine's byte order. A zero length gives
                // an empty body. A negative length makes the array allocation throw, which ends
                // the loop the same way a lost connection does.
                byte[] body = NetComm.NetProxy._read(s, BitConverter.ToInt32(head, 0));
                NetMsg msg = new NetMsg();
                msg.type = head[4];
                msg.body = body;
                lock (m_lock)
                {
                    // A reader from an older session stops here. Disconnect has already taken this
                    // socket out of m_socket and closed it.
                    if (session != m_iSession) return;
                    m_queueMsg.Enqueue(msg);
                }
            }
        }
        catch (Exception)
        {
        }
        lock (m_lock)
        {
            // Only the current session's own socket is marked as closed by the server. A close
            // caused by Disconnect changed the session first, so it is reported as closed by this
            // side instead.
            if (session == m_iSession && m_socket == s)
            {
                m_socket = null;
                m_bClosedByServer = true;
            }
        }
        s.Close();
    }

    /// <summary>
    /// Called every frame: a close by this side first, then connection results, the messages
    /// received, and a close by the server once every message before it has been handed on.
    /// </summary>
    public void Update()
    {
        bool closedBySelf;
        lock (m_lock)
        {
            closedBySelf = m_bClosedBySelf;
            m_bClosedBySelf = false;
        }
        // The self-close is reported first, with 0, before any connection result queued in the
        // same frame.
        if (closedBySelf && m_fOnDisconnect != null) m_fOnDisconnect(0);

        while (true)
        {
            int state;
            lock (m_lock)
            {
                if (m_queueState.Count == 0) break;
                state = m_queueState.Dequeue();
            }
            if (m_fOnState != null) m_fOnState(state);
        }

        // While locked, messages stay queued across frames in arrival order. After unlocking, the
        // next Update delivers all of them.
        while (!m_bLocked)
        {
            NetMsg msg;
            lock (m_lock)
            {
                if (m_queueMsg.Count == 0) break;
                msg = m_queueMsg.Dequeue();
            }
            if (m_fOnMsg != null) m_fOnMsg(msg.type, msg.body, msg.body.Length);
        }

        bool closed = false;
        lock (m_lock)
        {
            // Requiring an empty queue means a server close is reported only after every message
            // received before it. While delivery is locked with messages pending, it is not
            // reported at all.
            if (m_bClosedByServer && m_queueMsg.Count == 0)
            {
                m_bClosedByServer = false;
                closed = true;
            }
        }
        if (closed && m_fOnDisconnect != null) m_fOnDisconnect(1);
    }

    public void LockDelayMsg(bool bLock)
    {
        m_bLocked = bLock;
    }

    public bool IsLocked()
    {
        return m_bLocked;
    }

    /// <summary>
    /// Returns the bytes sent, or -1 when not connected or the send fails.
    /// </summary>
    public int SendCliMsg(object msg, byte type, bool bFlag)
    {
        Socket s;
        lock (m_lock)
        {
            s = m_socket;
        }
        if (s == null) return -1;

        byte[] body = ConvertToByte(msg);
        byte[] buf = new byte[HEAD_LEN + body.Length];
        // Example: a 12-byte body gives a 17-byte buffer. Bytes 0 to 3 hold 12 in the machine's
        // byte order, byte 4 holds the type, and bytes 5 to 16 hold the body.
        BitConverter.GetBytes(body.Length).CopyTo(buf, 0);
        buf[4] = type;
        body.CopyTo(buf, HEAD_LEN);
        try
        {
            return s.Send(buf);
        }
        catch (Exception e)
        {
            Logger.Log("NetClient send failed: " + e.Message);
            return -1;
        }
    }

    public void Disconnect()
    {
        Socket s;
        lock (m_lock)
        {
            ++m_iSession;
            s = m_socket;
            m_socket = null;
            m_queueMsg.Clear();
            m_queueState.Clear();
            m_bClosedByServer = false;
            // Set only when a socket was actually open, so Update reports a self-close once, and
            // never for a client that was not connected.
            m_bClosedBySelf = s != null;
        }
        if (s != null)
        {
            // Shutdown can throw on a socket the server has already dropped; Close runs either
            // way.
            try { s.Shutdown(SocketShutdown.Both); } catch (Exception) { }
            s.Close();
        }
    }

    public static byte[] ConvertToByte(object msg)
    {
        // A null message becomes an empty body, so only the 5-byte head is sent.
        return msg == null ? new byte[0] : XConvert.ToByte(msg);
    }
}
