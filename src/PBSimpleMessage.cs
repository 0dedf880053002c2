/*
 * Shows a downloaded image whose clickable areas either close it or open a URL. After the message
 * is built from payload data, LoadMessageData fetches the image from the cache or the web, builds
 * a hidden sprite, maps each click area onto it and reports back through a callback.
 * ShouldBeDisplayed requires that the message has not expired, that a sprite exists, that the
 * trigger event matches and that enough time has passed since one shared PlayerPrefs timestamp.
 * Display shows the sprite and sets the static UI-disable flag, CloseMessage undoes that, and
 * Cleanup destroys what the sprite created.
 */
using UnityEngine;
using System.Collections;
using System;  
using System.Collections.Generic;
/// <summary>
/// Message that defines and image to be displayed associated with one or multiple ClickTargetAreas 
/// (i.e. clickable areas that will when clicked, open a URL or simply close the message)
/// </summary>
public class PBSimpleMessage : PBMessage  
{
	// Z position where the simple message should be seen. Since it happens live, it is preferable to have a sratch z position so 
	// as we know where it will be.
	
	private const float SIMPLE_MESSAGE_Z_POSITION = -5.5f;
	
	private PBMessage.PBMessageEvent _displayMessageEvent;
	
	private string _imageURL;
	private List<PBClickTargetArea> _clickTargets;
	
	private string _messageId;
	private BELVONIASprite _messageDisplaySprite;
	
	
	public PBSimpleMessage(string json)
	{
		Hashtable table = MiniJsonExtensions.hashtableFromJson(json);
		string name = table["name"] as string;
		PBMessageEnvelope envelope = PBMessageEnvelope.CreateFromHashTable(table["envelope"] as Hashtable);
		string payloadString = table["payload"] as string;
		Hashtable payloadData = MiniJsonExtensions.hashtableFromJson(payloadString);

		_name = name; 
		_envelope = envelope;
		ConstructWithData(name, envelope, payloadData);
	}

	public PBSimpleMessage(string name, PBMessageEnvelope envelope, Hashtable payloadData) : base(name, envelope)
	{
		ConstructWithData(name, envelope, payloadData);
	}

	public List<PBClickTargetArea> ClickTargets
	{
		get { return _clickTargets; }
	}

	public string ImageURL
	{
		get { return _imageURL; }
	}

	public BELVONIASprite MessageDisplaySprite
	{
		get { return _messageDisplaySprite; }
		set { _messageDisplaySprite = value; }
	}

	public PBMessage.PBMessageEvent DisplayMessageEvent
	{
		get { return _displayMessageEvent; }
	}

	public string MessageId
	{
		get	{ return _messageId; }
		set	{ _messageId = value; }
	}

	private void ConstructWithData(string name, PBMessageEnvelope envelope, Hashtable payloadData)
	{
		_shouldBeStoredLocally = true;
		_clickTargets = new List<PBClickTargetArea>();

		_displayImmediately = false;
		
		try
		{
			// Missing keys give null strings, which map to UNKNOWN frequency and NONE event. A
			// missing click_targets list throws in the foreach, and the catch leaves whatever
			// targets were added before the failure.
			_messageId = payloadData["id"] as string;
			_messageDisplayFrequency = PBMessage.GetFrequencyFromString(payloadData["max_freq"] as string);
			_displayMessageEvent = PBMessage.GetEventFromString(payloadData["trigger"] as string);
			_imageURL = payloadData["image_url"] as string;
			
			_clickTargets = new List<PBClickTargetArea>();
			ArrayList targetCollection = payloadData["click_targets"] as ArrayList;
			foreach (Hashtable area in targetCollection)
			{
				_clickTargets.Add(PBClickTargetArea.CreateFromHashTable(area));
			}
		}
		catch(Exception e)
		{
			Debug.LogError("Unexpected format in hash table: " + e.ToString());
		}
	}
	
	/// <summary>
	/// UNKNOWN actions are only logged, so the message stays up. A URL action opens the link and
	/// then closes the message.
	/// </summary>
	public void HandleAction(PBClickTargetArea area)
	{
		switch (area.Action)
		{	
		case PBClickTargetArea.PBClickAreaAction.CLOSE:
			
			Debug.Log("close action");
			CloseMessage();
			break;
			
		case PBClickTargetArea.PBClickAreaAction.URL:
			
			Debug.Log ("url action");
			Application.OpenURL(area.ActionURL);
			CloseMessage();
			break;
			
		default:
			Debug.Log ("unknown action");
			break;
		}
	}
	
