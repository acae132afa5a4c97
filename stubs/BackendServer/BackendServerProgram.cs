// Starts the stand-in for the vendor's servers: dotnet run --project stubs/BackendServer -- <port> [dataFolder]
using System;

namespace BackendServer
{
    public static class BackendServerProgram
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out var port))
            {
                Console.Error.WriteLine("usage: BackendServer <port> [dataFolder]");
                return 2;
            }

            using var host = BackendServerHost.Start(port, args.Length > 1 ? args[1] : null);
            Console.WriteLine($"Backend, shop and logs cloud stand-in listening on {host.Url}");
            host.WaitForShutdown();
            return 0;
        }
    }
}
