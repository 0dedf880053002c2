using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// Test helper: a loopback HTTP listener that stands where the message channel server and the image host are. The
/// code asks fixed hosts, so a test points http_proxy at this listener (Proxy). Each request gets the next queued
/// answer (null: a 500 status). The listener takes proxy-form requests, which name a foreign host, and so is a plain
/// socket on 127.0.0.1 rather than an HttpListener (which would have to listen on every address to take them).
/// </summary>
public sealed class LoopbackChannel
{
	public static readonly LoopbackChannel Instance = new LoopbackChannel();

	public readonly ConcurrentQueue<byte[]> Answers = new ConcurrentQueue<byte[]>();
	readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
	volatile string _lastRequest;

	/// <summary>The target of the last request, e.g. "http://messages.example/rest/...".</summary>
	public string LastRequest { get { return _lastRequest; } }

	/// <summary>The value of http_proxy that sends requests here.</summary>
	public string Proxy { get { return "http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port; } }

	LoopbackChannel()
	{
		_listener.Start();
		Thread thread = new Thread(Accept);
		thread.IsBackground = true;
		thread.Start();
	}

	void Accept()
	{
		while (true)
		{
			try
			{
				Answer(_listener.AcceptTcpClient());
			}
			catch (IOException)
			{
			}
		}
	}

	void Answer(TcpClient connection)
	{
		using (TcpClient client = connection)
		using (NetworkStream stream = client.GetStream())
		{
			StreamReader reader = new StreamReader(stream, Encoding.ASCII, false, 1024, true);
			string[] requestLine = (reader.ReadLine() ?? "").Split(' ');
			while (!string.IsNullOrEmpty(reader.ReadLine())) { }
			_lastRequest = requestLine.Length > 1 ? requestLine[1] : "";

			byte[] body;
			if (!Answers.TryDequeue(out body)) body = null;
			string status = body == null ? "500 Internal Server Error" : "200 OK";
			body = body ?? new byte[0];
			byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(head, 0, head.Length);
			stream.Write(body, 0, body.Length);
		}
	}
}
