using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

/// <summary>
/// Test helper: a loopback HTTP listener that stands where the message channel server and the image host are. The
/// code asks fixed hosts, so http_proxy points every request of the test process at this listener (loopback
/// addresses excepted, see no_proxy). HttpClient reads http_proxy once per process, so this is set as the test
/// assembly loads. Each request gets the next queued answer (null: a 500 status); the listener takes proxy-form
/// requests, which name a foreign host, and so is a plain socket on 127.0.0.1 rather than an HttpListener.
/// </summary>
public sealed class LoopbackChannel
{
	public static LoopbackChannel Instance { get; private set; }

	public readonly ConcurrentQueue<byte[]> Answers = new ConcurrentQueue<byte[]>();
	readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
	volatile string _lastRequest;

	/// <summary>The target of the last request, e.g. "http://messages.example/rest/...".</summary>
	public string LastRequest { get { return _lastRequest; } }

	[ModuleInitializer]
	internal static void PointHttpProxyAtLoopback()
	{
		Instance = new LoopbackChannel();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)Instance._listener.LocalEndpoint).Port);
		Environment.SetEnvironmentVariable("no_proxy", "127.0.0.1,localhost");
	}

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
