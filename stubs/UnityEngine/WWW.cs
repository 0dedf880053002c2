// Stand-in for the Unity engine's WWW and WWWForm: real HTTP through HttpClient (which honours http_proxy).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed partial class WWW : IDisposable
	{
		static HttpClient client;
		static string clientProxy;

		/// <summary>One client per value of http_proxy, read at each request (loopback addresses go direct).</summary>
		static HttpClient Client()
		{
			string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY");
			if (client == null || proxy != clientProxy)
			{
				HttpClientHandler handler = new HttpClientHandler();
				handler.UseProxy = !string.IsNullOrEmpty(proxy);
				if (handler.UseProxy) handler.Proxy = new WebProxy(proxy, true);
				client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) };
				clientProxy = proxy;
			}
			return client;
		}

		readonly string address;
		readonly Task<HttpResponseMessage> request;
		byte[] body;
		string failure;
		bool finished;

		public WWW(string url) : this(url, (WWWForm)null) { }

		public WWW(string url, WWWForm form)
		{
			address = url;
			try
			{
				request = form == null ? Client().GetAsync(url) : Client().PostAsync(url, form.ToContent());
			}
			catch (Exception e)
			{
				failure = e.Message;
				finished = true;
			}
		}

		public string url { get { return address; } }

		public bool isDone
		{
			get
			{
				if (!finished && request.IsCompleted) Complete();
				return finished;
			}
		}

		public float progress { get { return isDone ? 1f : 0f; } }
		public float uploadProgress { get { return isDone ? 1f : 0f; } }

		/// <summary>Null when the request succeeded; the status line or the failure otherwise.</summary>
		public string error { get { return isDone ? failure : null; } }

		public byte[] bytes { get { return isDone && body != null ? body : new byte[0]; } }

		public string text { get { return isDone && body != null ? Encoding.UTF8.GetString(body) : ""; } }

		/// <summary>Blocks until the response is in: a coroutine yielding on this resumes in the next frame with the answer.</summary>
		internal void WaitForCompletion()
		{
			if (finished) return;
			try { request.Wait(); } catch (Exception) { }
			Complete();
		}

		void Complete()
		{
			if (finished) return;
			finished = true;
			if (request.IsFaulted || request.IsCanceled)
			{
				Exception e = request.Exception == null ? null : request.Exception.GetBaseException();
				failure = e == null ? "Request cancelled" : e.Message;
				return;
			}
			HttpResponseMessage response = request.Result;
			body = response.Content.ReadAsByteArrayAsync().Result;
			if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
		}

		/// <summary>Decodes the downloaded image (PNG) into the texture.</summary>
		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }

		public void Dispose()
		{
			if (request != null && request.IsCompleted && !request.IsFaulted && !request.IsCanceled) request.Result.Dispose();
		}
	}

	public sealed partial class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		readonly List<KeyValuePair<string, byte[]>> files = new List<KeyValuePair<string, byte[]>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public void AddBinaryData(string fieldName, byte[] contents) { files.Add(new KeyValuePair<string, byte[]>(fieldName, contents)); }

		/// <summary>URL-encoded fields, or multipart when binary data is added, as Unity sends them.</summary>
		internal HttpContent ToContent()
		{
			if (files.Count == 0) return new FormUrlEncodedContent(fields);
			MultipartFormDataContent content = new MultipartFormDataContent();
			foreach (KeyValuePair<string, string> f in fields) content.Add(new StringContent(f.Value), f.Key);
			foreach (KeyValuePair<string, byte[]> f in files) content.Add(new ByteArrayContent(f.Value), f.Key, f.Key + ".dat");
			return content;
		}
	}
}
