/*
 * Queues received UDP datagrams for polling: OnRead copies each datagram and its sender into a
 * Packet and appends it to a list, and ReadData removes them oldest first. The auto-reset event
 * starts signalled and acts as a lock around the list.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections;

namespace NetComm
{

public class Packet
{
	public byte[] data;
	public bool bClosed;
	public EndPoint addr;	
}



public class NetUdp : NetSocket
{
	private ArrayList list = new ArrayList();
	private AutoResetEvent ev = new AutoResetEvent(true);
	public Packet ReadData()
	{
		Packet p = null;
		// Waits only 1 ms for the lock, so null means the list was either busy or empty.
		if (!ev.WaitOne(1))
			return p;
		if(list.Count > 0){
			p = (Packet)list[0];
			list.RemoveAt(0);
		}
		ev.Set();
		return p;
	}
	public int send(byte[] data, String strHost, int Port)
	{
		EndPoint addr = new IPEndPoint(System.Net.IPAddress.Parse(strHost), Port);
		return send(data, ref addr);
	}
	public int send(byte[] data, ref EndPoint addr)
	{
		// Stays -1 when data is null or the base send throws.
		int ret = -1;
		if (null != data)
		{
			try {
				ret = base.send(data, ref addr);
			}catch (Exception exp) {
				Logger.Log("NetUdp.send, exp: " + exp.Message);
			}
		}

		return ret;
	}

	protected override void OnRead(byte[]data, int len, ref EndPoint addr)
	{
		Packet p = new Packet();
		p.data = new byte[len];
		System.Array.Copy(data, p.data, len);
		IPEndPoint i= addr as IPEndPoint;
		p.addr = new IPEndPoint(i.Address, i.Port);
		ev.WaitOne();
		list.Add(p);
		ev.Set();
	}
}

}
