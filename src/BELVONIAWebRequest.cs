using System.Collections;
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// One component runs one request at a time; calling Initialize again cancels the running one.
/// </summary>
public class BELVONIAWebRequest : MonoBehaviour {
	
	public delegate void OnWebRequestDelegate(BELVONIAWebRequest sender);
	public enum RequestState{NoStarted, Started, Ended}
	public enum WebRequestMethod{Get, Post}
	
	public object customTag;
	protected string _url;
	protected WWWForm _postParameters;
	protected WWW _wwwRequest;
	protected OnWebRequestDelegate _onRequestComplete;
	protected OnWebRequestDelegate _onProgress;
	protected string _response;
	protected RequestState _requestState;
	protected bool _isSuccessful;
	protected int _retries;
	protected int _currentRetry;
	
	#region Getters & Setters
	/// <summary>
	/// Gets the using for check content from a url request.
	/// </summary>
	/// <value>
	/// The WWW object used for check content from a url request.
	/// </value>
	public virtual WWW WWWRequest{get { return _wwwRequest; }}
	public virtual string Respose{get { return _response; }}
	public virtual bool IsSuccessful{get { return _isSuccessful; }}

	public virtual int Retries{get { return _retries; } set{_retries = value;}}
	
	public virtual OnWebRequestDelegate OnRequestComplete
	{
		get{return _onRequestComplete;}
		set
		{
			_onRequestComplete = value;
		}
	}
	
	public virtual float DowloadProgress
	{
		get{if(_wwwRequest != null){return _wwwRequest.progress;}return 0;}	
	}
	public virtual float UploadProgress
	{
		get{if(_wwwRequest != null){return _wwwRequest.uploadProgress;}return 0;}	
	}

	public OnWebRequestDelegate OnProgress{
		get { 
			return _onProgress; 
		}
		set {
			_onProgress = value; 
		}
	}
	#endregion
	
	#region Mono
	/// <summary>
	/// Completion is reported from Update, one frame after the request ends, so the callback runs
	/// on the main thread. Each Ended frame either starts one retry of a failed request or, once it
	/// succeeded or retries are used up, resets state and fires the callback once.
	/// </summary>
	protected virtual void Update()
	{
		switch (_requestState)
		{
		case RequestState.Started:
			if (_onProgress != null)
				_onProgress(this);
			break;
		case RequestState.Ended:
			// With Retries = 2 a failing request is tried up to three times; a successful one is
			// not retried.
			if (!_isSuccessful && _retries > _currentRetry)
			{
				Retry();
			}
			else
			{
				_requestState = RequestState.NoStarted;
				_currentRetry = 0;
				if (_onRequestComplete != null)
					_onRequestComplete(this);
			}
			break;
		}		
	}
	#endregion
	
	/// <summary>
	/// Check if WWW request Is succesful or not.
	/// </summary>
	/// <returns><c>True</c> if Is successful, <c>false</c> otherwise.</returns>
	/// <param name="request">Request.</param>
	public static bool IsRequestSuccessful(WWW request)
	{
		// Null text counts as failure even with no error set.
		return request.isDone && request.error == null && request.text != null;
	}
	
	IEnumerator StartWebRequestAsynchronous()
	{
		CreateWebRequest();
		yield return _wwwRequest;
		EndWebRequest();
	}
	
	void CreateWebRequest()
	{
		LogMessage("Starting request " + _url);
		if(_wwwRequest != null)
			_wwwRequest.Dispose();
		if(_postParameters != null)
		{
			_wwwRequest = new WWW(_url, _postParameters);
		}
		else
		{
			_wwwRequest = new WWW(_url);
		}
		
		_requestState = RequestState.Started;
	}
	
	protected virtual void EndWebRequest()
	{
		_isSuccessful = IsRequestSuccessful(_wwwRequest);
		if(_isSuccessful)
		{
			LogMessage("Successful Request");
			LogMessage("Request response = " + _wwwRequest.text);
			_response = _wwwRequest.text;
		}
		else if(_wwwRequest.error != null)
		{
			LogMessage("Error requesting url = " + _wwwRequest.url + " error = " + _wwwRequest.error);
		}
		else
		{
			LogMessage("Unknown request error occurred url = " + _wwwRequest.url);
		}
		
		_requestState = RequestState.Ended;
	}
	
	protected virtual void LogMessage(string message)
	{
		Debug.Log(message);
	}
	
