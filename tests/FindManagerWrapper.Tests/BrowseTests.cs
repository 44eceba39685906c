/*
 * Tests browse the devices of one shared find. FoundDevices starts a Finding that serves the
 * gateway and light folders and runs FindAll once in its constructor. Through IClassFixture, xUnit
 * hands that same instance to every BrowseTests instance and disposes it after the last test. Each
 * BrowseTests constructor picks the two root devices out of the finder by friendlyName, so the
 * tests must only read the shared tree or undo what they change, as the handler test does.
 */
using System;
using System.Linq;
using Xunit;

namespace FindManagerWrapper.Tests
{
    /// <summary>
    /// One find of the gateway and the light, browsed by every test of BrowseTests.
    /// </summary>
    public sealed class FoundDevices : IDisposable
    {
        public readonly Finding Finding = new Finding("gateway", "light");

        public FoundDevices()
        {
            Finding.FindAll();
        }

        public void Dispose()
        {
            Finding.Dispose();
        }
    }

    public class BrowseTests : IClassFixture<FoundDevices>
    {
        private readonly DeviceNet _gateway;
        private readonly DeviceNet _light;

        public BrowseTests(FoundDevices found)
        {
            // Finding.Device uses Single, so construction throws when no found device, or more
            // than one, carries the name.
            _gateway = found.Finding.Device("Stand-in Gateway");
            _light = found.Finding.Device("Stand-in Light");
        }

        [Fact]
        public void DeviceTreeMatchesTheDescription()
        {
            Assert.True(_gateway.IsRoot);
            Assert.Null(_gateway.ParentDevice);
            Assert.Equal(1, _gateway.DeviceCount);
            Assert.False(_gateway.IsDeviceCollectionEmpty);
            Assert.True(_light.IsDeviceCollectionEmpty);
            DeviceNet nested = _gateway.get_Device(0);
            Assert.False(nested.IsRoot);
            // Devices are compared by their document text rather than by wrapper identity.
            Assert.Equal(_gateway.GetDocumentContent(), nested.ParentDevice.GetDocumentContent());
            Assert.Equal(_gateway.GetDocumentContent(), nested.RootDevice.GetDocumentContent());
            Assert.StartsWith("<device", nested.GetDocumentContent());
            Assert.Contains("<friendlyName>Stand-in WAN Connection</friendlyName>", nested.GetDocumentContent());
            Assert.DoesNotContain("Stand-in Gateway", nested.GetDocumentContent());
            // Everything after the nested document's first '>' must appear verbatim in the
            // gateway's document, so only the opening device tag is left out of the comparison.
            Assert.Contains(nested.GetDocumentContent().Substring(nested.GetDocumentContent().IndexOf('>') + 1), _gateway.GetDocumentContent());
            // An index outside the collection, including -1, gives null rather than throwing, for
            // devices, services, icons and actions alike.
            Assert.Null(_gateway.get_Device(1));
            Assert.Null(_light.get_Device(0));
            Assert.Equal(new[] { 1, 0 }, new[] { _gateway.ServiceCount, nested.DeviceCount });
            Assert.Null(_gateway.get_Service(1));
            Assert.Null(_gateway.get_Service(-1));
        }

        [Fact]
        public void IconsCarryTheirResolvedUrlsAndSizes()
        {
            Assert.Equal(2, _gateway.IconCount);
            Assert.False(_gateway.IsIconCollectionEmpty);
            Assert.True(_light.IsIconCollectionEmpty);
            IconParamNet first = _gateway[0], second = _gateway[1];
            // The port varies from run to run because the host binds its HTTP listener to port 0,
            // so only the resolved path under the gateway folder is fixed.
            Assert.Matches("^http://127.0.0.1:[0-9]+/gateway/icons/gateway48.png$", first.Url);
            Assert.Equal(new object[] { "image/png", 48, 48, 24 }, new object[] { first.Mime, first.Width, first.Height, first.Depth });
            Assert.Matches("^http://127.0.0.1:[0-9]+/gateway/icons/gateway120.jpg$", second.Url);
            Assert.Equal(new object[] { "image/jpeg", 120, 96, 8 }, new object[] { second.Mime, second.Width, second.Height, second.Depth });
            Assert.Null(_gateway[2]);
            Assert.Null(_light[0]);
        }

