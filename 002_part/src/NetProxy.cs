/*
 * Returns a connected TCP socket, either from a plain connect to the server or from a connect to
 * the proxy followed by that proxy's handshake. After the handshake the socket carries only the
 * server's data. _read provides the exact-length reads that both handshakes and NetClient's
 * framing rely on.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace NetComm
{

/// <summary>
/// Opens a TCP connection to a server, directly or through a SOCKS5 or HTTP CONNECT proxy.
/// </summary>
public class NetProxy
{
	public enum ProxyType
	{
		PROXY_NONE = 0,
		PROXY_SOCKS5 = 1,
		PROXY_HTTP = 2,
	}

	public static Socket Connect(ProxyType type, string proxyIP, ushort proxyPort, string ip, ushort port, string user, string pwd)
	{
		Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		try
		{
			if (type == ProxyType.PROXY_NONE)
			{
				s.Connect(ip, port);
				return s;
			}
			s.Connect(proxyIP, proxyPort);
			if (type == ProxyType.PROXY_SOCKS5)
				_socks5(s, ip, port, user, pwd);
			else
				_httpConnect(s, ip, port, user, pwd);
			return s;
		}
		catch
		{
			// Any failure, including a handshake error, closes the socket before the exception
			// reaches the caller.
			s.Close();
			throw;
		}
	}

	// Reads exactly len bytes; a closed connection throws.
	internal static byte[] _read(Socket s, int len)
	{
		byte[] buf = new byte[len];
		int got = 0;
		while (got < len)
		{
			int n = s.Receive(buf, got, len - got, SocketFlags.None);
			// Receive returns 0 when the peer closes, so a connection ending mid-read shows up as
			// ConnectionReset rather than a short buffer.
			if (n <= 0) throw new SocketException((int)SocketError.ConnectionReset);
			got += n;
		}
		return buf;
	}

	// RFC 1928, with the user name / password method of RFC 1929 when a user is given.
	static void _socks5(Socket s, string ip, ushort port, string user, string pwd)
	{
		bool auth = !string.IsNullOrEmpty(user);
		// The greeting is version 5, then the method count, then method 0 (no authentication) and,
		// when a user is given, method 2 (user name and password).
		s.Send(auth ? new byte[] { 5, 2, 0, 2 } : new byte[] { 5, 1, 0 });
		byte[] res = _read(s, 2);
		if (res[0] != 5 || res[1] == 0xFF) throw new Exception("socks5: no acceptable method");
		if (res[1] == 2)
		{
			byte[] u = Encoding.UTF8.GetBytes(user ?? ""), p = Encoding.UTF8.GetBytes(pwd ?? "");
			byte[] req = new byte[3 + u.Length + p.Length];
			req[0] = 1; req[1] = (byte)u.Length; u.CopyTo(req, 2);
			req[2 + u.Length] = (byte)p.Length; p.CopyTo(req, 3 + u.Length);
			s.Send(req);
			if (_read(s, 2)[1] != 0) throw new Exception("socks5: authentication failed");
		}
		byte[] host = Encoding.ASCII.GetBytes(ip);
		byte[] conn = new byte[7 + host.Length];
		// The connect request uses address type 3, a name prefixed by its length, so ip is sent as
		// text whether it is a host name or a dotted address. The port follows big-endian, so 8080
		// becomes 0x1F 0x90.
		conn[0] = 5; conn[1] = 1; conn[2] = 0; conn[3] = 3; conn[4] = (byte)host.Length;
		host.CopyTo(conn, 5);
		conn[5 + host.Length] = (byte)(port >> 8); conn[6 + host.Length] = (byte)port;
		s.Send(conn);
		byte[] rep = _read(s, 4);
		if (rep[1] != 0) throw new Exception("socks5: connect failed " + rep[1]);
		// The bound address in the reply is 4 bytes for type 1 and 16 for type 4; otherwise a
		// length byte gives its size. The address and its 2 port bytes are read and discarded, so
		// the next byte on the socket is the server's.
		int addrLen = rep[3] == 1 ? 4 : rep[3] == 4 ? 16 : _read(s, 1)[0];
		_read(s, addrLen + 2);
	}

	static void _httpConnect(Socket s, string ip, ushort port, string user, string pwd)
	{
		string req = "CONNECT " + ip + ":" + port + " HTTP/1.1\r\nHost: " + ip + ":" + port + "\r\n";
		if (!string.IsNullOrEmpty(user))
			req += "Proxy-Authorization: Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + pwd)) + "\r\n";
		s.Send(Encoding.ASCII.GetBytes(req + "\r\n"));
		StringBuilder head = new StringBuilder();
		while (!head.ToString().EndsWith("\r\n\r\n")) head.Append((char)_read(s, 1)[0]);
		// The status code is the second space-separated token, for example "200" from "HTTP/1.1
		// 200 Connection established".
		string status = head.ToString().Split(' ')[1];
		if (status != "200") throw new Exception("http proxy: " + status);
	}
}

}