	#region Util methods that encapsulate initialization and start of url requests.
	public virtual void StartWebResquest(string url, OnWebRequestDelegate onRequestComplete)
	{
		StartWebResquest(url, onRequestComplete, 0);
	}
	
	public virtual void StartWebResquest(string url, OnWebRequestDelegate onRequestComplete, int retries)
	{
		Initialize(url, onRequestComplete, retries);
		StartRequest();
	}
	
	public virtual void StartWebResquest(string url, OnWebRequestDelegate onRequestComplete, WebRequestMethod requesMethod, Dictionary<string, string> parameters)
	{
		StartWebResquest(url, onRequestComplete, requesMethod, parameters, 0);
	}
	
	public virtual void StartWebResquest(string url, OnWebRequestDelegate onRequestComplete, WebRequestMethod requesMethod, Dictionary<string, string> parameters, int retries)
	{
		Initialize(url, onRequestComplete, requesMethod, parameters, retries);
		StartRequest();
	}
	
	public virtual void StartWebResquest(string url, OnWebRequestDelegate onRequestComplete, WWWForm postParameters)
	{
		StartWebResquest(url, onRequestComplete, postParameters, 0);
	}
	
	public virtual void StartWebResquest(string url, OnWebRequestDelegate onRequestComplete, WWWForm postParameters, int retries)
	{
		Initialize(url, onRequestComplete, postParameters, retries);
		StartRequest();
	}
	#endregion
	
	#region Initialize & Starts the request
	
	public virtual void Initialize(string url, OnWebRequestDelegate onRequestComplete, int retries)
	{
		Initialize(url, onRequestComplete, null, retries);
	}
	
	public virtual void Initialize(string url, OnWebRequestDelegate onRequestComplete, WebRequestMethod requesMethod, Dictionary<string, string> parameters, int retries)
	{
		switch (requesMethod)
		{
			case WebRequestMethod.Get:
				if(parameters != null)
				{
					foreach(KeyValuePair<string,string> parameter in parameters)
					{
						// Parameters are appended without URL encoding, so values must already be
						// safe in a query string.
						if(url.Contains("?"))
						{
							url = url + "&" + parameter.Key + "=" + parameter.Value;
						}
						else
						{
							url = url + "?" + parameter.Key + "=" + parameter.Value;
						}
					}
				}
				
				Initialize(url, onRequestComplete, null, retries);
				break;
				
			case WebRequestMethod.Post:
				WWWForm form = new WWWForm();
				if(parameters != null)
				{
					foreach(KeyValuePair<string,string> parameter in parameters)
					{
						form.AddField(parameter.Key, parameter.Value);
					}
				}
				Initialize(url, onRequestComplete, form, retries);
				break;
		}
	}
	
	public virtual void Initialize(string url, OnWebRequestDelegate onRequestComplete, WWWForm postParameters, int retries)
	{
		// Cancel resets the retry count, so retries must be set after it, as done below.
		Cancel();
		_url = url;
		this._onRequestComplete = onRequestComplete;
		this._postParameters = postParameters;
		_retries = retries;
	}
	
	public virtual void StartRequest()
	{
		StartCoroutine(StartWebRequestAsynchronous());
	}
	
	/// <summary>
	/// Blocks the calling thread until done and fires the callback directly, skipping the retry
	/// logic in Update; the state is reset first, so Update does not fire it again.
	/// </summary>
	public virtual void StartSynchronousRequest()
	{
		CreateWebRequest();
		while(!_wwwRequest.isDone){}
		EndWebRequest();
		_requestState = RequestState.NoStarted;
		if (_onRequestComplete != null)
			_onRequestComplete(this);
	}
	#endregion
	
	/// <summary>
	/// Cancel the web request.
	/// </summary>
	public virtual void Cancel()
	{
		// Stopping coroutines drops any pending request, so no later Ended state fires the
		// callback.
		StopAllCoroutines();
		
		_requestState = RequestState.NoStarted;
		_isSuccessful = false;
		_response = string.Empty;
		
		_postParameters = null;
		_url = string.Empty;
		if(_wwwRequest != null)
			_wwwRequest.Dispose();
		_wwwRequest = null;
		
		_retries = 0;
		_currentRetry = 0;
	}
	
	protected virtual void Retry()
	{
		_currentRetry++;
		LogMessage("Current Retry = " + _currentRetry);
		StartRequest();
	}
}
