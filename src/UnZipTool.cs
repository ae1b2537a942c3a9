/*
 * Plays human clips on Plex_Obj through a lazily created singleton. Load skips the download when
 * the clip's folder already exists, and otherwise gets the zip through DownloaderHelper.Download,
 * which reports progress, and unpacks it. It then decodes the frames with VideoManagerAPI, loads
 * the folder's first wav into the AudioSource, shows the tip, and reports the length to reset.
 */
using FairyGUI;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections;
using System.IO;
using UnityEngine;

public class UnZipTool : MonoBehaviour
{
    static UnZipTool instance;

    public static UnZipTool inst
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("UnZipTool").AddComponent<UnZipTool>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Places a human clip: its zip is downloaded and unzipped once into LuanRuTempData_Person/, then
    /// Plex_Obj's clip player plays its frames and its AudioSource the clip's sound, and Plex_Obj is handed to
    /// reset with the clip's length.
    /// </summary>
    public void LoadPersonZip(Model model, CallBackProgress progress, GProgressBar bar, CallBackReset reset, int index, bool muted, GameObject Plex_Obj)
    {
        StartCoroutine(Load(model, progress, bar, reset, index, muted, Plex_Obj));
    }

    IEnumerator Load(Model model, CallBackProgress progress, GProgressBar bar, CallBackReset reset, int index, bool muted, GameObject Plex_Obj)
    {
        // The folder is named after the last path segment, zip name included: ".../clips/a.zip"
        // gives ".../LuanRuTempData_Person/a.zip/".
        string folder = Application.persistentDataPath + "/LuanRuTempData_Person/" + model.path.Substring(model.path.LastIndexOf("/") + 1) + "/";
        if (!Directory.Exists(folder))
        {
            yield return DownloaderHelper.inst.Download(model.path, progress, bar, bytes => UnZip(bytes, folder));
            // Download calls done only on success, so after an error the folder is still missing
            // and Load stops without calling reset.
            if (!Directory.Exists(folder))
            {
                yield break;
            }
        }
        Debug.Log("load clip " + model.id + " of item " + index);
        VideoManagerAPI player = Plex_Obj.GetComponent<VideoManagerAPI>();
        int frames = player.Decompression(folder);
        player.Play(0, 30);
        WWW www = new WWW("file://" + Directory.GetFiles(folder, "*.wav")[0]);
        yield return www;
        AudioSource music = Plex_Obj.GetComponent<AudioSource>();
        music.clip = www.GetAudioClip();
        music.volume = muted ? 0 : 1;
        music.Play();
        DownloaderHelper.ShowTips(model);
        // The length assumes 30 frames a second: 150 frames give 5 seconds.
        reset(Plex_Obj, frames / 30f);
    }

    static void UnZip(byte[] bytes, string folder)
    {
        // Entries are written by file name only, so folders inside the zip are flattened, and
        // File.Create overwrites any earlier entry with the same name.
        Directory.CreateDirectory(folder);
        using (ZipInputStream zip = new ZipInputStream(new MemoryStream(bytes)))
        {
            ZipEntry entry;
            while ((entry = zip.GetNextEntry()) != null)
            {
                if (entry.IsFile)
                {
                    using (FileStream file = File.Create(folder + Path.GetFileName(entry.Name)))
                    {
                        zip.CopyTo(file);
                    }
                }
            }
        }
    }
}
