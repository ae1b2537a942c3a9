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
        WWW www = new WWW(AppConfig.ServerUrl + "models?category=" + WWW.EscapeURL(categoryId) + "&recent=" + WWW.EscapeURL(recent));
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("models: " + www.error);
            yield break;
        }
        ModelData data = JsonUtility.FromJson<ModelData>(www.text);
        callback(new List<Model>(data.data.collections), www.text);
    }

    public IEnumerator GetModelFromID(Action<Model> callback, int id)
    {
        WWW www = new WWW(AppConfig.ServerUrl + "model?id=" + id);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("model " + id + ": " + www.error);
            yield break;
        }
        callback(JsonUtility.FromJson<ModelData>(www.text).data.collections[0]);
    }
}
