using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UPnPDevice;
using Xunit;

namespace FindManagerWrapper.Tests
{
    /// <summary>
    /// Each test drives FindManagerNet through the Finding helper against local device hosts, and
    /// waits on its event queue with a timeout so a missing event fails the test instead of hanging
    /// it.
    /// </summary>
    public class FindTests
    {
        [Fact]
        public void StartFindsEachRootDeviceThenEndsWithTheSearchWindow()
        {
            using (Finding finding = new Finding("gateway", "light"))
            {
                Assert.True(finding.Finder.Start());
                // A second Start while a find is running is refused.
                Assert.False(finding.Finder.Start());
                List<EventArgs> events = new List<EventArgs>();
                do
                {
                    // Service variable events can arrive between the find events, so they are left
                    // out of the count.
                    Assert.True(finding.Events.TryTake(out EventArgs e, 10000));
                    if (!(e is ServiceVariableChangedArgs))
                    {
                        events.Add(e);
                    }
                }
                while (!(events.Last() is StopFindArgs));
                // The expected order is StartFind, two AddDevice with indexes 0 and 1, then
                // StopFind, which makes four events.
                Assert.Equal(finding.Finder.FindId, ((StartFindArgs)events[0]).FindId);
                Assert.Equal(new[] { 0, 1 }, events.OfType<AddDeviceArgs>().Select(e => e.Index));
                Assert.Equal(4, events.Count);
                // A find that ends with its search window is not reported as cancelled.
                Assert.False(((StopFindArgs)events[3]).IsCancelled);
                Assert.Equal(2, finding.Finder.CollectionSize);
                Assert.False(finding.Finder.IsCollectionEmpty);
                Assert.Equal(new[] { finding.Finder[0].GetDocumentContent(), finding.Finder[1].GetDocumentContent() }, finding.Finder.Cast<DeviceNet>().Select(device => device.GetDocumentContent()));
                Assert.Contains("Stand-in Gateway", finding.Finder[0].GetDocumentContent());
                // An index past the end or below zero returns null rather than throwing.
                Assert.Null(finding.Finder[2]);
                Assert.Null(finding.Finder[-1]);
            }
        }

        [Fact]
        public void StartAgainClearsTheLastFindAndTakesTheNextId()
        {
            using (Finding finding = new Finding("light"))
            {
                finding.FindAll();
                int firstId = finding.Finder.FindId;
                // This enumerator is taken before the restart so the test can show that the next
                // Start invalidates it.
                IEnumerator devices = finding.Finder.GetEnumerator();
                Assert.True(devices.MoveNext());
                // The find started by FindAll can still be stopped, and that stop is reported as
                // cancelled.
                Assert.True(finding.Finder.Stop());
                Assert.True(finding.Next<StopFindArgs>().IsCancelled);
                finding.FindAll();
                // Each Start takes the next id and clears the old collection, so one device is
                // counted, not two.
                Assert.Equal(firstId + 1, finding.Finder.FindId);
                Assert.Equal(1, finding.Finder.CollectionSize);
                // The collection changed under the enumerator, so MoveNext throws, as a versioned
                // .NET collection does.
                Assert.Throws<InvalidOperationException>(() => devices.MoveNext());
            }
        }

        [Fact]
        public void StopCancelsTheFindAndRaisesNoMore()
        {
            using (Finding finding = new Finding("gateway"))
            {
                // Stop with no find running returns false, both before the first Start and after a
                // Stop.
                Assert.False(finding.Finder.Stop());
                Assert.True(finding.Finder.Start());
                Assert.True(finding.Finder.Stop());
                Assert.True(finding.Next<StopFindArgs>().IsCancelled);
                Assert.False(finding.Finder.Stop());
                // Nothing may be raised after the cancelled StopFind, checked over a 4 s quiet
                // window.
                Assert.False(finding.Events.TryTake(out EventArgs late, 4000), "event after Stop: " + late);
            }
        }

