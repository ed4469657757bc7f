/*
 * Stand-in of the store's web service: starts Server on 127.0.0.1 at the port given (default
 * 8080), with the data folder beside the program, and reads typed commands from standard input.
 */
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            string data = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data");
            using (var server = new Server(data))
            {
                server.Start(port);
                Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/ (type 'help' for commands)");
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                    Console.WriteLine(server.Command(line));
                if (line == null) Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
