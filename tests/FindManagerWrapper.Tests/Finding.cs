using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using FindManagerWrapper;
using UPnPDevice;
using Xunit;

// Every test points UPNP_SSDP_ENDPOINT, one setting of the process, at its own stand-in device.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FindManagerWrapper.Tests
{
    /// <summary>
    /// A stand-in device host serving the named folders, and a FindManagerNet pointed at it that
    /// queues every event it raises.
    /// </summary>
    public sealed class Finding : IDisposable
    {
        public const string GatewayUdn = "uuid:0b9d1a40-6c1e-4d2a-9f1b-000000000001";
        public const string LightUdn = "uuid:0b9d1a40-6c1e-4d2a-9f1b-000000000003";
        public readonly UPnPDeviceHost Host;
        public readonly FindManagerNet Finder;
        public readonly BlockingCollection<EventArgs> Events = new BlockingCollection<EventArgs>();

        public Finding(int eventTimeout, SynchronizationContext context, params string[] folders)
        {
            Host = new UPnPDeviceHost(0, eventTimeout, folders.Select(folder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder)).ToArray());
            Environment.SetEnvironmentVariable("UPNP_SSDP_ENDPOINT", Host.Endpoint);
            Finder = context == null ? new FindManagerNet() : new FindManagerNet(context);
            Finder.OnStartFind += (sender, e) => Events.Add(e);
            Finder.OnStopFind += (sender, e) => Events.Add(e);
            Finder.OnAddDevice += (sender, e) => Events.Add(e);
            Finder.OnRemoveDevice += (sender, e) => Events.Add(e);
            Finder.OnServiceVariableChanged += (sender, e) => Events.Add(e);
            Finder.OnServiceInstanceDied += (sender, e) => Events.Add(e);
        }

        public Finding(params string[] folders)
            : this(1800, null, folders)
        {
        }

        /// <summary>
        /// Takes events until one of type T, or fails after 10 seconds without one.
        /// </summary>
        public T Next<T>() where T : EventArgs
        {
            while (Events.TryTake(out EventArgs e, 10000))
            {
                if (e is T found)
                {
                    return found;
                }
            }
            throw new TimeoutException("no " + typeof(T).Name);
        }

        /// <summary>
        /// Starts a find and waits until its search window closes.
        /// </summary>
        public void FindAll()
        {
            Assert.True(Finder.Start());
            Assert.False(Next<StopFindArgs>().IsCancelled);
        }

        public DeviceNet Device(string friendlyName)
        {
            return Finder.Cast<DeviceNet>().Single(device => device.GetDocumentContent().Contains("<friendlyName>" + friendlyName + "</friendlyName>"));
        }

        public void Dispose()
        {
            Finder.Dispose();
            Host.Dispose();
        }
    }
}