	/// <summary>
	/// Reverses Display: it hides the sprite, deactivates the click areas and clears the static
	/// flags so other UI responds again. It reads the sprite, so it expects one to exist.
	/// </summary>
	private void CloseMessage()
	{
		
		_messageDisplaySprite.IsVisible = false;
		ToggleActiveClickAreas(false);
		MessageListener.DisplayingMessage = false;
		
		FPLUIComponent.AreAllComponentsDisabled = false;
		
		
	}
	

	
	public void SetImageSize(Vector3 size)
	{
		foreach(PBClickTargetArea area in _clickTargets)
		{
			area.BaseImageSize = size;
		}
	}
	
	public void ToggleActiveClickAreas(bool toggle)
	{
		foreach(PBClickTargetArea area in _clickTargets)
		{
			area.IsActive = toggle;
		}
	}
	
	public void UpdateClickAreas(Rect parentRect)
	{
		foreach(PBClickTargetArea area in _clickTargets)
		{
			area.UpdateBoundsRelativeToRect(parentRect);
		}
	}
	
	/// <summary>
	/// The callback is held in a field and cleared after its single call, so it fires once per load
	/// whichever path finishes. The cache lookup uses MessageId and the download uses ImageURL.
	/// </summary>
	public override void LoadMessageData(OnMessageDataLoaded callback)
	{
		_OnDataLoaded = callback;
		
		if(MessageImageCache.Instance.isStored(MessageId))
		{
			Debug.Log("Is cached... loading from cache");
			MessageImageCache.Instance.loadTexture(MessageId, OnImageLoadComplete);
		}
		else
		{
		BELVONIAWebRequestManager.Instance.StartWebResquest(ImageURL, OnImageRequestComplete);
		}
		
	}
	
	private void OnImageLoadComplete(Texture2D texture)
	{
		PolarBowlerUtils.PrintMessage("Load complete!");
		
		if (texture != null) 
		{
			CreateMessageSpriteFromTexture(texture, this);
		} 
		else 
		{
			PolarBowlerUtils.PrintWarning("The texture returned is null, could not load the message sprite");
			MessageDisplaySprite = null;
		}
		
		if(_OnDataLoaded != null)
		{
			_OnDataLoaded(this);
			_OnDataLoaded = null;
		}
	}
	
	private void OnImageRequestComplete(BELVONIAWebRequest sender)
	{		
		if(sender.IsSuccessful)
		{
			WWW request = sender.WWWRequest;
			Texture2D texture = new Texture2D(1,1);
			request.LoadImageIntoTexture(texture);
			
			// Stored while the texture is still readable, because Apply(false, true) below drops
			// its CPU-side copy.
			MessageImageCache.Instance.storeImage(MessageId, texture);
			
			texture.Apply(false, true); // Do not make the texture readable.

			request.Dispose(); // Release the buffer

			CreateMessageSpriteFromTexture(texture, this);
			
			if(_OnDataLoaded != null)
			{
				_OnDataLoaded(this);
				_OnDataLoaded = null;
			}
		}
		else
		{
			// On failure the sprite stays null, which ShouldBeDisplayed later treats as not
			// showable. The callback still fires so the caller is not left waiting.
			PolarBowlerUtils.PrintWarning("The image of the message could not be loaded. Error: " + sender.WWWRequest.error);
			sender.WWWRequest.Dispose(); // Release the buffer
			MessageDisplaySprite = null;
			
			if(_OnDataLoaded != null)
			{
				_OnDataLoaded(this);
				_OnDataLoaded = null;
			}
		}
	}
	
