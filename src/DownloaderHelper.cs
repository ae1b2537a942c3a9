using FairyGUI;
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class DownloaderHelper : MonoBehaviour
{
    static DownloaderHelper instance;
    GameObject current;

    public static DownloaderHelper inst
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("DownloaderHelper").AddComponent<DownloaderHelper>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Places a bundle model: its file is downloaded once into LuanRuTempData/, then the model is
    /// instantiated in place of the one placed before, handed to reset with its clip length (-1 without an
    /// Animation), and its name and description are shown as the tip.
    /// </summary>
    public void LoadBundle(Model model, CallBackProgress progress, GProgressBar bar, CallBackReset reset, int index, bool muted)
    {
        StartCoroutine(Load(model, progress, bar, reset, index, muted));
    }

    IEnumerator Load(Model model, CallBackProgress progress, GProgressBar bar, CallBackReset reset, int index, bool muted)
    {
        string file = Application.persistentDataPath + "/LuanRuTempData/" + model.path.Substring(model.path.LastIndexOf("/") + 1);
        if (!File.Exists(file))
        {
            yield return Download(model.path, progress, bar, bytes => File.WriteAllBytes(file, bytes));
            if (!File.Exists(file))
            {
                yield break;
            }
        }
        Debug.Log("load model " + model.id + " of item " + index);
        AssetBundle bundle = AssetBundle.LoadFromFile(file);
        GameObject obj = Instantiate(bundle.LoadAllAssets<GameObject>()[0]);
        bundle.Unload(false);
        Destroy(current);
        current = obj;
        AudioSource music = obj.GetComponent<AudioSource>();
        if (music != null)
        {
            music.volume = muted ? 0 : 1;
            music.Play();
        }
        obj.AddComponent<Move>();
        ShowTips(model);
        Animation animation = obj.GetComponent<Animation>();
        if (animation == null)
        {
            animation = obj.transform.GetChild(0).GetComponent<Animation>();
        }
        reset(obj, animation != null ? animation.clip.length : -1);
    }

    /// <summary>
    /// Downloads url, reporting the remaining amount (100 to 0) on bar, then hands the bytes to done.
    /// </summary>
    public IEnumerator Download(string url, CallBackProgress progress, GProgressBar bar, Action<byte[]> done)
    {
        WWW www = new WWW(url);
        while (!www.isDone)
        {
            progress(bar, 100 - www.progress * 100);
            yield return null;
        }
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(url + ": " + www.error);
            yield break;
        }
        progress(bar, 0);
        done(www.bytes);
    }

    public static void ShowTips(Model model)
    {
        MainController.TipTextField_name.text = model.name;
        MainController.TipTextField_description.text = model.description;
        MainController.showTips.Play();
    }
}
