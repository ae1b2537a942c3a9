using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CategoryRequest
{
    public static CategoryRequest Single = new CategoryRequest();

    /// <summary>
    /// Fetches the categories; categories of human clips are listed only when showHuman is set. The callback
    /// gets the list and the server's raw answer.
    /// </summary>
    public IEnumerator GetRequestData(Action<List<Category>, string> callback, bool showHuman)
    {
        WWW www = new WWW(AppConfig.ServerUrl + "categories?human=" + (showHuman ? 1 : 0));
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("categories: " + www.error);
            yield break;
        }
        CategoryData data = JsonUtility.FromJson<CategoryData>(www.text);
        callback(new List<Category>(data.data.collections), www.text);
    }
}