	private void CreateMessageSpriteFromTexture(Texture2D messageTexture, PBSimpleMessage message)
	{
		Material material = new Material(Shader.Find("tk2d/BlendVertexColor"));
		material.mainTexture = messageTexture;
		BELVONIATexture belvoniaTexture = BELVONIATexture.GetTextureFromMaterial(material);
		
		BELVONIASprite spr = FPLUIUtils.GetNewBELVONIASprite();
		var pos = spr.transform.position;
		pos.z = SIMPLE_MESSAGE_Z_POSITION;
		spr.transform.position = pos;
		spr.name = "promo_sprite";
		
		BELVONIASpriteDefinition spriteDef = null;
		if(belvoniaTexture.sprites.Count > 0)
		{
			spriteDef = belvoniaTexture.sprites[0];
		}
		
		// The first sprite definition's pixel size becomes every click area's base size. It must
		// be set before UpdateClickAreas, whose scaling divides by it.
		Vector3 size = new Vector3(spriteDef.textureRect.width, spriteDef.textureRect.height, 0);
		
		message.SetImageSize(size);
		
		spr.Texture = belvoniaTexture;
		
		spr.gameObject.layer = LayerMask.NameToLayer ("UI");
		
		// Built hidden; Display is what makes it visible.
		spr.IsVisible = false;
		
		message.UpdateClickAreas(spr.GetUnityScreenBounds());
		
		message.MessageDisplaySprite = spr;
	}
	
	public override bool ShouldBeDisplayed (PBMessage.PBMessageEvent currentEvent)
	{
		bool displayMessage = false;
		
		// A message whose image did not load has no sprite to show, so it does not take the display.
		if(base.ShouldBeDisplayed(currentEvent) && _messageDisplaySprite != null)
		{
			if(currentEvent == _displayMessageEvent)
			{
				// All simple messages share this timestamp key, so showing any one of them
				// restarts the frequency window for the others. While no key exists, the first
				// matching message shows.
				if(!PlayerPrefs.HasKey("LastSimpleMessageDate"))
				{
					displayMessage = true;
				}
				else
				{
					DateTime currentDate = DateTime.Now;
					string last = PlayerPrefs.GetString("LastSimpleMessageDate");
					
					long lastTicks = long.Parse(last);
					DateTime lastDate = new DateTime(lastTicks);
					
					TimeSpan timeSpan = currentDate - lastDate;
					
					// Example: a DAILY message last shown 30 hours ago gives span.Days of 1 and
					// shows. ONCE or UNKNOWN frequency never passes once the key exists.
					displayMessage = isTimeSpanCompleted(timeSpan);
				}
			}
			else
			{
				PolarBowlerUtils.PrintMessage("Event " + currentEvent + " does not match the message event: " + _displayMessageEvent + ". The message will not show up" );
			}
		}

		return displayMessage;
	}

	public override void Display ()
	{
		Debug.Log("display of simple message");

		if (_messageDisplaySprite != null) 
		{
			// Stored as local-time ticks to match the DateTime.Now that ShouldBeDisplayed
			// subtracts from.
			DateTime currentDate = DateTime.Now;
			long ticks = currentDate.Ticks;
			PlayerPrefs.SetString("LastSimpleMessageDate", ticks.ToString());

			_messageDisplaySprite.IsVisible = true;
			ToggleActiveClickAreas(true);

			FPLUIComponent.AreAllComponentsDisabled = true;

		} 
		else if (Debug.isDebugBuild)
		{
			Debug.Log("The message has no associated sprite and cannot be shown. Probably a connection error");
		}

	}

	public override void Cleanup ()
	{
		if (_messageDisplaySprite != null) 
		{
			// The material and texture made for the message go with its sprite.
			GameObject.Destroy(_messageDisplaySprite.Texture.material.mainTexture);
			GameObject.Destroy(_messageDisplaySprite.Texture.material);
			GameObject.Destroy(_messageDisplaySprite.gameObject);
		}
	}

	public override string ToString ()
	{
		// With no targets the result is "[]"; the trailing comma is trimmed only when entries were
		// added.
		string clickAreaString = "[";

		foreach (PBClickTargetArea target in _clickTargets) 
		{
			clickAreaString += target.ToString() + ",";
		}

		// Delete last comma
		clickAreaString = clickAreaString.TrimEnd(',');
		clickAreaString += "]";

		return string.Format ("[PBSimpleMessage: ClickTargets={0}, ImageURL={1}, DisplayMessageEvent={2}, MessageId={3}], " , clickAreaString, ImageURL, DisplayMessageEvent, MessageId) + base.ToString();
	}
}
