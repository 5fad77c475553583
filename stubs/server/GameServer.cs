// Stands in for the game's server: an HttpListener on http://localhost:8110/ answering the game's API and help pages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Encodings.Web;
using System.Threading;

public static class GameServer
{
    public const int Port = 8110;
    /// <summary>Name of the session cookie set with every reply to a known user.</summary>
    public const string CookieName = "sid";

    internal static readonly JsonSerializerOptions Json = new JsonSerializerOptions
    {
        IncludeFields = true,
        PropertyNameCaseInsensitive = true,
        ReadCommentHandling = JsonCommentHandling.Skip,
        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    };

    private static readonly object s_Lock = new object();
    private static HttpListener s_Listener;
    private static Thread s_Thread;

    /// <summary>
    /// Starts the listener on a background thread unless something already answers on
    /// localhost:8110; returns true if it started one.
    /// </summary>
    public static bool EnsureRunning(string dataDir)
    {
        lock (s_Lock)
        {
            if (s_Listener != null || Answers())
            {
                return false;
            }
            Api.Init(Store.Load(dataDir), Settings.Load());
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:" + Port + "/");
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            s_Listener = listener;
            s_Thread = new Thread(() => Loop(listener)) { IsBackground = true, Name = "GameServer" };
            s_Thread.Start();
            return true;
        }
    }

    public static void Stop()
    {
        lock (s_Lock)
        {
            if (s_Listener == null)
            {
                return;
            }
            s_Listener.Close();
            s_Thread.Join();
            s_Listener = null;
            s_Thread = null;
        }
    }

    public static void Main(string[] args)
    {
        string dataDir = ".";
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (args[i] == "--data")
            {
                dataDir = args[i + 1];
            }
        }
        if (!EnsureRunning(dataDir))
        {
            Console.Error.WriteLine("Something already answers on localhost:" + Port);
            Environment.ExitCode = 1;
            return;
        }
        Console.WriteLine("Game server stand-in on http://localhost:" + Port + "/, store in " + Path.GetFullPath(dataDir));
        ManualResetEventSlim quit = new ManualResetEventSlim();
        Console.CancelKeyPress += (sender, e) => { e.Cancel = true; quit.Set(); };
        quit.Wait();
        Stop();
    }

    private static bool Answers()
    {
        try
        {
            using (TcpClient client = new TcpClient())
            {
                return client.ConnectAsync("localhost", Port).Wait(1000) && client.Connected;
            }
        }
        catch (Exception)
        {
            return false;
        }
    }

    // One request at a time, so the store needs no further locking.
    private static void Loop(HttpListener listener)
    {
        while (true)
        {
            HttpListenerContext ctx;
            try
            {
                ctx = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            try
            {
                Handle(ctx);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                ctx.Response.StatusCode = 500;
            }
            try
            {
                ctx.Response.Close();
            }
            catch (Exception)
            {
            }
        }
    }

    private static void Handle(HttpListenerContext ctx)
    {
        HttpListenerRequest req = ctx.Request;
        string path = req.Url.AbsolutePath;
        Call call = new Call(ReadForm(req), Cookies(req.Headers["Cookie"]));
        string body;
        string type;
        if (path.StartsWith("/ajax/"))
        {
            Dictionary<string, object> reply = Api.Answer(path.Substring("/ajax".Length), call);
            if (reply == null)
            {
                ctx.Response.StatusCode = 404;
                return;
            }
            // The client runs Regex.Unescape over the whole text before parsing it, so each
            // backslash of the JSON is doubled to come out as written.
            body = JsonSerializer.Serialize(reply, Json).Replace("\\", "\\\\");
            type = "application/json; charset=utf-8";
        }
        else
        {
            body = Api.HelpPage(path, call);
            if (body == null)
            {
                ctx.Response.StatusCode = 404;
                return;
            }
            type = "text/html; charset=utf-8";
        }
        if (call.SetCookie != null)
        {
            ctx.Response.AppendHeader("Set-Cookie", call.SetCookie);
        }
        else if (call.User != null)
        {
            ctx.Response.AppendHeader("Set-Cookie", CookieName + "=" + call.User.token + "; path=/");
        }
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        ctx.Response.ContentType = type;
        ctx.Response.ContentLength64 = bytes.Length;
        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
    }

    // The form the client posts (application/x-www-form-urlencoded), and query parameters.
    private static Dictionary<string, string> ReadForm(HttpListenerRequest req)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        string text = req.Url.Query.TrimStart('?');
        if (req.HasEntityBody)
        {
            using (StreamReader reader = new StreamReader(req.InputStream, Encoding.UTF8))
            {
                text += "&" + reader.ReadToEnd();
            }
        }
        foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
            form[key] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
        }
        return form;
    }

    private static List<string> Cookies(string header)
    {
        List<string> values = new List<string>();
        foreach (string part in (header ?? string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = part.IndexOf('=');
            if (eq > 0)
            {
                values.Add(part.Substring(eq + 1).Trim());
            }
        }
        return values;
    }
}

/// <summary>One request: its form fields, the cookie values it carried, and the user it is for.</summary>
internal sealed class Call
{
    public readonly Dictionary<string, string> Form;
    public readonly List<string> CookieValues;
    public User User;
    public string SetCookie;

    public Call(Dictionary<string, string> form, List<string> cookieValues)
    {
        Form = form;
        CookieValues = cookieValues;
    }

    public string Get(string key)
    {
        string value;
        return Form.TryGetValue(key, out value) ? value : string.Empty;
    }
}
