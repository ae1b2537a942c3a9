// Stand-in for the Unity engine's WWW, AssetBundle and JsonUtility (namespace UnityEngine), called members only.
// WWW downloads through HttpClient (file:// from disk) and keeps a coroutine waiting until done; an asset bundle
// is the stand-in's plain format: a JSON tree of named objects with their components; JsonUtility hands on to
// System.Text.Json with public fields.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static HttpClient client = new HttpClient();
        Task<byte[]> task;
        long received;
        long total = -1;
        public string url;

        public WWW(string url)
        {
            this.url = url;
            task = Task.Run(() => Load());
        }

        async Task<byte[]> Load()
        {
            if (url.StartsWith("file://"))
            {
                return File.ReadAllBytes(new Uri(url).LocalPath);
            }
            using (HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
            {
                response.EnsureSuccessStatusCode();
                total = response.Content.Headers.ContentLength ?? -1;
                MemoryStream data = new MemoryStream();
                Stream stream = await response.Content.ReadAsStreamAsync();
                byte[] buffer = new byte[4096];
                int n;
                while ((n = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                {
                    data.Write(buffer, 0, n);
                    received += n;
                }
                return data.ToArray();
            }
        }

        public bool isDone { get { return task.IsCompleted; } }
        public float progress { get { return isDone ? 1 : total > 0 ? (float)received / total : 0; } }
        public string error { get { return task.IsFaulted ? task.Exception.GetBaseException().Message : null; } }
        public byte[] bytes { get { return task.Result; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public override bool keepWaiting { get { return !isDone; } }

        public Texture2D texture
        {
            get
            {
                byte[] b = bytes;
                // Only width and height are filled from the header bytes, and no pixels are
                // decoded, unlike Unity, which loads the image.
                return new Texture2D { width = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], height = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23] };
            }
        }

        public AudioClip GetAudioClip()
        {
            // The clip only carries the file name, and no audio is loaded, unlike Unity.
            return new AudioClip { name = Path.GetFileName(url) };
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s);
        }
    }

    public class AssetBundle : Object
    {
        JsonElement root;

        public static AssetBundle LoadFromFile(string path)
        {
            return new AssetBundle { root = JsonDocument.Parse(File.ReadAllText(path)).RootElement };
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            return new T[] { (T)(Object)Build(root, null) };
        }

        /// <summary>
        /// Does nothing, unlike Unity, which frees the bundle and, when passed true, also destroys
        /// objects loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
        }

        static GameObject Build(JsonElement node, Transform parent)
        {
            GameObject go = new GameObject(node.GetProperty("name").GetString(), false);
            go.transform.SetParent(parent);
            JsonElement e;
            if (node.TryGetProperty("animation", out e))
            {
                go.AddComponent<Animation>().clip = new AnimationClip { name = e.GetProperty("clip").GetString(), length = e.GetProperty("length").GetSingle() };
            }
            if (node.TryGetProperty("animator", out e))
            {
                go.AddComponent<Animator>();
            }
            if (node.TryGetProperty("audio", out e))
            {
                go.AddComponent<AudioSource>().clip = new AudioClip { name = go.name };
            }
            if (node.TryGetProperty("particle", out e))
            {
                go.AddComponent<ParticleSystem>();
            }
            if (node.TryGetProperty("children", out e))
            {
                foreach (JsonElement child in e.EnumerateArray())
                {
                    Build(child, go.transform);
                }
            }
            return go;
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Public properties are read and written too, while Unity's JsonUtility handles only
        /// fields.
        /// </summary>
        static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }
    }
}
