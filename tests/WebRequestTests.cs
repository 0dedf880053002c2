/*
 * These tests run BELVONIAWebRequest and its manager on the engine's frame loop against an HTTP
 * listener inside the test process, on a random loopback port. Each test opens an EngineTestScope
 * and a LoopbackServer, starts requests and steps frames until the callbacks have run. It then
 * checks the response text, the success flag and how many requests the server received. The server
 * echoes what the client sent, so the assertions can see the URL, query and form encoding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>BELVONIAWebRequest on the frame loop against a loopback HTTP listener.</summary>
public class WebRequestTests
{
	/// <summary>Answers "GET /path" with "got /path?query", a POST with its body, and /fail with a 500.</summary>
	sealed class LoopbackServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		public readonly string Url;
		public int Requests;

		public LoopbackServer()
		{
			// The upper bound of Next is exclusive, so the port lies in 20000–59999, and each
			// server picks its own.
			int port = new System.Random().Next(20000, 60000);
			Url = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(Url);
			listener.Start();
			// Serve runs on a thread-pool task, so the constructor returns while requests are
			// answered in the background.
			Task.Run(Serve);
		}

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				// After Dispose closes the listener, GetContext throws, and returning here ends
				// the loop and the task.
				try { context = listener.GetContext(); } catch (Exception) { return; }
				// The server task increments Requests while the test thread reads it, so the
				// increment is atomic.
				Interlocked.Increment(ref Requests);
				string body = new StreamReader(context.Request.InputStream).ReadToEnd();
				string answer = context.Request.HttpMethod == "POST" ? body : "got " + context.Request.Url.PathAndQuery;
				context.Response.StatusCode = context.Request.Url.AbsolutePath == "/fail" ? 500 : 200;
				byte[] bytes = Encoding.UTF8.GetBytes(answer);
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				// Closing the response sends it and lets the client's request complete.
				context.Response.Close();
			}
		}

		public void Dispose() { listener.Close(); }
	}

	/// <summary>
	/// Creates a fresh component, lets the caller start it with a callback that records the sender,
	/// then steps frames with a bound of 100 until that callback runs. It also checks that the
	/// callback receives the same instance that was started.
	/// </summary>
	static BELVONIAWebRequest Run(Action<BELVONIAWebRequest, BELVONIAWebRequest.OnWebRequestDelegate> start)
	{
		BELVONIAWebRequest request = new GameObject("request").AddComponent<BELVONIAWebRequest>();
		BELVONIAWebRequest completed = null;
		start(request, sender => completed = sender);
		Assert.True(EngineTestScope.RunUntil(() => completed != null, 100));
		Assert.Same(request, completed);
		return completed;
	}

	[Fact]
	public void GetWithParametersDeliversTheResponseToTheCallback()
	{
		using (new EngineTestScope())
		using (LoopbackServer server = new LoopbackServer())
		{
			Dictionary<string, string> query = new Dictionary<string, string> { { "id", "7" } };
			// The echo "got /messages?id=7" shows that the dictionary was appended to the URL as a
			// query string.
			BELVONIAWebRequest done = Run((r, cb) => r.StartWebResquest(server.Url + "messages", cb, BELVONIAWebRequest.WebRequestMethod.Get, query));
			Assert.True(done.IsSuccessful);
			Assert.Equal("got /messages?id=7", done.Respose);
		}
	}

	[Fact]
	public void PostSendsTheFormFields()
	{
		using (new EngineTestScope())
		using (LoopbackServer server = new LoopbackServer())
		{
			Dictionary<string, string> form = new Dictionary<string, string> { { "name", "bear" }, { "score", "300" } };
			BELVONIAWebRequest done = Run((r, cb) => r.StartWebResquest(server.Url + "scores", cb, BELVONIAWebRequest.WebRequestMethod.Post, form));
			Assert.True(done.IsSuccessful);
			// The POST echo shows the form body encoded in dictionary insertion order, joined by
			// '&'.
			Assert.Equal("name=bear&score=300", done.Respose);
		}
	}

	[Fact]
	public void AnErrorStatusIsAFailure()
	{
		using (new EngineTestScope())
		using (LoopbackServer server = new LoopbackServer())
		{
			BELVONIAWebRequest done = Run((r, cb) => r.StartWebResquest(server.Url + "fail", cb));
			Assert.False(done.IsSuccessful);
			// The server still sends "got /fail" with the 500, so an empty Respose shows that a
			// failed request reports no body.
			Assert.Equal("", done.Respose);
			Assert.StartsWith("500", done.WWWRequest.error);
		}
	}

	[Fact]
	public void RetriesRepeatOnlyAFailedRequestBeforeTheSingleCallback()
	{
		using (new EngineTestScope())
		using (LoopbackServer server = new LoopbackServer())
		{
			foreach (string path in new[] { "fail", "scores" })
			{
				// Both paths share one server, so the count is measured as a difference from this
				// snapshot.
				int calls = 0, before = server.Requests;
				bool fails = path == "fail";
				BELVONIAWebRequest request = new GameObject("request").AddComponent<BELVONIAWebRequest>();
				request.StartWebResquest(server.Url + path, sender => calls++, 2);
				Engine.RunFrames(20);
				Assert.Equal(1, calls);
				// With 2 retries, "fail" reaches the server 1 + 2 = 3 times, while "scores"
				// succeeds on its first attempt and is sent once.
				Assert.Equal(fails ? 3 : 1, server.Requests - before);
				Assert.Equal(!fails, request.IsSuccessful);
			}
		}
	}

	[Fact]
	public void TheManagerStartsEachQueuedRequestOnceAndReportsAllCompleteAfterTheLast()
	{
		using (new EngineTestScope())
		using (LoopbackServer server = new LoopbackServer())
		{
			List<string> done = new List<string>();
			BELVONIAWebRequestManager manager = BELVONIAWebRequestManager.Instance;
			manager.MaximunRequestPerTime = 2;
			manager.OnAllRequestsCompleted = sender => done.Add("all");
			foreach (string path in new[] { "a", "b", "c" })
				manager.StartWebResquest(server.Url + path, sender => done.Add(sender.Respose));
			Assert.True(EngineTestScope.RunUntil(() => done.Contains("all"), 100));
			// The extra frames after "all" let any duplicate start show up in the request count.
			Engine.RunFrames(20);
			Assert.Equal(3, server.Requests);
			// With two requests allowed at once, "c" waits for a free slot, and the callbacks
			// still arrive in queue order, with "all" last.
			Assert.Equal(new[] { "got /a", "got /b", "got /c", "all" }, done);
		}
	}

	[Fact]
	public void ASynchronousRequestCallsBackOnceBeforeItReturns()
	{
		using (new EngineTestScope())
		using (LoopbackServer server = new LoopbackServer())
		{
			int calls = 0;
			BELVONIAWebRequest request = new GameObject("request").AddComponent<BELVONIAWebRequest>();
			request.Initialize(server.Url + "scores", sender => calls++, 0);
			// The callback runs inside this call, and the five frames that follow show no second
			// callback and no second send.
			request.StartSynchronousRequest();
			Assert.Equal(1, calls);
			Engine.RunFrames(5);
			Assert.Equal(1, calls);
			Assert.Equal(1, server.Requests);
		}
	}

	[Fact]
	public void ASynchronousRequestAddedAtTheLimitIsDoneWhenItReturns()
	{
		using (new EngineTestScope())
		using (LoopbackServer server = new LoopbackServer())
		{
			List<string> done = new List<string>();
			BELVONIAWebRequestManager manager = BELVONIAWebRequestManager.Instance;
			manager.MaximunRequestPerTime = 1;
			manager.StartWebResquest(server.Url + "a", sender => done.Add(sender.Respose));
			manager.StartSynchronousWebResquest(server.Url + "b", sender => done.Add(sender.Respose), null, null);
			// The limit of 1 is already taken by "a", yet "b" completes before
			// StartSynchronousWebResquest returns, so the synchronous call is not held in the
			// queue.
			Assert.Equal(new[] { "got /b" }, done);
			Assert.True(EngineTestScope.RunUntil(() => done.Count == 2, 100));
			Engine.RunFrames(20);
			Assert.Equal(2, server.Requests);
			Assert.Equal(new[] { "got /b", "got /a" }, done);
		}
	}
}
