// Finds the UPnP devices that answer at UPNP_SSDP_ENDPOINT, prints each as a tree when the search
// window closes, then prints events as they arrive until Enter or the end of input.
using System;
using FindManagerWrapper;

namespace Browse
{
    internal static class Program
    {
        private static void Main()
        {
            using (FindManagerNet finder = new FindManagerNet())
            {
                finder.OnStartFind += (sender, e) => Console.WriteLine("find " + e.FindId + " started");
                finder.OnAddDevice += (sender, e) => Console.WriteLine("device " + e.Index + " found");
                // Devices print only when the search ends on its own; a cancelled find prints
                // nothing more.
                finder.OnStopFind += (sender, e) =>
                {
                    Console.WriteLine("find " + e.FindId + (e.IsCancelled ? " stopped" : " done"));
                    if (!e.IsCancelled)
                    {
                        // Enumerating the finder makes MoveNext throw if a device is added or
                        // removed while this loop runs.
                        foreach (DeviceNet device in finder)
                        {
                            Print(device, "");
                        }
                    }
                };
                finder.OnRemoveDevice += (sender, e) => Console.WriteLine("device " + e.RemovedIndex + " left: " + e.FriendlyName + " " + e.UDN);
                finder.OnServiceVariableChanged += (sender, e) => Console.WriteLine("variable " + e.VarName + " = " + e.VarValue);
                finder.OnServiceInstanceDied += (sender, e) => Console.WriteLine("service died, status " + e.Service.LastTransportStatus);
                finder.Start();
                // Returns on Enter, or with null at the end of input. The handlers keep printing
                // while this blocks.
                Console.ReadLine();
                finder.Stop();
            }
        }

        private static void Print(DeviceNet device, string indent)
        {
            Console.WriteLine(indent + (device.IsRoot ? "root device" : "nested device"));
            if (device.IsRoot)
            {
                // Only roots print their document, because a nested device's document is contained
                // in its root's and would print twice.
                Console.WriteLine(device.GetDocumentContent());
            }
            // EnumeratorSwitch stays set on the device, so each loop sets it first. Each nested
            // device gets its own setting in the recursive call.
            device.EnumeratorSwitch = EnumSwitch.Services;
            foreach (ServiceNet service in device)
            {
                Console.WriteLine(indent + "  service: " + service.ActionsCount + " actions, status " + service.LastTransportStatus);
                foreach (ActionNet action in service)
                {
                    Console.WriteLine(indent + "    action: " + action.ArgumentCount + " arguments, " + action.ArgumentInCount + " in");
                }
            }
            device.EnumeratorSwitch = EnumSwitch.Icons;
            foreach (IconParamNet icon in device)
            {
                Console.WriteLine(indent + "  icon: " + icon.Url + " " + icon.Mime + " " + icon.Width + "x" + icon.Height + "x" + icon.Depth);
            }
            device.EnumeratorSwitch = EnumSwitch.Devices;
            foreach (DeviceNet nested in device)
            {
                Print(nested, indent + "  ");
            }
        }
    }
}
