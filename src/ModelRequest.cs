using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ModelRequest
{
    public static ModelRequest Inst = new ModelRequest();

    /// <summary>
    /// Fetches a category's models. The recent string names the recently used models, which the server lists
    /// for the recent category. The callback gets the list and the server's raw answer.
    /// </summary>
    public IEnumerator GetRequestData(Action<List<Model>, string> callback, string categoryId, string recent)
    {
        return Get("models?category=" + WWW.EscapeURL(categoryId) + "&recent=" + WWW.EscapeURL(recent), text =>
        {
            callback(new List<Model>(JsonUtility.FromJson<ModelData>(text).data.collections), text);
        });
    }

    public IEnumerator GetModelFromID(Action<Model> callback, int id)
    {
        return Get("model?id=" + id, text => callback(JsonUtility.FromJson<ModelData>(text).data.collections[0]));
    }

    /// <summary>
    /// Fetches a path of the content server and hands the answer to done; a failure is logged.
    /// </summary>
    public static IEnumerator Get(string path, Action<string> done)
    {
        WWW www = new WWW(AppConfig.ServerUrl + path);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(path + ": " + www.error);
            yield break;
        }
        done(www.text);
    }
}
