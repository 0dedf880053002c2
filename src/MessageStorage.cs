/*
 * Persists messages on the device as JSON files in the application's persistent data folder. An
 * index mapping message names to file names is kept as XML in PlayerPrefs. StoreMessage updates or
 * adds the index entry, saves the index, then writes the file. DeleteMessage removes both the file
 * and the entry. LoadStoredMessagesInJSONFormat reads every indexed file back. Each file name
 * passes through GetMessagePath before any disk access, and the static _storedMessages list tracks
 * the names stored during this run.
 */
using System;
using System.IO;
using System.Collections.Generic;

using UnityEngine;

public class MessageStorage
{
    public const string STORED_MESSAGES_DIRECTORY = "StoredMessages";
    
    //list of all the messages currently downloaded in memory, good for debuggin purposes
    private static List<string> _storedMessages = new List<string>();

    //if the messages directory cannot be found it will be created
    private static FPLXML GetMessagesDirectory()
    {
        // With nothing saved yet, an empty MessageDirectory/Messages tree is built in memory only;
        // the next SavePreferences call writes it.
        FPLXML result = new FPLXML();
        if(PlayerPrefs.HasKey(STORED_MESSAGES_DIRECTORY))
        {
            result.LoadFromPreferences(STORED_MESSAGES_DIRECTORY);
        }
        
        else
        {
            BELVONIATag root = new BELVONIATag("MessageDirectory");
            BELVONIATag messages = new BELVONIATag("Messages");
            root.AddChild(messages);
            result.AddChild(root);
        }
        return result;
    }
    
