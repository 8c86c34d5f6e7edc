/*
 * Holds the translated texts for one language, read either from an XML asset under the Texts
 * resource folder or from an XML file on disk. Each load replaces the whole table. Both loaders
 * skip the work when the requested language is already current, and they raise LanguageChanged
 * after any real attempt so bound labels refresh. A failed load leaves an empty table and an empty
 * CurrentLanguage, so lookups return the fixed not-found text.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Text.RegularExpressions;
using System.IO;
using System;

public class TextManager
{

    static TextManager instance;
    Dictionary<string, string> data = new Dictionary<string, string>();
    public System.Action LanguageChanged;
    
    TextManager()
    {

    }

    /// <summary>
    /// Null until the first load.
    /// </summary>
    public string CurrentLanguage { get; private set; }

    public static TextManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TextManager();
            }
            return instance;
        }
    }

    public string GetText(string id)
    {
        if (data.ContainsKey(id))
        {
            return data[id];
        }
        // A missing id returns this fixed text rather than null.
        return "Data not found.";
    }

    public void Load(string language)
    {
        if (CurrentLanguage != language)
        {
            TextAsset textAsset = Resources.Load<TextAsset>("Texts/" + language);
            if (textAsset != null)
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(textAsset.text);
                Deserialize(doc);
                CurrentLanguage = language;
            }
            else
            {
                CurrentLanguage = string.Empty;
                data.Clear();
            }
            if (LanguageChanged != null)
            {
                LanguageChanged();
            }
        }
    }

    public void LoadFile(string path)
    {
        path = Path.GetFullPath(path);

        // The language name is the file name without its extension, so "Lang/fr.xml" becomes "fr".
        // That load is skipped if Load("fr") has already run.
        if (CurrentLanguage != Path.GetFileNameWithoutExtension(path))
        {
            if (File.Exists(path))
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external references in the file, such as DTDs or entities, are
                // not fetched.
                doc.XmlResolver = null;
                doc.Load(path);
                Deserialize(doc);
                CurrentLanguage = Path.GetFileNameWithoutExtension(path);
            }
            else
            {
                CurrentLanguage = string.Empty;
                data.Clear();
            }
            if (LanguageChanged != null)
            {
                LanguageChanged();
            }
        }
    }

    void Deserialize(XmlDocument doc)
    {
        data.Clear();

        // Removes leading and trailing whitespace and drops spaces or tabs that follow other
        // whitespace. For example, "  a  b\n   c " becomes "a b\nc".
        Regex regex = new Regex("^\\s+|(?<!\\S)[^\\S\\r\\n]+|\\s+$");

        foreach (XmlNode node in doc.LastChild.SelectNodes("*"))
        {
            // The first attribute is the key, and a repeated key makes Add throw.
            data.Add(node.Attributes[0].Value, regex.Replace(node.InnerText, string.Empty));
        }
    }
}
