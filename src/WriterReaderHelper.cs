using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class WriterReaderHelper
{
    public static void DirectoryExist(string path)
    {
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
    }

    public static string ReaderText(string path)
    {
        return File.ReadAllText(path);
    }

    public static void WriterText(string path, string text)
    {
        File.WriteAllText(path, text);
    }

    /// <summary>
    /// The recent-model string sent with the recent category's request: a JSON array of the model ids,
    /// oldest first, for example ["3","7"].
    /// </summary>
    public static string ModelToJson(List<Model> list)
    {
        List<string> ids = new List<string>();
        foreach (Model m in list)
        {
            ids.Add("\"" + m.id + "\"");
        }
        return "[" + string.Join(",", ids) + "]";
    }

    /// <summary>
    /// Index 0 is the recent-model string of ModelToJson, index 1 the list as a Modelinfo json.
    /// </summary>
    public static string[] ModelandModelIDtoJson(List<Model> list)
    {
        Modelinfo info = new Modelinfo();
        info.collections = list.ToArray();
        return new string[] { ModelToJson(list), JsonUtility.ToJson(info) };
    }
}
