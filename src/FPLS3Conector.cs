/*
 * Extends the web request to reach the S3 storage service. One setup builds a signed POST form
 * that uploads bytes to a bucket; the other builds a plain GET for a bucket and object path. Each
 * setup stores the caller's S3 callback, then initialises the base request with its own upload or
 * download handler as the completion callback. When the base request ends, that handler adjusts or
 * logs the result and passes this connector to the S3 callback.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.Security.Cryptography;
using System.Xml;

public class FPLS3Conector : BELVONIAWebRequest
{

	public delegate void OnS3RequestDelegate(FPLS3Conector sender);
	/// <summary>
	/// Builds the upload policy as JSON, with conditions on the bucket and the acl, exact "eq"
	/// matches on Content-Type and key, and an expiration time.
	/// </summary>
	public struct S3Policy
	{
		const string EXPIRATION = "expiration";
		const string KEY = "$key";
		const string CONTENT_TYPE = "$Content-Type";
		const string ACL = "acl";
		const string BUCKET = "bucket";
		const string EQ_OPERATOR = "eq";
		const string CONDITIONS = "conditions";
		
		Hashtable policyObject;
		string policy;
		
		public S3Policy(DateTime expirationDate, string bucket, string acl, string contentType, string key)
		{
			// Formats as year-month-day T hours:minutes:seconds with four fractional digits and a
			// literal Z, so the value should be UTC; Initialize passes UtcNow plus one hour.
			string expirationString = expirationDate.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'ffff'Z'");
			policyObject = new Hashtable();
			
			ArrayList conditions = new ArrayList();
			
			Hashtable aclObject = new Hashtable();
			Hashtable bucketObject = new Hashtable();	
			ArrayList contenTypeObject = new ArrayList();
			ArrayList keyObject = new ArrayList();
			
			contenTypeObject.Add(EQ_OPERATOR);
			contenTypeObject.Add(CONTENT_TYPE);
			contenTypeObject.Add(contentType);
			
			keyObject.Add(EQ_OPERATOR);
			keyObject.Add(KEY);
			keyObject.Add(key);
		
			bucketObject.Add(BUCKET, bucket);
			aclObject.Add(ACL, acl);
			
			conditions.Add(bucketObject);
			conditions.Add(aclObject);
			conditions.Add(contenTypeObject);
			conditions.Add(keyObject);
						
			policyObject.Add(CONDITIONS, conditions);
			policyObject.Add(EXPIRATION, expirationString);
			policy = MiniJSON.jsonEncode(policyObject);
		}
		
		public string Policy
		{
			get{return policy;}	
		}
	}
	
	private const string S3_SERVER_URL = "https://s3.amazonaws.com";
	private OnS3RequestDelegate _onS3RequestComplete;
	private HMACSHA1 _hmacSHA1;
	
	public void StartS3PutObjectWebRequest(string awsID, string secretAccesskey, string bucket, string objectName, string contentType, string acl, byte[] objectBytes, OnS3RequestDelegate onS3RequestComplete)
	{
		Initialize(awsID, secretAccesskey, bucket, objectName, contentType, acl, objectBytes, onS3RequestComplete);
		StartRequest();
	}

	public void Initialize(string awsID, string secretAccesskey, string bucket, string objectName, string contentType, string acl, byte[] objectBytes, OnS3RequestDelegate onS3RequestComplete)
	{
		// Stored before the base Initialize runs; its Cancel resets request state but leaves this
		// field alone.
		_onS3RequestComplete = onS3RequestComplete;

		S3Policy s3Policy = new S3Policy(DateTime.UtcNow.AddHours(1), bucket, acl, contentType, objectName);
		byte[] scretKeyAsBytes = Encoding.ASCII.GetBytes(secretAccesskey);
		_hmacSHA1 = new HMACSHA1(scretKeyAsBytes);
		
		string policyAsJson = s3Policy.Policy;
		// The policy JSON is base64-encoded, then signed with HMAC-SHA1 keyed by the secret's
		// ASCII bytes over that base64 text, and the digest is base64-encoded again; both go into
		// the form.
		string policyAsBase64 = Convert.ToBase64String (Encoding.ASCII.GetBytes(policyAsJson));
		string signiture = Convert.ToBase64String (_hmacSHA1.ComputeHash(Encoding.ASCII.GetBytes(policyAsBase64)));
		
		WWWForm form = new WWWForm();
		form.AddField("key", objectName);
		form.AddField("AWSAccessKeyId", awsID);
		form.AddField("acl", acl);
		form.AddField("policy", policyAsBase64);
		form.AddField("signature", signiture);
		form.AddField("Content-Type", contentType);
		form.AddBinaryData("file", objectBytes);

		// Posts to the bucket's root path with no retries; the object name travels in the key
		// field.
		Initialize(S3_SERVER_URL + "/" + bucket + "/", OnUploadFileComplete, form, 0);
	}

	public void StartS3GetObjectWebRequest(string bucket, string objectName, OnS3RequestDelegate onS3RequestComplete)
	{
		Initialize(bucket, objectName, onS3RequestComplete);
		StartRequest();
	}

	public void Initialize(string bucket, string objectName, OnS3RequestDelegate onS3RequestComplete)
	{	
		_onS3RequestComplete = onS3RequestComplete;
		Initialize(S3_SERVER_URL + "/" + bucket + "/" + objectName, OnDownloadFileComplete, 0);
	}
	
	void OnDownloadFileComplete (BELVONIAWebRequest sender)
	{
		Debug.Log("Download Complete: " + sender.WWWRequest.url);
		// A successful transfer whose body parses as XML with an Error child is marked as failed
		// before the S3 callback runs.
		if (sender.IsSuccessful && HasTextError(sender.WWWRequest.text))
		{
			_isSuccessful = false;
		}
		
		_onS3RequestComplete(this);
	}

	void OnUploadFileComplete (BELVONIAWebRequest sender)
	{
		if(sender.WWWRequest.text == string.Empty)
		{
			Debug.Log("empty");
		}
		else if(sender.WWWRequest.text == null)
		{
			Debug.Log("null");
		}
		
		Debug.Log("OnUploadFileComplete = " + sender.IsSuccessful);
		_onS3RequestComplete(this);
	}
	
	/// <summary>
	/// Text that is not valid XML throws XmlException and counts as no error; other exceptions
	/// propagate.
	/// </summary>
	bool HasTextError(string senderResponseText)
	{
		try
		{
			FPLXML xmlResponse = new FPLXML(senderResponseText);
			return xmlResponse.Children.ContainsKey("Error");
		}
		catch (XmlException)
		{
			return false;
		}
	}
}
