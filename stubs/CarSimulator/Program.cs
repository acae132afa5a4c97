// Stands in for the car: console program. CarSimulator [--port 6801] [--udp-port 6811] [--profile single|dual] [--vin VIN] [--custom-code VERSION]
using System;
using System.Threading;

namespace CarSimulator
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int tcpPort = 6801, udpPort = 6811;
            string profile = "single", vin = null, customCode = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": tcpPort = int.Parse(args[i + 1]); break;
                    case "--udp-port": udpPort = int.Parse(args[i + 1]); break;
                    case "--profile": profile = args[i + 1]; break;
                    case "--vin": vin = args[i + 1]; break;
                    case "--custom-code": customCode = args[i + 1]; break;
                    default:
                        Console.Error.WriteLine($"unknown option {args[i]}");
                        return 2;
                }
            }

            var car = Car.Create(profile);
            if (vin != null)
                car.SetVin(vin);
            if (customCode != null)
                car[Car.DmeMaster].DifVariants[0x08] += $"CCv{customCode}_";
            using var host = new SimulatorHost(car).Start(tcpPort, udpPort);
            Console.WriteLine($"car '{profile}' VIN {car.Vin}: HSFZ on 127.0.0.1:{host.TcpPort}, discovery on 127.0.0.1:{host.UdpPort} (Ctrl+C stops)");
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Set(); };
            stop.Wait();
            return 0;
        }
    }
}
