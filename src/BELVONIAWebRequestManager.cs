/*
 * Keeps one persistent manager that creates web request components on its own game object, queues
 * them and runs at most MaximunRequestPerTime at once. Each started request gets the manager's
 * completion handler appended after the caller's own callback. When that handler fires, the
 * request leaves both lists and is destroyed, and then either the next unstarted request starts
 * or, with the queue empty, OnAllRequestsCompleted fires. Synchronous requests bypass the limit
 * and finish before their start call returns.
 */
using System.Collections.Generic;
using UnityEngine;

public class BELVONIAWebRequestManager : MonoBehaviour {

	public delegate void OnAllRequestCompleteDelegate(BELVONIAWebRequestManager sender);
	
	
	/// <summary>
	/// Set only by Instance; HasRequests reads it without creating a manager.
	/// </summary>
	static BELVONIAWebRequestManager instance = null;
	
	/// <summary>
	/// Holds waiting and running requests alike; _startedRequests is the running subset.
	/// </summary>
	List<BELVONIAWebRequest> _requestsQueue = new List<BELVONIAWebRequest>();
	List<BELVONIAWebRequest> _startedRequests = new List<BELVONIAWebRequest>();
	OnAllRequestCompleteDelegate _onAllRequestsCompleted;
	
	int _maximunRequestPerTime = 1;
	
	#region Getters & Setters
	public static bool HasRequests
	{
		// Returns false when no manager exists, instead of creating one.
		get { return instance != null && (instance._requestsQueue.Count > 0 || instance._startedRequests.Count > 0); }
	}
	
	public static BELVONIAWebRequestManager Instance
	{
		get
		{
			if(instance == null)
			{
				// Created lazily on first access and kept across scene loads, so queued requests
				// survive a scene change.
				GameObject gameObject = new GameObject(typeof(BELVONIAWebRequestManager).Name);
				instance = gameObject.AddComponent(typeof(BELVONIAWebRequestManager)) as BELVONIAWebRequestManager;
				DontDestroyOnLoad(gameObject);
			}
			return instance; 
		}
	}
	
	public OnAllRequestCompleteDelegate OnAllRequestsCompleted
	{
		get{return _onAllRequestsCompleted;}
		set {_onAllRequestsCompleted = value;}
	}
	
	public int MaximunRequestPerTime
	{
		get{return _maximunRequestPerTime;}
		// With the default of 1, requests run one at a time; a value of 0 or below lets no
		// asynchronous request start.
		set{ _maximunRequestPerTime = value;}
	}
	#endregion
	
	#region Initialize a web request
	
	/// <summary>
	/// Starts a put object web request.
	/// </summary>
	/// <param name="awsID">AWS access key id.</param>
	public FPLS3Conector StartS3PutObjectWebRequest(string awsID, string secretAccesskey, string bucket, string objectName, string contentType, string acl, byte[] objectBytes, FPLS3Conector.OnS3RequestDelegate onS3RequestComplete)
	{
		// The connector is a component on the manager's game object, so its Update runs there; it
		// is queued, not necessarily started, when returned.
		FPLS3Conector webRequest = gameObject.AddComponent(typeof(FPLS3Conector)) as FPLS3Conector;
		
		webRequest.Initialize(awsID, secretAccesskey, bucket, objectName, contentType, acl, objectBytes, onS3RequestComplete);
		AddWebResquest(webRequest);
		
		return webRequest;
	}
	
	/// <summary>
	/// Starts the get object web request.
	/// </summary>
	public FPLS3Conector StartS3GetObjectWebRequest(string bucket, string objectName, FPLS3Conector.OnS3RequestDelegate onS3RequestComplete)
	{
		FPLS3Conector webRequest = gameObject.AddComponent(typeof(FPLS3Conector)) as FPLS3Conector;
		
		webRequest.Initialize(bucket, objectName, onS3RequestComplete);
		AddWebResquest(webRequest);
		
		return webRequest;
	}
	
	public BELVONIAWebRequest StartWebResquest(string url, BELVONIAWebRequest.OnWebRequestDelegate onRequestComplete)
	{
		return StartWebResquest(url, onRequestComplete, 0);
	}
	
	public BELVONIAWebRequest StartWebResquest(string url, BELVONIAWebRequest.OnWebRequestDelegate onRequestComplete, int retries)
	{
		BELVONIAWebRequest webRequest = gameObject.AddComponent(typeof(BELVONIAWebRequest)) as BELVONIAWebRequest;
		
		webRequest.Initialize(url, onRequestComplete, retries);
		AddWebResquest(webRequest);

		return webRequest;
	}
	
	public BELVONIAWebRequest StartWebResquest(string url, BELVONIAWebRequest.OnWebRequestDelegate onRequestComplete, BELVONIAWebRequest.WebRequestMethod requesMethod, Dictionary<string, string> parameters)
	{
		return StartWebResquest(url, onRequestComplete, requesMethod, parameters, 0);
	}
	
