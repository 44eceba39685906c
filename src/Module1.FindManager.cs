/*
 * Finds UPnP root devices on the network and builds a native in-memory tree for each one.
 * FindManagerStart sends an SSDP M-SEARCH from its own UDP socket and starts a background thread,
 * FinderReceive, which passes each answer to FinderHandleMessage. That handler fetches the device
 * description over HTTP, builds devices, services, icons and actions with @new, and appends the
 * root to the finder's list. The FindContext is reached through a GCHandle stored in the native
 * FindManager, and its _search field marks the live find. Every thread re-checks _search under the
 * context lock before it changes the list, so work from a stopped find is dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Xml;

internal partial class Module1
{
	/// <summary>
	/// The standard UPnP device types. The first entry is the search target of every find.
	/// </summary>
	internal static readonly string[] standardDeviceTypes = new string[]
	{
		"upnp:rootdevice",
		"urn:schemas-upnp-org:device:Basic:1",
		"urn:schemas-upnp-org:device:InternetGatewayDevice:1",
		"urn:schemas-upnp-org:device:WANDevice:1",
		"urn:schemas-upnp-org:device:WANConnectionDevice:1",
		"urn:schemas-upnp-org:device:LANDevice:1",
		"urn:schemas-upnp-org:device:WLANAccessPointDevice:1",
		"urn:schemas-upnp-org:device:MediaServer:1",
		"urn:schemas-upnp-org:device:MediaRenderer:1",
		"urn:schemas-upnp-org:device:Printer:1",
		"urn:schemas-upnp-org:device:Scanner:1",
		"urn:schemas-upnp-org:device:BinaryLight:1",
		"urn:schemas-upnp-org:device:DimmableLight:1",
		"urn:schemas-upnp-org:device:HVAC_System:1",
		"urn:schemas-upnp-org:device:HVAC_ZoneThermostat:1",
		"urn:schemas-upnp-org:device:DigitalSecurityCamera:1",
		"urn:schemas-upnp-org:device:RemoteUIClientDevice:1",
		"urn:schemas-upnp-org:device:RemoteUIServerDevice:1"
	};

	/// <summary>
	/// Allocates the native finder and ties a managed FindContext to it through a GCHandle. The
	/// handle keeps the context alive until FindManagerDestructor frees it, and FinderContext turns
	/// the stored pointer back into the object.
	/// </summary>
	internal static unsafe UPnPCpLib.FindManager* FindManagerConstruct(FindManagerWrapper.FinderClient* client, FindManagerWrapper.FinderClient* serviceClient)
	{
		UPnPCpLib.FindManager* self = (UPnPCpLib.FindManager*)@new((uint)sizeof(UPnPCpLib.FindManager));
		self->_client = client;
		self->_serviceClient = serviceClient;
		UPnPCpLib.FindContext context = new UPnPCpLib.FindContext();
		context._finder = self;
		self->_context = GCHandle.ToIntPtr(GCHandle.Alloc(context)).ToPointer();
		return self;
	}

	/// <summary>
	/// Frees the finder with its devices, ending their subscriptions. Threads still running see the
	/// context disposed and raise nothing more.
	/// </summary>
	internal static unsafe void FindManagerDestructor(UPnPCpLib.FindManager* self)
	{
		UPnPCpLib.FindContext context = FinderContext(self);
		lock (context)
		{
			// The flag is set under the lock so that a device still being added by a receive
			// thread is not subscribed after this point.
			context._disposed = true;
			// Passing true here ends each held device's subscriptions as its services are freed.
			FinderClear(context);
			if (context._events != null)
			{
				context._events.Stop();
			}
		}
		GCHandle.FromIntPtr(new IntPtr(self->_context)).Free();
		delete(self);
	}

	internal static unsafe UPnPCpLib.FindContext FinderContext(UPnPCpLib.FindManager* self)
	{
		return (UPnPCpLib.FindContext)GCHandle.FromIntPtr(new IntPtr(self->_context)).Target;
	}

	/// <summary>
	/// Start: refused while a find runs or while the SSDP service is stopped. Otherwise the devices
	/// of the last find are freed, the find id advances, the start callback runs on this thread and
	/// the search goes out to UPNP_SSDP_ENDPOINT.
	/// </summary>
	internal static unsafe bool FindManagerStart(UPnPCpLib.FindManager* self)
	{
		UPnPCpLib.FindContext context = FinderContext(self);
		UdpClient search;
		lock (context)
		{
			// Only one find can run at a time, because _search stays set until FindManagerStop
			// clears it.
			if (context._search != null || !ssdpServiceRunning)
			{
				return false;
			}
			// The previous find's devices are kept until the next Start, so callers can still
			// browse them after a Stop.
			FinderClear(context);
			self->_findId++;
			// Port 0 binds an ephemeral port, and unicast M-SEARCH answers come back to that
			// socket.
			search = context._search = new UdpClient(0);
		}
		// The id is copied for the receive thread, so its callbacks keep reporting this find even
		// after a later Start raises _findId.
		int findId = self->_findId;
		FinderClientStartFind(self->_client, findId);
		string endpoint = Environment.GetEnvironmentVariable("UPNP_SSDP_ENDPOINT") ?? "239.255.255.250:1900";
		string[] hostPort = endpoint.Split(':');
		// MX: 3 asks devices to answer within three seconds, which matches the window that
		// FinderReceive waits for.
		byte[] request = Encoding.ASCII.GetBytes("M-SEARCH * HTTP/1.1\r\nHOST: " + endpoint + "\r\nMAN: \"ssdp:discover\"\r\nMX: 3\r\nST: " + standardDeviceTypes[0] + "\r\n\r\n");
		search.Send(request, request.Length, hostPort[0], int.Parse(hostPort[1]));
		// The thread is a background thread, so it does not keep the process alive.
		new Thread(() => FinderReceive(context, search, findId)) { IsBackground = true }.Start();
		return true;
	}

	/// <summary>
	/// Stop: closes the find's socket, and not its UdpClient, so that search.Client stays set and the
	/// receive thread's next read fails as disposed whenever the close comes.
	/// </summary>
	internal static unsafe bool FindManagerStop(UPnPCpLib.FindManager* self)
	{
		UPnPCpLib.FindContext context = FinderContext(self);
		UdpClient search;
		lock (context)
		{
			search = context._search;
			// Clearing _search under the lock is the signal to the receive thread and to any
			// handler in progress that this find has ended.
			context._search = null;
		}
		if (search == null)
		{
			return false;
		}
		search.Client.Close();
		// FinderReceive passes false when its MX window closes, so a single find can report a stop
		// from both places.
		FinderClientStopFind(self->_client, self->_findId, true);
		return true;
	}

	internal static unsafe bool FindManagerIsEmpty(UPnPCpLib.FindManager* self)
	{
		return FindManagerCount(self) == 0;
	}

	internal static unsafe int FindManagerCount(UPnPCpLib.FindManager* self)
	{
		lock (FinderContext(self))
		{
			// The count is read under the lock because the receive thread changes the list under
			// the same lock.
			return self->_devices._Mysize;
		}
	}

	internal static unsafe UPnPCpLib.Device* FindManagerDeviceAt(UPnPCpLib.FindManager* self, uint index)
	{
		lock (FinderContext(self))
		{
			// The index must be below the count, because DeviceListAt walks the next links without
			// a bounds check.
			return DeviceListAt(&self->_devices, index);
		}
	}

	internal static unsafe int FindManagerFindId(UPnPCpLib.FindManager* self)
	{
		return self->_findId;
	}

	internal static int StandardDeviceTypeCount()
	{
		return standardDeviceTypes.Length;
	}

	/// <summary>
	/// Reads the answers of one find. Answers that wait when the MX window closes are handled
	/// first; then the stop callback runs, and the socket is read on until Stop closes it.
	/// </summary>
	internal static unsafe void FinderReceive(UPnPCpLib.FindContext context, UdpClient search, int findId)
	{
		// The three-second window matches the MX: 3 sent in the M-SEARCH.
		DateTime windowEnd = DateTime.UtcNow.AddSeconds(3);
		bool windowOpen = true;
		while (true)
		{
			byte[] data = null;
			try
			{
				IPEndPoint from = null;
				// A timeout of 0 would block without limit, so the window's remaining time is at
				// least 1 ms. For example, with 1200 ms left the timeout is 1200. After the window
				// closes, reads poll every 250 ms.
				search.Client.ReceiveTimeout = windowOpen ? Math.Max(1, (int)(windowEnd - DateTime.UtcNow).TotalMilliseconds) : 250;
				// A timeout or a closed socket throws, and both exceptions are swallowed, so data
				// stays null and the lock check below decides what happens next.
				data = search.Receive(ref from);
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			lock (context)
			{
				// The thread ends once Stop has cleared _search or another find has replaced it.
				if (context._search != search)
				{
					return;
				}
				// Clearing windowOpen makes the window-end stop callback fire at most once per
				// find.
				if (data == null && windowOpen && DateTime.UtcNow >= windowEnd)
				{
					windowOpen = false;
					FinderClientStopFind(context._finder->_client, findId, false);
				}
			}
			if (data != null)
			{
				// The message is handled outside the lock, because loading the device can take
				// several HTTP round trips.
				FinderHandleMessage(context, search, findId, Encoding.UTF8.GetString(data));
			}
		}
	}

	/// <summary>
	/// A search answer or ssdp:alive of a root device not yet held loads and adds it; an
	/// ssdp:byebye of a held device removes it.
	/// </summary>
	internal static unsafe void FinderHandleMessage(UPnPCpLib.FindContext context, UdpClient search, int findId, string message)
	{
		string usn = HeaderValue(message, "USN");
		string location = HeaderValue(message, "LOCATION");
		string nts = HeaderValue(message, "NTS");
		if (usn == null)
		{
			return;
		}
		// The part before "::" is the device UDN. "uuid:X::upnp:rootdevice" gives "uuid:X", and a
		// USN without "::" is used whole.
		string udn = usn.Split(new string[] { "::" }, StringSplitOptions.None)[0];
		int index;
		// A byebye removes a held device whatever its NT is.
		if (nts == "ssdp:byebye")
		{
			FinderRemove(context, search, findId, udn);
			return;
		}
		// Only 200 search answers and ssdp:alive notifications for upnp:rootdevice are accepted,
		// and both need a LOCATION.
		if (location == null || !(message.StartsWith("HTTP/1.1 200") || (nts == "ssdp:alive" && HeaderValue(message, "NT") == standardDeviceTypes[0])))
		{
			return;
		}
		lock (context)
		{
			// This quick check skips the slow load for devices already held or for a find that has
			// ended.
			if (context._search != search || DeviceListFind(&context._finder->_devices, udn, out index) != null)
			{
				return;
			}
		}
		// Any URI that is not absolute, or a description that cannot be fetched, drops the
		// message.
		UPnPCpLib.Device* dev = Uri.TryCreate(location, UriKind.Absolute, out Uri uri) ? DeviceLoad(uri) : null;
		if (dev == null)
		{
			return;
		}
		lock (context)
		{
			// The check is repeated because the find may have stopped, or another message may have
			// added the same UDN, while the load ran unlocked. The new device is then freed with
			// nothing to unsubscribe.
			if (context._search != search || DeviceListFind(&context._finder->_devices, udn, out index) != null)
			{
				DeviceDestructor(context, dev, false);
				return;
			}
			std.device_list._Node* item = (std.device_list._Node*)@new((uint)sizeof(std.device_list._Node));
			*DeviceListNodeValue(item) = dev;
			// The position the device was appended at is the index reported to the client
			// callback, which runs under the lock.
			index = ListAppend(&context._finder->_devices, item);
			FinderClientAddDevice(context._finder->_client, findId, dev, index);
			if (!context._disposed && context._finder->_serviceClient != null)
			{
				DeviceSubscribe(context, dev);
			}
		}
	}

	internal static unsafe void FinderRemove(UPnPCpLib.FindContext context, UdpClient search, int findId, string udn)
	{
		lock (context)
		{
			int index;
			std.device_list._Node** link = DeviceListFind(&context._finder->_devices, udn, out index);
			// Only the current find's list is changed. Messages from a stopped find are ignored.
			if (context._search != search || link == null)
			{
				return;
			}
			std.device_list._Node* node = *link;
			UPnPCpLib.Device* dev = *DeviceListNodeValue(node);
			*link = *DeviceListNodeNext(node);
			context._finder->_devices._Mysize--;
			delete(node);
			// The UDN and name are reported before DeviceDestructor frees them.
			FinderClientRemoveDevice(context._finder->_client, findId, &dev->_udn, &dev->_friendlyName, index);
			DeviceDestructor(context, dev, false);
		}
	}

	internal static unsafe void FinderClear(UPnPCpLib.FindContext context)
	{
		std.device_list* devices = &context._finder->_devices;
		for (std.device_list._Node* node = devices->_Myhead, next; node != null; node = next)
		{
			// The next pointer is read before the node is deleted.
			next = *DeviceListNodeNext(node);
			DeviceDestructor(context, *DeviceListNodeValue(node), true);
			delete(node);
		}
		// The head and size are reset so that the list can be reused empty.
		devices->_Myhead = null;
		devices->_Mysize = 0;
	}

	/// <summary>
	/// The link that points at the device with this UDN, with its index; null when none is held.
	/// </summary>
	internal static unsafe std.device_list._Node** DeviceListFind(std.device_list* list, string udn, out int index)
	{
		index = 0;
		// Walking the addresses of the links, not the nodes, lets FinderRemove unlink the match in
		// place. index counts positions, so the third device gives 2.
		for (std.device_list._Node** link = &list->_Myhead; *link != null; link = DeviceListNodeNext(*link), index++)
		{
			// Only root devices are compared, because nested devices live in each device's own
			// list.
			if (new string(WideStringCStr(&(*DeviceListNodeValue(*link))->_udn)) == udn)
			{
				return link;
			}
		}
		return null;
	}

	internal static unsafe UPnPCpLib.Device* DeviceListAt(std.device_list* list, uint index)
	{
		std.device_list._Node* node = list->_Myhead;
		// An index of 0 returns the head. No check is made against the list's size.
		for (; index > 0; index--)
		{
			node = *DeviceListNodeNext(node);
		}
		return *DeviceListNodeValue(node);
	}

	/// <summary>
	/// Appends a node, its next link at byte 0, to a list laid out as {first node, size}. Returns
	/// the node's index.
	/// </summary>
	internal static unsafe int ListAppend(void* list, void* node)
	{
		// This works for the device, service and icon lists alike, because each node's next link
		// is at offset 0 and each list keeps its count at byte 8. It walks to the last null link.
		void** link = (void**)list;
		while (*link != null)
		{
			link = (void**)*link;
		}
		*link = node;
		// The old size is the new node's index. A list of size 2 returns 2 and now holds 3.
		int index = *(int*)((byte*)list + 8);
		*(int*)((byte*)list + 8) = index + 1;
		return index;
	}

	/// <summary>
	/// Loads a root device from its description document. Relative URLs resolve against URLBase,
	/// else against the document's own location. Null when the document can't be had.
	/// </summary>
	internal static unsafe UPnPCpLib.Device* DeviceLoad(Uri location)
	{
		// The status is dropped here, and a failed fetch only gives null.
		XmlDocument document = HttpXml(location, out int status);
		XmlNamespaceManager ns = document == null ? null : UpnpNamespaces(document);
		XmlNode device = document?.SelectSingleNode("/d:root/d:device", ns);
		if (device == null)
		{
			return null;
		}
		XmlNode urlBase = document.SelectSingleNode("/d:root/d:URLBase", ns);
		// A URLBase element overrides the document location as the base for relative URLs in the
		// whole tree.
		return DeviceBuild(device, null, urlBase != null ? new Uri(urlBase.InnerText) : location, ns);
	}

	internal static unsafe UPnPCpLib.Device* DeviceBuild(XmlNode node, UPnPCpLib.Device* parent, Uri baseUri, XmlNamespaceManager ns)
	{
		UPnPCpLib.Device* dev = (UPnPCpLib.Device*)@new((uint)sizeof(UPnPCpLib.Device));
		dev->_parent = parent;
		dev->_doc = (CMarkup*)@new((uint)sizeof(CMarkup));
		MarkupResetPos(dev->_doc);
		// Each device keeps the XML of its own element, including any nested devices, in a CMarkup
		// document.
		WideStringAssign(&dev->_doc->m_strDoc, node.OuterXml);
		// XmlText turns missing elements into empty strings, so the UDN and name are always
		// assigned.
		WideStringAssign(&dev->_udn, XmlText(node, "d:UDN", ns));
		WideStringAssign(&dev->_friendlyName, XmlText(node, "d:friendlyName", ns));
		foreach (XmlNode icon in node.SelectNodes("d:iconList/d:icon", ns))
		{
			std.icon_list._Node* item = (std.icon_list._Node*)@new((uint)sizeof(std.icon_list._Node));
			UPnPCpLib.IconParam* param = IconListNodeValue(item);
			// A relative icon URL becomes absolute against the base URI.
			WideStringAssign(&param->url, new Uri(baseUri, XmlText(icon, "d:url", ns)).AbsoluteUri);
			WideStringAssign(&param->mime, XmlText(icon, "d:mimetype", ns));
			// A missing or non-numeric value makes TryParse write 0.
			int.TryParse(XmlText(icon, "d:width", ns), out param->width);
			int.TryParse(XmlText(icon, "d:height", ns), out param->height);
			int.TryParse(XmlText(icon, "d:depth", ns), out param->depth);
			ListAppend(&dev->_icons, item);
		}
		foreach (XmlNode service in node.SelectNodes("d:serviceList/d:service", ns))
		{
			std.service_list._Node* item = (std.service_list._Node*)@new((uint)sizeof(std.service_list._Node));
			*ServiceListNodeValue(item) = ServiceBuild(service, dev, baseUri, ns);
			ListAppend(&dev->_services, item);
		}
		foreach (XmlNode device in node.SelectNodes("d:deviceList/d:device", ns))
		{
			std.device_list._Node* item = (std.device_list._Node*)@new((uint)sizeof(std.device_list._Node));
			*DeviceListNodeValue(item) = DeviceBuild(device, dev, baseUri, ns);
			ListAppend(&dev->_devices, item);
		}
		return dev;
	}

	/// <summary>
	/// Builds a service and loads its actions from the SCPD. A failed load leaves no actions and
	/// the failure in the last transport status.
	/// </summary>
	internal static unsafe UPnPCpLib.Service* ServiceBuild(XmlNode node, UPnPCpLib.Device* parent, Uri baseUri, XmlNamespaceManager ns)
	{
		UPnPCpLib.Service* srv = (UPnPCpLib.Service*)@new((uint)sizeof(UPnPCpLib.Service));
		srv->_parent = parent;
		string eventSubUrl = XmlText(node, "d:eventSubURL", ns);
		// An empty eventSubURL is kept empty instead of being resolved to the base URI.
		WideStringAssign(&srv->_eventSubUrl, eventSubUrl.Length != 0 ? new Uri(baseUri, eventSubUrl).AbsoluteUri : "");
		// The status of the SCPD fetch is stored in every case, and 0 means it succeeded.
		XmlDocument scpd = HttpXml(new Uri(baseUri, XmlText(node, "d:SCPDURL", ns)), out srv->_lastTransportStatus);
		if (scpd != null)
		{
			XmlNamespaceManager scpdNs = UpnpNamespaces(scpd);
			XmlNodeList actions = scpd.SelectNodes("/s:scpd/s:actionList/s:action", scpdNs);
			// The actions form one contiguous array sized to the action count, which
			// ServiceActionAt indexes by pointer arithmetic.
			srv->_actions = (UPnPCpLib.Action*)@new((uint)(actions.Count * sizeof(UPnPCpLib.Action)));
			srv->_actionCount = actions.Count;
			for (int i = 0; i < actions.Count; i++)
			{
				UPnPCpLib.Action* act = srv->_actions + i;
				act->_parent = srv;
				foreach (XmlNode argument in actions[i].SelectNodes("s:argumentList/s:argument", scpdNs))
				{
					act->_argumentCount++;
					// Only arguments whose direction is exactly "in" count as inputs.
					if (XmlText(argument, "s:direction", scpdNs) == "in")
					{
						act->_argumentInCount++;
					}
				}
			}
		}
		return srv;
	}

	internal static unsafe void DeviceDestructor(UPnPCpLib.FindContext context, UPnPCpLib.Device* dev, bool unsubscribe)
	{
		// Nested devices are freed first, then services (ending their subscriptions), then icons,
		// and the device's own memory comes last.
		for (std.device_list._Node* node = dev->_devices._Myhead, next; node != null; node = next)
		{
			next = *DeviceListNodeNext(node);
			DeviceDestructor(context, *DeviceListNodeValue(node), unsubscribe);
			delete(node);
		}
		for (std.service_list._Node* node = dev->_services._Myhead, next; node != null; node = next)
		{
			next = *ServiceListNodeNext(node);
			ServiceDestructor(context, *ServiceListNodeValue(node), unsubscribe);
			delete(node);
		}
		for (std.icon_list._Node* node = dev->_icons._Myhead, next; node != null; node = next)
		{
			next = *IconListNodeNext(node);
			WideStringDestructor(&IconListNodeValue(node)->url);
			WideStringDestructor(&IconListNodeValue(node)->mime);
			delete(node);
		}
		WideStringDestructor(&dev->_doc->m_strDoc);
		delete(dev->_doc);
		WideStringDestructor(&dev->_udn);
		WideStringDestructor(&dev->_friendlyName);
		delete(dev);
	}

	internal static unsafe void ServiceDestructor(UPnPCpLib.FindContext context, UPnPCpLib.Service* srv, bool unsubscribe)
	{
		// A copy of the values is iterated, so SubscriptionEnd can change _subscriptions without
		// breaking the loop.
		foreach (UPnPCpLib.Subscription subscription in new List<UPnPCpLib.Subscription>(context._subscriptions.Values))
		{
			if (subscription._service == srv)
			{
				SubscriptionEnd(subscription, unsubscribe);
			}
		}
		WideStringDestructor(&srv->_eventSubUrl);
		delete(srv->_actions);
		delete(srv);
	}

	internal static unsafe bool DeviceIsRoot(UPnPCpLib.Device* dev)
	{
		return dev->_parent == null;
	}

	internal static unsafe UPnPCpLib.Device* DeviceParent(UPnPCpLib.Device* dev)
	{
		return dev->_parent;
	}

	internal static unsafe UPnPCpLib.Device* DeviceRoot(UPnPCpLib.Device* dev)
	{
		while (dev->_parent != null)
		{
			dev = dev->_parent;
		}
		return dev;
	}

	internal static unsafe CMarkup* DeviceDocument(UPnPCpLib.Device* dev)
	{
		return dev->_doc;
	}

	internal static unsafe bool DeviceNestedEmpty(UPnPCpLib.Device* dev)
	{
		return dev->_devices._Mysize == 0;
	}

	internal static unsafe int DeviceNestedCount(UPnPCpLib.Device* dev)
	{
		return dev->_devices._Mysize;
	}

	internal static unsafe UPnPCpLib.Device* DeviceNestedAt(UPnPCpLib.Device* dev, uint index)
	{
		return DeviceListAt(&dev->_devices, index);
	}

	internal static unsafe int DeviceServiceCount(UPnPCpLib.Device* dev)
	{
		return dev->_services._Mysize;
	}

	internal static unsafe UPnPCpLib.Service* DeviceServiceAt(UPnPCpLib.Device* dev, uint index)
	{
		std.service_list._Node* node = dev->_services._Myhead;
		// Like DeviceListAt, this walk does not check the index against the count.
		for (; index > 0; index--)
		{
			node = *ServiceListNodeNext(node);
		}
		return *ServiceListNodeValue(node);
	}

	internal static unsafe bool DeviceIconsEmpty(UPnPCpLib.Device* dev)
	{
		return dev->_icons._Mysize == 0;
	}

	internal static unsafe int DeviceIconCount(UPnPCpLib.Device* dev)
	{
		return dev->_icons._Mysize;
	}

	internal static unsafe UPnPCpLib.IconParam* DeviceIconAt(UPnPCpLib.Device* dev, uint index)
	{
		std.icon_list._Node* node = dev->_icons._Myhead;
		for (; index > 0; index--)
		{
			node = *IconListNodeNext(node);
		}
		return IconListNodeValue(node);
	}

	internal static unsafe int ServiceActionCount(UPnPCpLib.Service* srv)
	{
		return srv->_actionCount;
	}

	internal static unsafe UPnPCpLib.Action* ServiceActionAt(UPnPCpLib.Service* srv, uint index)
	{
		// The index must be below _actionCount, because nothing bounds the array.
		return srv->_actions + index;
	}

	internal static unsafe int ServiceLastTransportStatus(UPnPCpLib.Service* srv)
	{
		return srv->_lastTransportStatus;
	}

	internal static unsafe UPnPCpLib.Device* ServiceParent(UPnPCpLib.Service* srv)
	{
		return srv->_parent;
	}

	internal static unsafe int ActionArgumentCount(UPnPCpLib.Action* act)
	{
		return act->_argumentCount;
	}

	internal static unsafe int ActionArgumentInCount(UPnPCpLib.Action* act)
	{
		return act->_argumentInCount;
	}

	internal static unsafe UPnPCpLib.Service* ActionParent(UPnPCpLib.Action* act)
	{
		return act->_parent;
	}

	internal static XmlNamespaceManager UpnpNamespaces(XmlDocument document)
	{
		XmlNamespaceManager ns = new XmlNamespaceManager(document.NameTable);
		// XPath needs prefixes to match elements in a default namespace, so every query in this
		// code uses d: for device XML and s: for SCPD XML.
		ns.AddNamespace("d", "urn:schemas-upnp-org:device-1-0");
		ns.AddNamespace("s", "urn:schemas-upnp-org:service-1-0");
		return ns;
	}

	internal static string XmlText(XmlNode node, string path, XmlNamespaceManager ns)
	{
		// A missing element gives "", and the text found is trimmed.
		return node.SelectSingleNode(path, ns)?.InnerText.Trim() ?? "";
	}

	/// <summary>
	/// GETs an XML document. Null when the exchange fails, with its status, or when the document
	/// is not well formed, with status 700.
	/// </summary>
	internal static XmlDocument HttpXml(Uri uri, out int status)
	{
		status = HttpExchange("GET", uri, "", out string response);
		// Only a 2xx answer is parsed, and other statuses pass through unchanged.
		if (status == 0)
		{
			try
			{
				XmlDocument document = new XmlDocument();
				// The XML is taken from the body after the first blank line.
				document.LoadXml(HttpBody(response));
				return document;
			}
			catch (XmlException)
			{
				status = 700;
			}
		}
		return null;
	}

	/// <summary>
	/// One HTTP/1.1 exchange on its own connection. Returns 0 for a 2xx answer, 700 for another
	/// status, else the transport failure's code.
	/// </summary>
	internal static int HttpExchange(string method, Uri uri, string headers, out string response)
	{
		response = null;
		try
		{
			using (TcpClient client = new TcpClient())
			{
				// The connection attempt waits up to 5 s. Code 1400 marks a connect timeout, and
				// the using block still disposes the client.
				IAsyncResult connect = client.BeginConnect(uri.Host, uri.Port, null, null);
				if (!connect.AsyncWaitHandle.WaitOne(5000))
				{
					return 1400;
				}
				client.EndConnect(connect);
				NetworkStream stream = client.GetStream();
				// A read or write timeout surfaces as an IOException around a TimedOut
				// SocketException, which maps to 1000.
				stream.ReadTimeout = 5000;
				stream.WriteTimeout = 5000;
				// The request has no body. Connection: close makes the server end the stream,
				// which ends the read of an answer that has no Content-Length.
				byte[] request = Encoding.UTF8.GetBytes(method + " " + uri.PathAndQuery + " HTTP/1.1\r\nHOST: " + uri.Authority + "\r\n" + headers + "Content-Length: 0\r\nConnection: close\r\n\r\n");
				stream.Write(request, 0, request.Length);
				response = ReadHttpMessage(stream);
			}
		}
		catch (SocketException e)
		{
			return TransportStatus(e.SocketErrorCode);
		}
		catch (IOException e)
		{
			// An IOException with no socket cause maps to 1100.
			return e.InnerException is SocketException inner ? TransportStatus(inner.SocketErrorCode) : 1100;
		}
		string[] statusLine = response.Split(' ');
		// "HTTP/1.1 200 OK" splits into three parts with "200" second, which gives 0. "404", or an
		// empty answer, gives 700.
		return statusLine.Length > 1 && statusLine[1].StartsWith("2") ? 0 : 700;
	}

	/// <summary>
	/// The code of the ServiceNet doc table for a transport failure.
	/// </summary>
	internal static int TransportStatus(SocketError error)
	{
		switch (error)
		{
			case SocketError.ConnectionRefused:
				return 1200;
			case SocketError.TimedOut:
				return 1000;
			case SocketError.ConnectionReset:
			case SocketError.ConnectionAborted:
				return 1100;
			case SocketError.HostUnreachable:
			case SocketError.NetworkUnreachable:
			case SocketError.HostNotFound:
				return 1300;
			default:
				// Any socket error that is not listed maps to 800.
				return 800;
		}
	}

	/// <summary>
	/// Reads one HTTP message: its head, then Content-Length bytes of body. A response without
	/// Content-Length is read to the end of the connection, a request without it has no body.
	/// </summary>
	internal static string ReadHttpMessage(Stream stream)
	{
		// The buffer keeps the byte-by-byte reads below from each hitting the socket.
		stream = new BufferedStream(stream);
		MemoryStream message = new MemoryStream();
		long length = -1;
		int next;
		// The loop ends when the expected length is reached or the stream ends.
		while ((length < 0 || message.Length < length) && (next = stream.ReadByte()) >= 0)
		{
			message.WriteByte((byte)next);
			byte[] bytes = message.GetBuffer();
			// The blank line that ends the head is detected from the last four bytes, and only
			// until the length is known.
			if (length < 0 && message.Length >= 4 && bytes[message.Length - 4] == '\r' && bytes[message.Length - 3] == '\n' && bytes[message.Length - 2] == '\r' && bytes[message.Length - 1] == '\n')
			{
				string head = Encoding.ASCII.GetString(bytes, 0, (int)message.Length);
				string contentLength = HeaderValue(head, "Content-Length");
				// A 120-byte head with Content-Length 300 gives 420. A response without
				// Content-Length reads to the end of the stream, and a request stops at its head.
				length = contentLength != null ? message.Length + long.Parse(contentLength) : head.StartsWith("HTTP/") ? long.MaxValue : message.Length;
			}
		}
		// The message is returned whole, head and body together.
		return Encoding.UTF8.GetString(message.ToArray());
	}

	internal static string HttpBody(string message)
	{
		int head = message.IndexOf("\r\n\r\n");
		// A message without a blank line has no body and gives "".
		return head < 0 ? "" : message.Substring(head + 4);
	}

	/// <summary>
	/// The value of a header of an HTTP or SSDP message, by case-insensitive name; null when absent.
	/// </summary>
	internal static string HeaderValue(string message, string name)
	{
		foreach (string line in message.Split(new string[] { "\r\n" }, StringSplitOptions.None))
		{
			if (line.Length == 0)
			{
				// Scanning stops at the blank line, so body lines are never read as headers.
				break;
			}
			// The name ends at the first colon, so a value with colons, such as a LOCATION URL, is
			// kept whole. A line with no name before its colon is skipped.
			int colon = line.IndexOf(':');
			if (colon > 0 && string.Compare(line.Substring(0, colon).Trim(), name, StringComparison.OrdinalIgnoreCase) == 0)
			{
				return line.Substring(colon + 1).Trim();
			}
		}
		return null;
	}
}
