// Stand-in for the event's backend API: starts the server of EventApiServer from the command line.
// Arguments: --urls URL (default http://127.0.0.1:5080) and --data FOLDER (default the data
// folder beside the program, a copy of stubs/EventApi/data).
using System;
using System.IO;

namespace EventApi
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var url = "http://127.0.0.1:5080";
            var dataFolder = Path.Combine(AppContext.BaseDirectory, "data");

            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--urls") url = args[i + 1];
                if (args[i] == "--data") dataFolder = args[i + 1];
            }

            var server = EventApiServer.Start(dataFolder, url);
            Console.WriteLine($"Event API on {url}, data {Path.GetFullPath(dataFolder)}");
            server.WaitForShutdown();
        }
    }
}
