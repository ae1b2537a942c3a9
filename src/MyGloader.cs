using FairyGUI;
using System.Collections;
using UnityEngine;

/// <summary>
/// A loader that loads an http icon, such as a model's cover, from the server.
/// </summary>
public class MyGloader : GLoader
{
    protected override void LoadExternal()
    {
        Timers.inst.StartCoroutine(Load(url));
    }

    IEnumerator Load(string path)
    {
        WWW www = new WWW(path);
        yield return www;
        if (path != url)
        {
            yield break;
        }
        if (string.IsNullOrEmpty(www.error))
        {
            onExternalLoadSuccess(new NTexture(www.texture));
        }
        else
        {
            Debug.Log(path + ": " + www.error);
            onExternalLoadFailed();
        }
    }
}
