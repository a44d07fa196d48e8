/*
 * Keeps the list of content entries and persists it as an XML file of Content elements. The
 * constructor loads at once. LoadData reads the saved file if there is one, otherwise the copy
 * bundled under Resources, and builds a PLContent for each Content element. SaveData writes the
 * same attributes back, so the two methods must agree on element and attribute names and on the
 * "Yes"/"No" text used for flags. When LoadData falls back to the bundled copy, it writes that
 * text out to the save path, so later loads read the saved file.
 */
using System;
using UnityEngine;
using System.Xml;
using System.IO;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class PLContents 
{
    public MainFrm p_mainFrm;
    /// <summary>
    /// Filled only by LoadData, which replaces it with a new Array on each call; SaveData expects
    /// every element to be a PLContent.
    /// </summary>
    public Array p_listContent;
    
    public PLContents(MainFrm mainFrm)
    {
        p_mainFrm = mainFrm;
        Load();
    }

    public virtual void Load() 
	{
		LoadData();
	}
	
    public virtual void Drop() { }

    public virtual void SaveData()
    {
        bool YES = true;
        String sCompleteAssemble = null;
        String sProgress = null;
        String sPurchased = null;
        String fullPath = null;
        // In the editor the file is written relative to the working directory; on a device it goes
        // under the persistent data path. LoadData chooses the path the same way, so both methods
        // reach the same file.
        if (Application.isEditor)
            fullPath = "contents.xml";
        else
            fullPath = Application.persistentDataPath + "/contents.xml";
        // XmlTextWriter creates the file, replacing any earlier contents, so the saved file always
        // holds exactly the current list.
        XmlTextWriter writer = new XmlTextWriter(fullPath, null);
        writer.Formatting = Formatting.Indented;
        writer.Indentation = 4;
        writer.WriteStartDocument();
        writer.WriteStartElement("Contents");

        for (int i = 0; i < p_listContent.length; ++i) {
			PLContent content = p_listContent[i] as PLContent;
			// Flags are written as "Yes" or "No"; LoadData treats only "Yes" as true.
			sCompleteAssemble = content.p_completeAssemble == YES ? "Yes" : "No";    
			sProgress = content.p_progress == YES ? "Yes" : "No";
			sPurchased = content.p_purchased == YES ? "Yes" : "No";		
            writer.WriteStartElement("Content");
            writer.WriteAttributeString("Id", content.p_id);   
            writer.WriteAttributeString("Name", content.p_name);   
            // Both the default and the current runner counts are saved, so LoadData can restore
            // each separately.
            writer.WriteAttributeString("CountOfRunnerDefault", content.p_countOfRunnerDefault.ToString());
            writer.WriteAttributeString("CountOfRunner", content.p_countOfRunner.ToString());
            writer.WriteAttributeString("Complete", sCompleteAssemble);
            writer.WriteAttributeString("Progress", sProgress);
            writer.WriteAttributeString("Purchased", sPurchased);
            writer.WriteEndElement();
		}
	    writer.WriteEndElement();
	    writer.WriteEndDocument();
	    writer.Close();
    }
		
    public virtual void LoadData()
    {
        String fullPath = null;
        if (Application.isEditor)
            fullPath = "contents.xml";
        else
            fullPath = Application.persistentDataPath + "/contents.xml";
        
        XmlTextReader reader = null;
        TextAsset assetData = null;
        // With no saved file yet, for example on first run, the bundled XML under Resources is
        // parsed from memory instead.
        if (!File.Exists(fullPath))
        {
            assetData = Resources.Load("Contents/contents") as TextAsset;
            StringReader stringReader = new StringReader(assetData.text);            
            reader = new XmlTextReader(stringReader);
        }
        else
        {
            reader = new XmlTextReader(fullPath);
            // With a null resolver, external resources such as a DTD named in the file are not
            // fetched.
            reader.XmlResolver = null;
            try {
                // This first Read checks whether the saved file can be parsed at all. If it
                // throws, the file is set aside and the bundled copy is used, and assetData is set
                // so that copy is written back below.
                reader.Read();
            } catch (Exception) {
                reader.Close();
                assetData = Resources.Load("Contents/contents") as TextAsset;
                StringReader stringReader = new StringReader(assetData.text);
                reader = new XmlTextReader(stringReader);             
            }
        }
        
        // Whitespace nodes are skipped so the loop sees only meaningful nodes.
        reader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
        
        p_listContent = new Array();
        while(reader.Read())
        {
            XmlNodeType nType = reader.NodeType;
            if (nType == XmlNodeType.Element)
            {               
                // Only Content elements produce entries; the root and any other elements are
                // passed over, and attributes are read from the element's start tag.
                if (reader.Name == "Content")
                {
                    String id = reader.GetAttribute("Id");                   
                    String name = reader.GetAttribute("Name");
                    // Both counts must be present and numeric; int.Parse throws on a missing or
                    // malformed attribute, which ends the load.
                    int countOfRunnerDefault = int.Parse(reader.GetAttribute("CountOfRunnerDefault"));
                    int countOfRunner = int.Parse(reader.GetAttribute("CountOfRunner"));
                    // Any value other than exactly "Yes", including a missing attribute, becomes
                    // false.
                    bool completeAssemble = reader.GetAttribute("Complete") == "Yes" ? true : false;
                    bool progress = reader.GetAttribute("Progress") == "Yes" ? true : false;
                    bool purchased = reader.GetAttribute("Purchased") == "Yes" ? true : false;
                    PLContent content = new PLContent(id, name, countOfRunner, completeAssemble, progress, purchased, p_mainFrm);
                    p_listContent.Push(content);
                    // The default runner count is set after construction because the constructor
                    // is not given it.
                    content.p_countOfRunnerDefault = countOfRunnerDefault;
                }
            }
        }
       
        reader.Close();
        // assetData is non-null only when the bundled copy was used, so the saved file is written
        // just in that case; from then on the saved file exists and is read first.
        if (assetData != null)
            File.WriteAllText(fullPath, assetData.text);
    }

    public virtual void print(object message)
    {
        Debug.Log(message);
    }
}