        [Fact]
        public void EnumeratorSwitchChoosesWhatForeachYields()
        {
            _gateway.EnumeratorSwitch = EnumSwitch.Services;
            // Cast runs the enumerator that EnumeratorSwitch currently selects, so the same object
            // yields services, icons or devices in turn.
            Assert.Equal(new[] { 2 }, _gateway.Cast<ServiceNet>().Select(service => service.ActionsCount));
            _gateway.EnumeratorSwitch = EnumSwitch.Icons;
            Assert.Equal(new[] { 48, 120 }, _gateway.Cast<IconParamNet>().Select(icon => icon.Width));
            _gateway.EnumeratorSwitch = EnumSwitch.Devices;
            Assert.Contains("Stand-in WAN Connection", _gateway.Cast<DeviceNet>().Single().GetDocumentContent());
        }

        [Fact]
        public void ServicesAndActionsCountTheirScpd()
        {
            ServiceNet wanIp = _gateway.get_Device(0).get_Service(0);
            Assert.Equal(0, wanIp.LastTransportStatus);
            Assert.Contains("Stand-in WAN Connection", wanIp.ParentDevice.GetDocumentContent());
            // Each action is shown as total arguments over in-arguments; "3/3", for example, is an
            // action whose three arguments are all inputs.
            Assert.Equal(new[] { "2/0", "3/3", "0/0" }, wanIp.Cast<ActionNet>().Select(action => action.ArgumentCount + "/" + action.ArgumentInCount));
            Assert.Equal(3, wanIp.ActionsCount);
            Assert.Equal(3, wanIp[1].ParentService.ActionsCount);
            Assert.Null(wanIp[3]);
            Assert.Null(wanIp[-1]);
        }

        [Fact]
        public void MissingScpdLeavesNoActionsAndADeviceErrorStatus()
        {
            ServiceNet dimming = _light.get_Service(1);
            Assert.Equal(0, dimming.ActionsCount);
            Assert.Empty(dimming.Cast<ActionNet>());
            // The light's second service ends up with no actions and status 700, while a service
            // whose SCPD was read reports status 0.
            Assert.Equal(700, dimming.LastTransportStatus);
        }

        /// <summary>
        /// The wrapper is created in a separate method so that no local in the test's own frame
        /// keeps it reachable while GC.Collect runs.
        /// </summary>
        private WeakReference DisposedWrapper(bool dispose)
        {
            DeviceNet wrapper = _gateway.get_Device(0);
            if (dispose)
            {
                wrapper.Dispose();
            }
            return new WeakReference(wrapper);
        }

        [Fact]
        public void DisposeOfADeviceReleasesItsClient()
        {
            // The undisposed wrapper must survive a full collection, so something still references
            // it until Dispose; the disposed one must become collectable.
            WeakReference disposed = DisposedWrapper(true), kept = DisposedWrapper(false);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.False(disposed.IsAlive);
            Assert.True(kept.IsAlive);
        }

        [Fact]
        public void ProcessDeviceReachesItsHandlers()
        {
            ProcessDeviceArgs received = null;
            ProcessDeviceEvent handler = (sender, e) => received = e;
            _light.OnProcessDevice += handler;
            ProcessDeviceArgs args = new ProcessDeviceArgs(_light, "param", 7);
            // Raising directly with the same args object shows that handlers receive that instance
            // itself; after the handler is removed, a second raise must not reach it.
            _light.raise_OnProcessDevice(_light, args);
            Assert.Same(args, received);
            _light.OnProcessDevice -= handler;
            received = null;
            _light.raise_OnProcessDevice(_light, args);
            Assert.Null(received);
        }
    }
}
