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
        return ModelRequest.Get("categories?human=" + (showHuman ? 1 : 0), text =>
        {
            callback(new List<Category>(JsonUtility.FromJson<CategoryData>(text).data.collections), text);
        });
    }
}
