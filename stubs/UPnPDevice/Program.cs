// Starts the stand-in UPnP device host (see UPnPDeviceHost.cs) from the command line:
//   UPnPDevice.exe [--port N] [--timeout SECONDS] FOLDER...
// Commands on standard input: set <serviceId> <variable> <value>, and bye.
using System;
using System.Collections.Generic;

namespace UPnPDevice
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            int port = 1900, timeout = 1800;
            List<string> folders = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[++i]);
                }
                else if (args[i] == "--timeout")
                {
                    timeout = int.Parse(args[++i]);
                }
                else
                {
                    folders.Add(args[i]);
                }
            }
            UPnPDeviceHost host = new UPnPDeviceHost(port, timeout, folders.ToArray());
            Console.WriteLine("UPNP_SSDP_ENDPOINT=" + host.Endpoint);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 4 && words[0] == "set")
                {
                    host.Set(words[1], words[2], words[3]);
                }
                else if (line.Trim() == "bye")
                {
                    host.Bye();
                    return;
                }
            }
            host.Dispose();
        }
    }
}
