using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace NetComm
{

/// <summary>
/// A UDP socket. It binds on the first send; a receive thread then hands every datagram to OnRead.
/// </summary>
public class NetSocket
{
	private Socket m_socket = null;
	private Thread m_thread = null;

	public int send(byte[] data, ref EndPoint addr)
	{
		if (m_socket == null)
		{
			m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			m_socket.Bind(new IPEndPoint(IPAddress.Any, 0));
			m_thread = new Thread(_recvLoop);
			m_thread.IsBackground = true;
			m_thread.Start();
		}
		return m_socket.SendTo(data, addr);
	}

	protected virtual void OnRead(byte[] data, int len, ref EndPoint addr)
	{
	}

	private void _recvLoop()
	{
		byte[] buf = new byte[65536];
		while (true)
		{
			EndPoint from = new IPEndPoint(IPAddress.Any, 0);
			int len;
			try {
				len = m_socket.ReceiveFrom(buf, ref from);
			} catch (Exception exp) {
				Logger.Log("NetSocket.recv, exp: " + exp.Message);
				return;
			}
			OnRead(buf, len, ref from);
		}
	}
}

}
