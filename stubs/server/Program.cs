// A plain stand-in for the app's content server, serving categories, models and files from its data folder.
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

public class ContentServer
{
    const string RecentCategory = "13";

    static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static HttpListener Start(string dataDir, int port)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        var thread = new Thread(() => Serve(listener, dataDir));
        thread.IsBackground = true;
        thread.Start();
        return listener;
    }

    public static void Main(string[] args)
    {
        string dataDir = Path.GetFullPath(args[0]);
        int port = int.Parse(args[1]);
        Start(dataDir, port);
        Console.WriteLine("content server on http://127.0.0.1:" + port + "/ serving " + dataDir);
        Thread.Sleep(Timeout.Infinite);
    }

    static void Serve(HttpListener listener, string dataDir)
    {
        while (true)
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
                try { context.Response.StatusCode = 500; } catch (Exception) { }
            }
            finally
            {
                try { context.Response.Close(); } catch (Exception) { }
            }
        }
    }

    static void Handle(HttpListenerContext context, string dataDir)
    {
        HttpListenerRequest request = context.Request;
        HttpListenerResponse response = context.Response;
        string path = request.Url.AbsolutePath;
        if (path.StartsWith("/files/"))
        {
            string name = Path.GetFileName(Uri.UnescapeDataString(path.Substring(7)));
            string file = Path.Combine(dataDir, "files", name);
            if (name.Length == 0 || !File.Exists(file))
            {
                response.StatusCode = 404;
                return;
            }
            Send(response, File.ReadAllBytes(file), "application/octet-stream");
            return;
        }

        string text = File.ReadAllText(Path.Combine(dataDir, "models.json"));
        JsonArray models = JsonNode.Parse(text.Replace("{server}", "http://" + request.Url.Authority)).AsArray();
        var query = request.QueryString;
        JsonArray result = null;
        if (path == "/categories")
            result = Categories(dataDir, models, query["human"] == "1");
        else if (path == "/models")
            result = Models(models, query["category"], query["recent"]);
        else if (path == "/model")
        {
            JsonNode model = Find(models, query["id"]);
            if (model != null)
                result = new JsonArray(model.DeepClone());
        }
        if (result == null)
        {
            response.StatusCode = 404;
            return;
        }
        var data = new JsonObject { ["collections"] = result };
        var answer = new JsonObject { ["success"] = true, ["data"] = data };
        Send(response, Encoding.UTF8.GetBytes(answer.ToJsonString(Options)), "application/json; charset=utf-8");
    }

    static JsonArray Categories(string dataDir, JsonArray models, bool human)
    {
        JsonArray categories = JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "categories.json"))).AsArray();
        var result = new JsonArray();
        foreach (JsonNode category in categories)
        {
            if ((bool?)category["human"] == true && !human)
                continue;
            string id = (string)category["id"];
            int num = 0;
            foreach (JsonNode model in models)
            {
                if ((string)model["category"] == id)
                    num++;
            }
            result.Add(new JsonObject { ["id"] = id, ["name"] = (string)category["name"], ["num"] = num });
        }
        return result;
    }

    static JsonArray Models(JsonArray models, string category, string recent)
    {
        var result = new JsonArray();
        if (category == RecentCategory)
        {
            if (string.IsNullOrEmpty(recent))
                return result;
            JsonArray ids = JsonNode.Parse(recent).AsArray();
            for (int i = ids.Count - 1; i >= 0; i--)
            {
                JsonNode model = Find(models, ids[i] == null ? null : ids[i].ToString());
                if (model != null)
                    result.Add(model.DeepClone());
            }
            return result;
        }
        foreach (JsonNode model in models)
        {
            if ((string)model["category"] == category)
                result.Add(model.DeepClone());
        }
        return result;
    }

    static JsonNode Find(JsonArray models, string id)
    {
        foreach (JsonNode model in models)
        {
            if ((string)model["id"] == id)
                return model;
        }
        return null;
    }

    static void Send(HttpListenerResponse response, byte[] body, string contentType)
    {
        response.StatusCode = 200;
        response.ContentType = contentType;
        response.ContentLength64 = body.Length;
        response.OutputStream.Write(body, 0, body.Length);
    }
}