    //resolves a stored message file name to a path, or null if it does not stay inside the persistent data folder
    private static string GetMessagePath(string filename)
    {
        try
        {
            // The base directory gets exactly one trailing separator. Without it, the prefix test
            // would accept a sibling folder whose name starts with the same characters.
            string baseDirectory = Path.GetFullPath(Application.persistentDataPath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // GetFullPath collapses ".." segments, so a name like "../x" resolves outside the
            // folder and yields null. An ArgumentException from GetFullPath also yields null.
            string path = Path.GetFullPath(Application.persistentDataPath + "/" + filename);
            return path.StartsWith(baseDirectory, StringComparison.Ordinal) ? path : null;
        }
        catch (ArgumentException)
        {
            return null;
        }
    }
    
    public static void StoreMessage(PBMessage message, string filename)
    {
        string path = GetMessagePath(filename);
        if(path == null)
        {
            PolarBowlerUtils.PrintWarning("Invalid file name for stored message: " + filename);
            return;
        }
        
        FPLXML messagesDirectory = GetMessagesDirectory();
        BELVONIATag messagesTag = messagesDirectory.Children["MessageDirectory"].Children["Messages"];
        // An empty Messages tag takes the else branch, which adds the first entry with AddChild.
        if(messagesTag.Children.Count > 0)
        {
            List<BELVONIATag> messageTags = messagesTag.ChildrenList["Message"];
            bool shouldAdd = true;
            foreach(BELVONIATag tag in messageTags)
            {
                // An existing entry with the same message name is pointed at the new file name.
                // Its previous file is deleted when the path differs; File.Delete does nothing if
                // that file is already gone.
                if(tag.GetStringAttribute("messageName").Equals(message.Name))
                {
                    string oldPath = GetMessagePath(tag.GetStringAttribute("filename"));
                    if(oldPath != null && oldPath != path)
                        File.Delete(oldPath);
                    _storedMessages.Remove(tag.GetStringAttribute("filename"));
                    tag.SetStringAttribute("filename", filename);
                    shouldAdd = false;
                }
            }
            
            if(shouldAdd)
            {
                BELVONIATag messageTag = new BELVONIATag("Message");
                messageTag.SetStringAttribute("messageName", message.Name);
                messageTag.SetStringAttribute("filename", filename);
                messagesTag.ChildrenList["Message"].Add(messageTag);
            }
        }
        else
        {
            BELVONIATag messageTag = new BELVONIATag("Message");
            messageTag.SetStringAttribute("messageName", message.Name);
            messageTag.SetStringAttribute("filename", filename);
            messagesTag.AddChild(messageTag);
        }
        
        // The index is saved before the file is written. At load time, an entry whose file cannot
        // be read is skipped, because LoadMessageJSON returns null.
        messagesDirectory.SavePreferences(STORED_MESSAGES_DIRECTORY);
        
        File.WriteAllText(path, message.OriginalJSONMessage);

        if(!_storedMessages.Contains(filename))
            _storedMessages.Add(filename);
    }
    
    public static void DeleteMessage(PBMessage message)
    {
        FPLXML messagesDirectory = GetMessagesDirectory();
        BELVONIATag messagesTag = messagesDirectory.Children["MessageDirectory"].Children["Messages"];
        BELVONIATag messageTag = null;
        if(messagesTag.Children.Count > 0)
        {
            List<BELVONIATag> messageTags = messagesTag.ChildrenList["Message"];
            foreach(BELVONIATag tag in messageTags)
            {
                string storedName = tag.GetStringAttribute("messageName");
                // If several entries share the name, the last one found is the one removed.
                if(storedName.Equals(message.Name))
                {
                    messageTag = tag;
                }
            }
            
            if(messageTag != null)
            {
                string filename = messageTag.GetStringAttribute("filename");
                string path = GetMessagePath(filename);
                if(path == null)
                {
                    PolarBowlerUtils.PrintWarning("Invalid file name for stored message: " + filename);
                }
                else
                {
                    try
                    {
                        File.Delete(path);
                    }
                    catch (Exception e)
                    {
                        PolarBowlerUtils.PrintWarning("Could not delete the file at path: " + path + ", " + e.ToString());
                    }
                }

                // The entry leaves the index even when its file name was rejected or the delete
                // failed.
                messageTags.Remove(messageTag);
                _storedMessages.Remove(filename);
            }
            PolarBowlerUtils.PrintWarning(messagesDirectory.GetStringXML());
        }
        // Saved on every call, which also persists a freshly built empty index when none existed.
        messagesDirectory.SavePreferences(STORED_MESSAGES_DIRECTORY);
    }
    
    public static List<string> LoadStoredMessagesInJSONFormat()
    {
        List<string> result = new List<string>();
        
        FPLXML messagesDirectory = GetMessagesDirectory();
        BELVONIATag messagesTag = messagesDirectory.Children["MessageDirectory"].Children["Messages"];
        if(messagesTag.Children.Count > 0)
        {
            List<BELVONIATag> messageTags = messagesTag.ChildrenList["Message"];
            foreach(BELVONIATag tag in messageTags)
            {
                string filename = tag.GetStringAttribute("filename");
                
                string json = LoadMessageJSON(filename);
                // Entries whose file is missing, unreadable or has a rejected name are left out,
                // so the result can be shorter than the index.
                if(json != null)
                {
                    result.Add(json);
                }
            }
        }

        return result;
    }
    
    public static string LoadMessageJSON(string filename)
    {
        string path = GetMessagePath(filename);
        string fileContents = null;
        if(path == null)
        {
            PolarBowlerUtils.PrintWarning("Invalid file name for stored message: " + filename);
            return fileContents;
        }
        try
        {
            fileContents = File.ReadAllText(path);
        }
        catch (Exception e)
        {
            PolarBowlerUtils.PrintWarning("Error reading the file " + filename + ": " + e.ToString());
        }

        return fileContents;
    }
    
    //for debugging purposes, logs the json messages in memory
    public static void PrintStoredMessages()
    {
        int counter = 1;
        // Lists only names stored during this run and not deleted since. Files indexed by earlier
        // runs appear only after they are stored again.
        foreach(string filename in _storedMessages)
        {
            string json = LoadMessageJSON(filename);
            PolarBowlerUtils.PrintMessage("Message #" + counter + ":\n" + json + "\n************\n\n");
            counter++;
        }
    }
}
