// Stand-in for the game's score server (the maker's web server, which can't be had here): a small
// HTTP server on 127.0.0.1 that keeps the scores in memory while it runs. It answers
//   /ipaddress.txt: its own address, 127.0.0.1:PORT
//   /games/xna/bubblezoid/getscores.php?gametype=&difficulty=: the table's 10 best, as
//     name=...,score=...,date=...<BR> records
//   /games/xna/bubblezoid/addscore.php?name=&score=&gametype=&difficulty=: keeps the score
// Table names match whatever their case. A request may name any host in absolute form, as it does
// through a proxy, so the game reaches it with http_proxy=http://127.0.0.1:PORT.
// Usage: ScoreServer.exe PORT
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace ScoreServer
{
    static class Program
    {
        class Score
        {
            public string name, date;
            public int score;
        }

        static readonly Dictionary<string, List<Score>> tables = new Dictionary<string, List<Score>>();
        static readonly Encoding latin1 = Encoding.GetEncoding("iso-8859-1");
        static string address;

        static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            address = "127.0.0.1:" + port;
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Score server on " + address);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    try
                    {
                        Serve(client.GetStream());
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        static void Serve(Stream stream)
        {
            StreamReader reader = new StreamReader(stream, latin1);
            string[] request = (reader.ReadLine() ?? "").Split(' ');
            while (!string.IsNullOrEmpty(reader.ReadLine()))
            {
            }

            string status = "200 OK", body;
            Uri uri = new Uri(new Uri("http://" + address), request.Length > 1 ? request[1] : "/");
            Dictionary<string, string> query = uri.Query.TrimStart('?').Split('&').Where(p => p.Contains("="))
                .ToDictionary(p => p.Substring(0, p.IndexOf('=')).ToLowerInvariant(), p => Uri.UnescapeDataString(p.Substring(p.IndexOf('=') + 1)));
            switch (uri.AbsolutePath.ToLowerInvariant())
            {
                case "/ipaddress.txt":
                    body = address;
                    break;
                case "/games/xna/bubblezoid/getscores.php":
                    body = string.Concat(Table(query).Take(10).Select(s => "name=" + s.name + ",score=" + s.score + ",date=" + s.date + "<BR>"));
                    break;
                case "/games/xna/bubblezoid/addscore.php":
                    List<Score> table = Table(query);
                    table.Add(new Score { name = Value(query, "name"), score = int.Parse(Value(query, "score")), date = DateTime.Today.ToString("yyyy-MM-dd") });
                    table.Sort((a, b) => b.score.CompareTo(a.score));
                    body = "OK";
                    break;
                default:
                    status = "404 Not Found";
                    body = "Not found";
                    break;
            }

            byte[] content = latin1.GetBytes(body);
            byte[] head = latin1.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(content, 0, content.Length);
        }

        static string Value(Dictionary<string, string> query, string key)
        {
            string value;
            return query.TryGetValue(key, out value) ? value : "";
        }

        // One table for each mode and difficulty, named in any case
        static List<Score> Table(Dictionary<string, string> query)
        {
            string key = (Value(query, "gametype") + "/" + Value(query, "difficulty")).ToLowerInvariant();
            if (!tables.ContainsKey(key))
                tables[key] = new List<Score>();
            return tables[key];
        }
    }
}
