// A stand-in for the game's server: answers createuser.php, retrieveuser.php, rank.php and topten.php
// from a players file of one "id|nickname|score" line a player. Each field of a reply is URL-escaped
// and the fields are joined by '|'.
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

public static class Server
{
    // Arguments: the loopback address to listen on, such as http://127.0.0.1:8080/, and the players file.
    public static void Main(string[] args)
    {
        Listen(args[0], args[1]);
        Thread.Sleep(Timeout.Infinite);
    }

    // Listens before it returns, then answers one request at a time on a background thread.
    public static void Listen(string address, string players)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(address);
        listener.Start();
        new Thread(() => { while (true) Answer(listener.GetContext(), players); }) { IsBackground = true }.Start();
    }

    static void Answer(HttpListenerContext context, string players)
    {
        var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
        var rows = (File.Exists(players) ? File.ReadAllLines(players) : new string[0]).Select(l => l.Split('|')).ToList();
        string[] reply = new string[0];
        switch (Path.GetFileName(context.Request.Url.AbsolutePath))
        {
            case "createuser.php":
                // The menu URL-escapes the nickname before posting it.
                string nickname = WebUtility.UrlDecode(form["usernamePost"]);
                reply = new[] { rows.Any(r => r[1] == nickname) ? "taken" : "success" };
                if (reply[0] == "success")
                    File.AppendAllText(players, form["idPost"] + "|" + nickname + "|0\n");
                break;
            case "retrieveuser.php":
                int row = rows.FindIndex(r => r[0] == form["idPost"]);
                if (row >= 0)
                    reply = rows[row].Prepend((row + 1).ToString()).ToArray();
                break;
            case "rank.php":
                int score = int.Parse(form["rankPost"]);
                reply = new[] { "#" + (1 + rows.Count(r => int.Parse(r[2]) > score)), score + " points" };
                break;
            case "topten.php":
                reply = rows.OrderByDescending(r => int.Parse(r[2])).Take(10).Select((r, i) => $"{i + 1}. {r[1]} {r[2]}").ToArray();
                break;
        }
        context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(string.Join("|", reply.Select(WebUtility.UrlEncode))));
        context.Response.Close();
    }
}
