using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the images of the messages as PNG files under Application.persistentDataPath, one per message id,
/// so that a stored message does not download its image again.
/// </summary>
public class MessageImageCache
{
    public const string IMAGES_DIRECTORY = "MessageImages";

    private static MessageImageCache _instance = null;

    public static MessageImageCache Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MessageImageCache();
            }
            return _instance;
        }
    }

    //the file of a message id, or null when the id is not a plain file name
    private string GetImagePath(string messageId)
    {
        if (string.IsNullOrEmpty(messageId) || Path.GetFileName(messageId) != messageId || messageId == "." || messageId == "..")
        {
            return null;
        }
        return Path.Combine(Path.Combine(Application.persistentDataPath, IMAGES_DIRECTORY), messageId + ".png");
    }

    public bool isStored(string messageId)
    {
        string path = GetImagePath(messageId);
        return path != null && File.Exists(path);
    }

    public void storeImage(string messageId, Texture2D texture)
    {
        string path = GetImagePath(messageId);
        if (path == null)
        {
            PolarBowlerUtils.PrintWarning("Invalid message id for a cached image: " + messageId);
            return;
        }
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, texture.EncodeToPNG());
        }
        catch (Exception e)
        {
            PolarBowlerUtils.PrintWarning("Could not cache the image of message " + messageId + ": " + e.Message);
        }
    }

    //the callback gets null when the image cannot be read
    public void loadTexture(string messageId, Action<Texture2D> onLoaded)
    {
        Texture2D texture = null;
        string path = GetImagePath(messageId);
        try
        {
            if (path != null)
            {
                Texture2D loaded = new Texture2D(1, 1);
                if (loaded.LoadImage(File.ReadAllBytes(path)))
                {
                    texture = loaded;
                }
            }
        }
        catch (Exception e)
        {
            PolarBowlerUtils.PrintWarning("Could not read the cached image of message " + messageId + ": " + e.Message);
        }
        onLoaded(texture);
    }
}
