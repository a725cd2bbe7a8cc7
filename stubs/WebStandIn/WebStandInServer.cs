// Stands in for two outside servers the game calls: a posts API (bearer token + user timeline)
// and the home page that the game's network check fetches. Listens on loopback only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

public sealed class WebStandInServer : IDisposable
{
    static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    readonly HttpListener _listener = new HttpListener();
    readonly HashSet<string> _tokens = new HashSet<string>();
    readonly string _dataDir;
    readonly CancellationTokenSource _stop = new CancellationTokenSource();
    readonly Thread _loop;

    public WebStandInServer(int port, string dataDir = null)
    {
        _dataDir = dataDir ?? AppContext.BaseDirectory;
        Url = "http://127.0.0.1:" + port + "/";
        _listener.Prefixes.Add(Url);
        _listener.Start();
        _loop = new Thread(Run) { IsBackground = true };
        _loop.Start();
    }

    public string Url { get; }

    public void Dispose()
    {
        // Closing the listener alone does not always wake a pending GetContext, so the loop
        // waits on a cancellation token that is set first.
        _stop.Cancel();
        _loop.Join();
        _listener.Close();
    }

    void Run()
    {
        while (true)
        {
            HttpListenerContext ctx;
            try { ctx = _listener.GetContextAsync().WaitAsync(_stop.Token).GetAwaiter().GetResult(); }
            catch (OperationCanceledException) { return; }
            catch (HttpListenerException) { continue; }
            ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
        }
    }

    void Handle(HttpListenerContext ctx)
    {
        int status;
        string body;
        try
        {
            (status, body) = Route(ctx.Request);
        }
        catch (Exception e)
        {
            (status, body) = (500, Error(e.Message));
        }
        try
        {
            var bytes = Encoding.UTF8.GetBytes(body);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = body.StartsWith("<") ? "text/html; charset=utf-8" : "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
        catch (Exception)
        {
            // The client went away; nothing to answer.
        }
    }

    (int, string) Route(HttpListenerRequest req)
    {
        var path = req.Url.AbsolutePath;
        var auth = req.Headers["Authorization"] ?? "";

        if (req.HttpMethod == "GET" && path == "/")
            return (200, File.ReadAllText(Path.Combine(_dataDir, "home.html")));

        if (req.HttpMethod == "POST" && path == "/oauth2/token")
        {
            if (!HasBasicCredentials(auth))
                return (403, Error("Unable to verify your credentials"));
            if (ReadForm(req).GetValueOrDefault("grant_type") != "client_credentials")
                return (403, Error("Missing or invalid grant_type"));
            var token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(24)).Replace('+', '-').Replace('/', '_');
            lock (_tokens) _tokens.Add(token);
            return (200, JsonSerializer.Serialize(new Dictionary<string, string> { ["token_type"] = "bearer", ["access_token"] = token }, JsonOptions));
        }

        if (req.HttpMethod == "POST" && path == "/oauth2/invalidate_token")
        {
            if (!HasBasicCredentials(auth))
                return (403, Error("Unable to verify your credentials"));
            var token = ReadForm(req).GetValueOrDefault("access_token");
            bool removed;
            lock (_tokens) removed = token != null && _tokens.Remove(token);
            if (!removed)
                return (404, Error("Unknown access token"));
            return (200, JsonSerializer.Serialize(new Dictionary<string, string> { ["access_token"] = token }, JsonOptions));
        }

        if (req.HttpMethod == "GET" && path == "/1.1/statuses/user_timeline.json")
        {
            bool live;
            lock (_tokens) live = auth.StartsWith("Bearer ") && _tokens.Contains(auth.Substring(7).Trim());
            if (!live)
                return (401, Error("Invalid or expired token"));
            var name = req.QueryString["screen_name"] ?? "";
            var posts = new List<Dictionary<string, string>>();
            foreach (var line in File.ReadAllLines(Path.Combine(_dataDir, "posts.txt")))
            {
                var parts = line.Split('\t', 3);
                if (parts.Length == 3 && string.Equals(parts[0], name, StringComparison.OrdinalIgnoreCase))
                    posts.Add(new Dictionary<string, string> { ["created_at"] = parts[1], ["text"] = parts[2] });
            }
            return (200, JsonSerializer.Serialize(posts, JsonOptions));
        }

        return (404, Error("Not found"));
    }

    static bool HasBasicCredentials(string auth)
    {
        if (!auth.StartsWith("Basic "))
            return false;
        try
        {
            var pair = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6).Trim()));
            var colon = pair.IndexOf(':');
            // Any id:secret pair with both parts non-empty passes, whereas a real token service
            // rejects clients it does not know.
            return colon > 0 && colon < pair.Length - 1;
        }
        catch (FormatException)
        {
            return false;
        }
    }

    static Dictionary<string, string> ReadForm(HttpListenerRequest req)
    {
        string text;
        using (var reader = new StreamReader(req.InputStream, Encoding.UTF8))
            text = reader.ReadToEnd();
        var form = new Dictionary<string, string>();
        foreach (var field in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            var kv = field.Split('=', 2);
            form[Uri.UnescapeDataString(kv[0].Replace('+', ' '))] = kv.Length == 2 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "";
        }
        return form;
    }

    static string Error(string message)
    {
        return JsonSerializer.Serialize(new { errors = new[] { new { message } } }, JsonOptions);
    }
}