        [Fact]
        public void StopOrDisposeRightAfterStartLeavesTheProgramRunning()
        {
            using (UPnPDeviceHost host = new UPnPDeviceHost(0, 1800))
            {
                // Running the pairs in a child process turns a crash or hang after Start and Stop
                // or Dispose into a non-zero exit code or a timeout.
                ProcessStartInfo info = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StartStopPairs.exe")) { UseShellExecute = false };
                // The child reaches the host through the same variable the tests set for the
                // finder.
                info.EnvironmentVariables["UPNP_SSDP_ENDPOINT"] = host.Endpoint;
                using (Process pairs = Process.Start(info))
                {
                    Assert.True(pairs.WaitForExit(30000));
                    Assert.Equal(0, pairs.ExitCode);
                }
            }
        }

        [Fact]
        public void AnAnswerWithARelativeLocationIsSkipped()
        {
            using (Finding finding = new Finding())
            using (UdpClient device = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                // This is set before Start so the search goes to this bare socket, which answers
                // by hand.
                Environment.SetEnvironmentVariable("UPNP_SSDP_ENDPOINT", "127.0.0.1:" + ((IPEndPoint)device.Client.LocalEndPoint).Port);
                // Without this timeout, Receive would block forever if no search arrives.
                device.Client.ReceiveTimeout = 10000;
                Assert.True(finding.Finder.Start());
                IPEndPoint searcher = null;
                device.Receive(ref searcher);
                // LOCATION has no scheme or host. The find must still end uncancelled, with no
                // device added.
                byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nLOCATION: description.xml\r\nST: upnp:rootdevice\r\nUSN: uuid:x::upnp:rootdevice\r\n\r\n");
                device.Send(answer, answer.Length, searcher);
                Assert.False(finding.Next<StopFindArgs>().IsCancelled);
                Assert.True(finding.Finder.IsCollectionEmpty);
            }
        }

        [Fact]
        public void ByebyeRemovesTheDevice()
        {
            using (Finding finding = new Finding("gateway", "light"))
            {
                finding.FindAll();
                // After the gateway is removed the light moves down to index 0, so both removals
                // report index 0.
                finding.Host.Bye();
                RemoveDeviceArgs gateway = finding.Next<RemoveDeviceArgs>();
                RemoveDeviceArgs light = finding.Next<RemoveDeviceArgs>();
                Assert.Equal(new object[] { Finding.GatewayUdn, "Stand-in Gateway", 0 }, new object[] { gateway.UDN, gateway.FriendlyName, gateway.RemovedIndex });
                Assert.Equal(new object[] { Finding.LightUdn, "Stand-in Light", 0 }, new object[] { light.UDN, light.FriendlyName, light.RemovedIndex });
                // Removal events carry the id of the current find.
                Assert.Equal(gateway.FindId, finding.Finder.FindId);
                Assert.True(finding.Finder.IsCollectionEmpty);
            }
        }

        [Fact]
        public void ServiceEventsArriveUntilTheDeviceDies()
        {
            using (Finding finding = new Finding(2, null, "gateway"))
            {
                Assert.True(finding.Finder.Start());
                // The first change event reports the value the service already holds.
                ServiceVariableChangedArgs initial = finding.Next<ServiceVariableChangedArgs>();
                Assert.Equal(new[] { "ConnectionStatus", "Connected" }, new[] { initial.VarName, initial.VarValue });
                Assert.Equal(3, initial.Service.ActionsCount);
                Thread.Sleep(2500);
                finding.Host.Set("urn:upnp-org:serviceId:WANIPConn1", "ConnectionStatus", "Disconnected");
                Assert.Equal("Disconnected", finding.Next<ServiceVariableChangedArgs>().VarValue);
                // Stopping the host is reported as ServiceInstanceDied, and the service object
                // keeps its action count.
                finding.Host.Dispose();
                ServiceInstanceDiedArgs died = finding.Next<ServiceInstanceDiedArgs>();
                Assert.Equal(3, died.Service.ActionsCount);
                Assert.Equal(1200, died.Service.LastTransportStatus);
            }
        }

