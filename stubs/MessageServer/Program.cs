// Stand-in for the message channel server that MessageListener asks for messages, and for the host of their images.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

// Listens on 127.0.0.1 only. A run reaches it through http_proxy, so requests come in absolute form
// ("GET http://host/path HTTP/1.1"); plain paths are answered the same way.
public static class Program
{
    private const string CHANNEL_PATH = "/rest/1.0/channel/";
    private const int DEFAULT_PORT = 8085;

    private static string _messagesFile;

    public static int Main(string[] args)
    {
        if (args.Length < 1 || args.Length > 2)
        {
            Console.Error.WriteLine("usage: MessageServer <messages.json> [port]");
            return 2;
        }
        _messagesFile = Path.GetFullPath(args[0]);
        if (!File.Exists(_messagesFile))
        {
            Console.Error.WriteLine("No messages file at " + _messagesFile);
            return 2;
        }
        int port = args.Length > 1 ? int.Parse(args[1]) : DEFAULT_PORT;

        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("Message server on http://127.0.0.1:" + port + "/ answering " + CHANNEL_PATH + "* with " + _messagesFile);
        Console.WriteLine("Point a run at it with: http_proxy=http://127.0.0.1:" + port);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            Task.Run(() => Serve(client));
        }
    }

    private static void Serve(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            try
            {
                StreamReader reader = new StreamReader(stream, Encoding.ASCII, false, 1024, true);
                string requestLine = reader.ReadLine();
                string header;
                do
                {
                    header = reader.ReadLine();
                }
                while (!string.IsNullOrEmpty(header));
                if (requestLine == null)
                {
                    return;
                }

                string[] parts = requestLine.Split(' ');
                Uri target = parts.Length == 3 ? ToUri(parts[1]) : null;
                if (target == null)
                {
                    Answer(stream, 400, "text/plain", Encoding.UTF8.GetBytes("Bad request"));
                    return;
                }
                Answer(stream, target, parts[0]);
            }
            catch (IOException e)
            {
                Console.WriteLine("Connection dropped: " + e.Message);
            }
        }
    }

    private static Uri ToUri(string target)
    {
        Uri uri;
        if (Uri.TryCreate(target, UriKind.Absolute, out uri) && (uri.Scheme == "http" || uri.Scheme == "https"))
        {
            return uri;
        }
        return target.StartsWith("/") && Uri.TryCreate("http://127.0.0.1" + target, UriKind.Absolute, out uri) ? uri : null;
    }

    private static void Answer(Stream stream, Uri target, string method)
    {
        string path = target.AbsolutePath;
        if (method != "GET")
        {
            Log(method, target, 405);
            Answer(stream, 405, "text/plain", Encoding.UTF8.GetBytes("Only GET is served"));
        }
        else if (path.StartsWith(CHANNEL_PATH) && path.Length > CHANNEL_PATH.Length)
        {
            // The file is read on each request, so it can be edited while the server runs.
            byte[] body = File.ReadAllBytes(_messagesFile);
            Log(method, target, 200);
            Answer(stream, 200, "application/json", body);
        }
        else
        {
            int[] size = FindImageSize(path);
            Log(method, target, size == null ? 404 : 200);
            if (size == null)
            {
                Answer(stream, 404, "text/plain", Encoding.UTF8.GetBytes("Not found"));
            }
            else
            {
                Answer(stream, 200, "image/png", BlankPng(size[0], size[1]));
            }
        }
    }

    private static void Log(string method, Uri target, int status)
    {
        Console.WriteLine(status + " " + method + " " + target);
    }

    private static void Answer(Stream stream, int status, string contentType, byte[] body)
    {
        string reason = status == 200 ? "OK" : status == 404 ? "Not Found" : status == 405 ? "Method Not Allowed" : "Bad Request";
        string head = "HTTP/1.1 " + status + " " + reason + "\r\nContent-Type: " + contentType
            + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
        byte[] headBytes = Encoding.ASCII.GetBytes(head);
        stream.Write(headBytes, 0, headBytes.Length);
        stream.Write(body, 0, body.Length);
    }

    // The image a message of the file names under this path, as width and height wide enough for its
    // click targets; null when no message names it.
    private static int[] FindImageSize(string path)
    {
        try
        {
            using (JsonDocument messages = JsonDocument.Parse(File.ReadAllText(_messagesFile)))
            {
                foreach (JsonElement message in messages.RootElement.EnumerateArray())
                {
                    JsonElement payloadText;
                    if (!message.TryGetProperty("payload", out payloadText) || payloadText.ValueKind != JsonValueKind.String)
                    {
                        continue;
                    }
                    using (JsonDocument payload = JsonDocument.Parse(payloadText.GetString()))
                    {
                        JsonElement imageUrl;
                        Uri imageUri;
                        if (payload.RootElement.ValueKind == JsonValueKind.Object
                            && payload.RootElement.TryGetProperty("image_url", out imageUrl)
                            && Uri.TryCreate(imageUrl.GetString(), UriKind.Absolute, out imageUri)
                            && imageUri.AbsolutePath == path)
                        {
                            return ClickTargetsExtent(payload.RootElement);
                        }
                    }
                }
            }
        }
        catch (Exception e) when (e is JsonException || e is InvalidOperationException)
        {
            Console.WriteLine("The messages file is not a JSON array of messages: " + e.Message);
        }
        return null;
    }

    private static int[] ClickTargetsExtent(JsonElement payload)
    {
        int[] size = new int[] { 1, 1 };
        JsonElement targets;
        if (payload.TryGetProperty("click_targets", out targets) && targets.ValueKind == JsonValueKind.Array)
        {
            foreach (JsonElement area in targets.EnumerateArray())
            {
                size[0] = Math.Max(size[0], (int)Math.Ceiling(Number(area, "x") + Number(area, "width")));
                size[1] = Math.Max(size[1], (int)Math.Ceiling(Number(area, "y") + Number(area, "height")));
            }
        }
        return size;
    }

    private static double Number(JsonElement area, string name)
    {
        JsonElement value;
        double result;
        if (!area.TryGetProperty(name, out value))
        {
            return 0;
        }
        if (value.ValueKind == JsonValueKind.Number)
        {
            return value.GetDouble();
        }
        return double.TryParse(value.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result) ? result : 0;
    }

    // A white PNG image.
    private static byte[] BlankPng(int width, int height)
    {
        byte[] pixels = new byte[width * height * 4];
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i] = 255;
        }
        return UnityEngine.PngFile.Encode(width, height, pixels);
    }
}
