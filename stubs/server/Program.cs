// A plain stand-in for the app's content server, serving categories, models and files from its data folder.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

public class ContentServer
{
    const string RecentCategory = "13";
    static JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static HttpListener Start(string dataDir, int port)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() => Serve(listener, dataDir)) { IsBackground = true }.Start();
        return listener;
    }

    public static void Main(string[] args)
    {
        string dataDir = Path.GetFullPath(args[0]);
        Start(dataDir, int.Parse(args[1]));
        Console.WriteLine("content server on http://127.0.0.1:" + args[1] + "/ serving " + dataDir);
        Thread.Sleep(Timeout.Infinite);
    }

    static void Serve(HttpListener listener, string dataDir)
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            try
            {
                Handle(context, dataDir);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("content server: " + e.Message);
                context.Response.StatusCode = 500;
            }
            context.Response.Close();
        }
    }

    static void Handle(HttpListenerContext context, string dataDir)
    {
        string path = context.Request.Url.AbsolutePath;
        HttpListenerResponse response = context.Response;
        if (path.StartsWith("/files/"))
        {
            string file = Path.Combine(dataDir, "files", Path.GetFileName(Uri.UnescapeDataString(path.Substring(7))));
            if (File.Exists(file))
            {
                Send(response, File.ReadAllBytes(file), "application/octet-stream");
            }
            else
            {
                response.StatusCode = 404;
            }
            return;
        }
        string text = File.ReadAllText(Path.Combine(dataDir, "models.json"));
        JsonArray models = JsonNode.Parse(text.Replace("{server}", "http://" + context.Request.Url.Authority)).AsArray();
        NameValueCollection query = context.Request.QueryString;
        JsonArray result = null;
        if (path == "/categories")
        {
            result = Categories(dataDir, models, query["human"] == "1");
        }
        else if (path == "/models")
        {
            result = Models(models, query["category"], query["recent"]);
        }
        else if (path == "/model" && Find(models, query["id"]) != null)
        {
            result = new JsonArray(Find(models, query["id"]).DeepClone());
        }
        if (result == null)
        {
            response.StatusCode = 404;
            return;
        }
        JsonObject answer = new JsonObject { ["success"] = true, ["data"] = new JsonObject { ["collections"] = result } };
        Send(response, Encoding.UTF8.GetBytes(answer.ToJsonString(options)), "application/json; charset=utf-8");
    }

    /// <summary>
    /// The categories in file order, each with num counted from its models; human-clip categories only when asked.
    /// </summary>
    static JsonArray Categories(string dataDir, JsonArray models, bool human)
    {
        JsonArray categories = JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "categories.json"))).AsArray();
        JsonArray result = new JsonArray();
        foreach (JsonNode category in categories)
        {
            if ((bool?)category["human"] == true && !human)
            {
                continue;
            }
            string id = (string)category["id"];
            int num = 0;
            foreach (JsonNode model in models)
            {
                if ((string)model["category"] == id)
                {
                    num++;
                }
            }
            result.Add(new JsonObject { ["id"] = id, ["name"] = (string)category["name"], ["num"] = num });
        }
        return result;
    }

    /// <summary>
    /// A category's models; for the recent category, the models named in recent (a JSON array of ids, oldest
    /// first), newest first.
    /// </summary>
    static JsonArray Models(JsonArray models, string category, string recent)
    {
        JsonArray result = new JsonArray();
        if (category == RecentCategory)
        {
            JsonArray ids = string.IsNullOrEmpty(recent) ? new JsonArray() : JsonNode.Parse(recent).AsArray();
            for (int i = ids.Count - 1; i >= 0; i--)
            {
                JsonNode model = Find(models, (string)ids[i]);
                if (model != null)
                {
                    result.Add(model.DeepClone());
                }
            }
            return result;
        }
        foreach (JsonNode model in models)
        {
            if ((string)model["category"] == category)
            {
                result.Add(model.DeepClone());
            }
        }
        return result;
    }

    static JsonNode Find(JsonArray models, string id)
    {
        foreach (JsonNode model in models)
        {
            if ((string)model["id"] == id)
            {
                return model;
            }
        }
        return null;
    }

    static void Send(HttpListenerResponse response, byte[] body, string contentType)
    {
        response.ContentType = contentType;
        response.ContentLength64 = body.Length;
        response.OutputStream.Write(body, 0, body.Length);
    }
}