        /// <summary>
        /// Counts posts but still hands them on, so events are still delivered.
        /// </summary>
        private sealed class CountingContext : SynchronizationContext
        {
            public int Posts;

            public override void Post(SendOrPostCallback d, object state)
            {
                Interlocked.Increment(ref Posts);
                base.Post(d, state);
            }
        }

        [Fact]
        public void EventsArePostedToTheGivenContext()
        {
            CountingContext context = new CountingContext();
            using (Finding finding = new Finding(1800, context, "light"))
            {
                finding.FindAll();
                // At least two posts show that events go through the given context rather than
                // straight to handlers.
                Assert.True(context.Posts >= 2, "posts: " + context.Posts);
            }
        }

        /// <summary>
        /// Keeps every posted callback and never runs it, so the test decides when delivery
        /// happens.
        /// </summary>
        private sealed class HoldingContext : SynchronizationContext
        {
            public readonly BlockingCollection<KeyValuePair<SendOrPostCallback, object>> Held = new BlockingCollection<KeyValuePair<SendOrPostCallback, object>>();

            public override void Post(SendOrPostCallback d, object state)
            {
                Held.Add(new KeyValuePair<SendOrPostCallback, object>(d, state));
            }
        }

        [Fact]
        public void EventsPostedBeforeTheirLastHandlerIsRemovedAreDropped()
        {
            HoldingContext context = new HoldingContext();
            using (UPnPDeviceHost host = new UPnPDeviceHost(0, 1800, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "light")))
            using (FindManagerNet finder = new FindManagerNet(context))
            {
                Environment.SetEnvironmentVariable("UPNP_SSDP_ENDPOINT", host.Endpoint);
                AddDeviceEvent add = (sender, e) => Assert.Fail("removed OnAddDevice handler called");
                StopFindEvent stop = (sender, e) => Assert.Fail("removed OnStopFind handler called");
                finder.OnAddDevice += add;
                finder.OnStopFind += stop;
                Assert.True(finder.Start());
                List<KeyValuePair<SendOrPostCallback, object>> posted = new List<KeyValuePair<SendOrPostCallback, object>>();
                while (!(posted.LastOrDefault().Value is StopFindArgs))
                {
                    Assert.True(context.Held.TryTake(out KeyValuePair<SendOrPostCallback, object> post, 10000));
                    posted.Add(post);
                }
                Assert.Contains(posted, post => post.Value is AddDeviceArgs);
                // The handlers are removed before the held callbacks run. Running them must not
                // reach the removed handlers, so removal counts at delivery, not at posting.
                finder.OnAddDevice -= add;
                finder.OnStopFind -= stop;
                foreach (KeyValuePair<SendOrPostCallback, object> post in posted)
                {
                    post.Key(post.Value);
                }
            }
        }

        [Fact]
        public void DisposeDuringAFindEndsItsEvents()
        {
            using (Finding finding = new Finding("gateway", "light"))
            {
                Assert.True(finding.Finder.Start());
                // StartFind was already raised. Dispose then ends the find with a cancelled
                // StopFind, and nothing follows it.
                finding.Finder.Dispose();
                Assert.IsType<StartFindArgs>(finding.Next<EventArgs>());
                Assert.True(finding.Next<StopFindArgs>().IsCancelled);
                Assert.False(finding.Events.TryTake(out EventArgs late, 4000), "event after Dispose: " + late);
            }
        }

        [Fact]
        public void SsdpServiceStoppedRefusesStart()
        {
            using (Finding finding = new Finding("light"))
            {
                // With the SSDP service stopped, Start returns false and raises nothing.
                Assert.True(FindManagerNet.ControlSSDPService(false));
                try
                {
                    Assert.False(finding.Finder.Start());
                    Assert.Empty(finding.Events);
                }
                finally
                {
                    // The service is restarted even if an assert fails, so later tests do not find
                    // it stopped.
                    Assert.True(FindManagerNet.ControlSSDPService(true));
                }
                // After the restart a find works again.
                finding.FindAll();
            }
        }
    }
}
