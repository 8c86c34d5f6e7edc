/*
 * Holds one set of id-to-text entries read from an XML file under the Texts resource folder, and
 * loading a different file replaces the whole set. DataChanged listeners are told after every real
 * load attempt, including one that finds no file.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Text.RegularExpressions;
using System;

public static class DataManager {

    static Dictionary<string, string> data = new Dictionary<string, string>();
    public static System.Action DataChanged;
    public static string Current { get; private set; }

    public static string Get(string id) {
        if (data.ContainsKey(id)) {
            return data[id];
        }
        // A missing id returns this fixed text instead of null, so callers can always display the
        // result.
        return "Data not found.";
    }

    public static void Load(string file) {
        // Loading the file that is already current does nothing and raises no event. After a
        // failed load Current is null, so the same name is tried again next time.
        if (Current != file) {
            TextAsset textAsset = Resources.Load<TextAsset>("Texts/" + file);
            if (textAsset!=null) {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(textAsset.text);
                Deserialize(doc);
                Current = file;
            } else {
                data.Clear();
                Current = null;
            }
            if (DataChanged != null) {
                DataChanged();
            }
        }
    }

    static void Deserialize(XmlDocument doc) {
        data.Clear();

        // Strips leading and trailing whitespace, plus spaces or tabs that follow other
        // whitespace. For example, "\n    Hello  world\n" becomes "Hello world", while line breaks
        // inside the text are kept.
        Regex regex = new Regex("^\\s+|(?<!\\S)[^\\S\\r\\n]+|\\s+$");

        foreach (XmlNode node in doc.LastChild.SelectNodes("*")) {
            // The first attribute of each node is the key, and a repeated key makes Add throw.
            data.Add(node.Attributes[0].Value, regex.Replace(node.InnerText, string.Empty));
        }
    }
}