	public BELVONIAWebRequest StartWebResquest(string url, BELVONIAWebRequest.OnWebRequestDelegate onRequestComplete, BELVONIAWebRequest.WebRequestMethod requesMethod, Dictionary<string, string> parameters, int retries)
	{
		BELVONIAWebRequest webRequest = gameObject.AddComponent(typeof(BELVONIAWebRequest)) as BELVONIAWebRequest;
		
		webRequest.Initialize(url, onRequestComplete, requesMethod, parameters, retries);
		AddWebResquest(webRequest);

		return webRequest;
	}
	
	public BELVONIAWebRequest StartWebResquest(string url, BELVONIAWebRequest.OnWebRequestDelegate onRequestComplete, WWWForm postParameters)
	{
		return StartWebResquest(url, onRequestComplete, postParameters, 0);
	}
	
	public BELVONIAWebRequest StartSynchronousWebResquest(string url, BELVONIAWebRequest.OnWebRequestDelegate onRequestComplete,  WWWForm postParameters, object customTag)
	{
		BELVONIAWebRequest webRequest = gameObject.AddComponent(typeof(BELVONIAWebRequest)) as BELVONIAWebRequest;
		webRequest.customTag = customTag;
		// The caller's callback runs and the request is handed to Destroy inside AddWebResquest,
		// before this method returns it.
		webRequest.Initialize(url, onRequestComplete, postParameters, 0);
		AddWebResquest(webRequest, true);
		return webRequest;
	}
	
	public BELVONIAWebRequest StartWebResquest(string url, BELVONIAWebRequest.OnWebRequestDelegate onRequestComplete, WWWForm postParameters, int retries)
	{
		BELVONIAWebRequest webRequest = gameObject.AddComponent(typeof(BELVONIAWebRequest)) as BELVONIAWebRequest;
		
		webRequest.Initialize(url, onRequestComplete, postParameters, retries);
		AddWebResquest(webRequest);
		
		return webRequest;
	}
	#endregion
	
	public void AddWebResquest(BELVONIAWebRequest webRequest)
	{
		AddWebResquest(webRequest, false);
	}
	
	public void AddWebResquest(BELVONIAWebRequest webRequest, bool synchronous)
	{
		// Every request enters the queue first; requests started here stay in it until they
		// complete, so the queue counts both waiting and running ones. A synchronous request
		// starts at once, as its caller waits for it.
		_requestsQueue.Add(webRequest);
		
		// A synchronous request starts even when the limit is reached, so the started count can
		// briefly exceed the maximum.
		if(synchronous || _startedRequests.Count < _maximunRequestPerTime)
		{
			StartWebRequest(webRequest, synchronous);
		}
	}
	
	void StartWebRequest(BELVONIAWebRequest webRequest)
	{
		StartWebRequest(webRequest, false);
	}
	
	void StartWebRequest(BELVONIAWebRequest webRequest, bool synchronous)
	{
		// Appended with +=, so it runs after the callback given to Initialize, and the caller's
		// callback still sees a live request.
		webRequest.OnRequestComplete += OnRequestCompleteDelegate;
		_startedRequests.Add(webRequest);
		if(synchronous)
		{
			webRequest.StartSynchronousRequest();
		}
		else
		{
			webRequest.StartRequest();
		}
	}
	
	void OnRequestCompleteDelegate(BELVONIAWebRequest sender)
	{
		_startedRequests.Remove(sender);
		_requestsQueue.Remove(sender);
		
		// Destroy removes only the request component; the manager's game object stays.
		Destroy(sender);
		if(_requestsQueue.Count == 0)
		{
			if(_onAllRequestsCompleted != null)
				_onAllRequestsCompleted(this);
		}
		else if(_startedRequests.Count < _requestsQueue.Count && _startedRequests.Count < _maximunRequestPerTime)
		{
			// Starts the first queued request not started yet; it stays in the queue until it
			// completes.
			BELVONIAWebRequest nextRequest = _requestsQueue.Find(request => !_startedRequests.Contains(request));
			// Take the default limit of 1 with three requests queued: when the first finishes, two
			// remain queued and none are started, so the second starts here.
			StartWebRequest(nextRequest);
		}
	}
	
	/// <summary>
	/// Cancel fires no callback, so neither the requests' callbacks nor OnAllRequestsCompleted run
	/// for cancelled requests.
	/// </summary>
	public void CancelAllRequests()
	{
		// The queue holds the started requests as well as the waiting ones; all are cancelled and
		// destroyed.
		foreach(BELVONIAWebRequest webRequest in _requestsQueue)
		{
			webRequest.Cancel();
			Destroy(webRequest);
		}
		// Cleared only after the loop, since changing _requestsQueue during the foreach would
		// throw.
		_startedRequests.Clear();
		_requestsQueue.Clear();
	}
}
