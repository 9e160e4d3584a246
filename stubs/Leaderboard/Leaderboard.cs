// Stand-in for the game's leaderboard server (http://leaderboard.example/whothat2/), which can't be had here.
// Listens on a loopback port; the game reaches it through the standard http_proxy setting.
// Keeps its players in memory:
//   query.php?U=<name>     -> "yes" and the name is taken when no one has it, "no" otherwise;
//   ?U=<name>&S=<score>    -> keeps the score, answers "<rank> <name1> <score1> ..." for at most the five best.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public class Leaderboard
{
    private readonly Dictionary<string, int> players = new Dictionary<string, int>();
    private readonly TcpListener listener;
    public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

    public Leaderboard(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        _ = Serve();
    }

    static void Main(string[] args)
    {
        Leaderboard server = new Leaderboard(int.Parse(args[0]));
        Console.WriteLine("leaderboard stand-in on 127.0.0.1:" + server.Port);
        Thread.Sleep(Timeout.Infinite);
    }

    async Task Serve()
    {
        while (true)
        {
            using TcpClient client = await listener.AcceptTcpClientAsync();
            NetworkStream stream = client.GetStream();
            StreamReader reader = new StreamReader(stream);
            // A proxied request names the whole URL; a direct one only the path.
            Uri url = new Uri(new Uri("http://leaderboard.example/"), (await reader.ReadLineAsync()).Split(' ')[1]);
            while (!string.IsNullOrEmpty(await reader.ReadLineAsync()))
            {
            }
            string status = "200 OK", body;
            try
            {
                body = Answer(url);
            }
            catch (Exception e)
            {
                status = "400 Bad Request";
                body = e.Message;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            await stream.WriteAsync(Encoding.ASCII.GetBytes($"HTTP/1.1 {status}\r\nContent-Type: text/plain\r\nContent-Length: {bytes.Length}\r\nConnection: close\r\n\r\n"));
            await stream.WriteAsync(bytes);
        }
    }

    string Answer(Uri url)
    {
        var query = HttpUtility.ParseQueryString(url.Query);
        string name = query["U"] ?? throw new ArgumentException("no U");
        if (url.AbsolutePath.EndsWith("/query.php"))
        {
            return players.TryAdd(name, 0) ? "yes" : "no";
        }
        players[name] = int.Parse(query["S"]);
        var best = players.OrderByDescending(p => p.Value).ThenBy(p => p.Key, StringComparer.Ordinal).ToList();
        int rank = best.FindIndex(p => p.Key == name) + 1;
        return string.Join(" ", best.Take(5).Select(p => p.Key + " " + p.Value).Prepend(rank.ToString()));
    }
}
