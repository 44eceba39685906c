/*
 * Keeps GENA event subscriptions for the services of found devices and turns their NOTIFY messages
 * into variable-change callbacks. DeviceSubscribe walks a device's services and nested devices
 * depth first; ServiceSubscribe sends SUBSCRIBE with a CALLBACK to one TCP listener started per
 * context, records the subscription by SID and arms a one-shot timer at half the granted timeout.
 * Each timer tick runs ServiceRenew, which renews under the context lock, while a background
 * thread in EventListen answers each NOTIFY and passes it to EventDispatch. The context's
 * subscription table is the shared state, and locking the context guards it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

internal partial class Module1
{
	/// <summary>
	/// Services of a device are subscribed before its nested devices, each nested one recursively;
	/// an empty list head ends a loop at once.
	/// </summary>
	internal static unsafe void DeviceSubscribe(UPnPCpLib.FindContext context, UPnPCpLib.Device* dev)
	{
		for (std.service_list._Node* node = dev->_services._Myhead; node != null; node = *ServiceListNodeNext(node))
		{
			ServiceSubscribe(context, *ServiceListNodeValue(node), null);
		}
		for (std.device_list._Node* node = dev->_devices._Myhead; node != null; node = *DeviceListNodeNext(node))
		{
			DeviceSubscribe(context, *DeviceListNodeValue(node));
		}
	}

	/// <summary>
	/// SUBSCRIBE, or with a subscription its renewal, under the finder's lock. A granted TIMEOUT
	/// is renewed at its half. A renewal that fails ends the subscription and calls the died
	/// callback; either failure stays in the service's last transport status.
	/// </summary>
	internal static unsafe void ServiceSubscribe(UPnPCpLib.FindContext context, UPnPCpLib.Service* srv, UPnPCpLib.Subscription subscription)
	{
		string url = new string(WideStringCStr(&srv->_eventSubUrl));
		// A service without an event URL is skipped, leaving its transport status as it was.
		if (url.Length == 0)
		{
			return;
		}
		Uri uri = new Uri(url);
		string headers;
		if (subscription == null)
		{
			// The listener is made once per context on the first new subscription; port 0 lets the
			// system choose, and the background thread does not keep the process alive.
			if (context._events == null)
			{
				TcpListener listener = context._events = new TcpListener(IPAddress.Any, 0);
				listener.Start();
				new Thread(() => EventListen(context, listener)) { IsBackground = true }.Start();
			}
			// The CALLBACK names the local address that routes to the device's host plus the port
			// the listener was given.
			headers = "CALLBACK: <http://" + LocalAddressTo(uri.Host) + ":" + ((IPEndPoint)context._events.LocalEndpoint).Port + "/>\r\nNT: upnp:event\r\n";
		}
		else
		{
			// A renewal carries only the SID, without CALLBACK or NT, as GENA requires.
			headers = "SID: " + subscription._sid + "\r\n";
		}
		srv->_lastTransportStatus = HttpExchange("SUBSCRIBE", uri, headers + "TIMEOUT: Second-1800\r\n", out string response);
		// A failed first SUBSCRIBE records nothing; a failed renewal drops the subscription
		// without sending UNSUBSCRIBE and reports the service as died.
		if (srv->_lastTransportStatus != 0)
		{
			if (subscription != null)
			{
				SubscriptionEnd(subscription, false);
				FinderClientServiceInstanceDied(context._finder->_serviceClient, srv);
			}
			return;
		}
		if (subscription == null)
		{
			subscription = new UPnPCpLib.Subscription();
			subscription._context = context;
			subscription._service = srv;
			subscription._sid = HeaderValue(response, "SID");
			// The timer is created disarmed and armed only below once a usable TIMEOUT is read.
			subscription._renewal = new Timer(ServiceRenew, subscription, Timeout.Infinite, Timeout.Infinite);
			context._subscriptions[subscription._sid] = subscription;
		}
		// A missing TIMEOUT becomes empty and arms no renewal, as does any value other than
		// Second- and a number; "Second-1800" gives 1800 × 500 = 900000 ms, 15 minutes.
		string timeout = HeaderValue(response, "TIMEOUT") ?? "";
		if (timeout.StartsWith("Second-", StringComparison.OrdinalIgnoreCase) && int.TryParse(timeout.Substring(7), out int seconds))
		{
			// One-shot: each successful renewal passes through here again and re-arms it.
			subscription._renewal.Change(seconds * 500, Timeout.Infinite);
		}
	}

	internal static unsafe void ServiceRenew(object state)
	{
		UPnPCpLib.Subscription subscription = (UPnPCpLib.Subscription)state;
		lock (subscription._context)
		{
			// The subscription may have ended between the tick and taking the lock; a SID no
			// longer in the table is not renewed.
			if (subscription._context._subscriptions.ContainsKey(subscription._sid))
			{
				ServiceSubscribe(subscription._context, subscription._service, subscription);
			}
		}
	}

	/// <summary>
	/// Ends a subscription; with unsubscribe, the device is told so.
	/// </summary>
	internal static unsafe void SubscriptionEnd(UPnPCpLib.Subscription subscription, bool unsubscribe)
	{
		// Removing the SID first means a renewal tick that is still pending finds nothing to
		// renew.
		subscription._context._subscriptions.Remove(subscription._sid);
		subscription._renewal.Dispose();
		if (unsubscribe)
		{
			// The UNSUBSCRIBE result and response are discarded; the service's transport status is
			// left unchanged.
			HttpExchange("UNSUBSCRIBE", new Uri(new string(WideStringCStr(&subscription._service->_eventSubUrl))), "SID: " + subscription._sid + "\r\n", out string response);
		}
	}

	/// <summary>
	/// The local address that reaches host, for the CALLBACK of a subscription.
	/// </summary>
	internal static IPAddress LocalAddressTo(string host)
	{
		using (Socket probe = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
		{
			// Connecting a datagram socket sends no packet; it only binds the local endpoint the
			// routing table picks, whose IPv4 address is read back.
			probe.Connect(host, 1900);
			return ((IPEndPoint)probe.LocalEndPoint).Address;
		}
	}

	/// <summary>
	/// Answers each NOTIFY, then hands its properties on, one connection at a time so that the
	/// events of a service keep their order. Ends when the listener is stopped.
	/// </summary>
	internal static void EventListen(UPnPCpLib.FindContext context, TcpListener listener)
	{
		while (true)
		{
			string request;
			try
			{
				using (TcpClient client = listener.AcceptTcpClient())
				{
					NetworkStream stream = client.GetStream();
					// A peer that stalls for 5 seconds raises an IOException, which drops that
					// connection and keeps listening.
					stream.ReadTimeout = 5000;
					request = ReadHttpMessage(stream);
					// The 200 goes back before the body is parsed, so a NOTIFY with bad XML is
					// still acknowledged and then skipped through the XmlException.
					byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
					stream.Write(answer, 0, answer.Length);
				}
				// Dispatch runs after the connection is closed, so the device is not kept waiting
				// while the callbacks run.
				EventDispatch(context, request);
			}
			catch (IOException)
			{
			}
			catch (XmlException)
			{
			}
			catch (SocketException)
			{
				// A socket error or a disposed listener ends the thread instead of looping.
				return;
			}
			catch (ObjectDisposedException)
			{
				return;
			}
		}
	}

	internal static unsafe void EventDispatch(UPnPCpLib.FindContext context, string request)
	{
		XmlDocument propertySet = new XmlDocument();
		// Parsed outside the lock; for a property holding <Volume>10</Volume>, the callback gets
		// the name Volume, with any prefix dropped, and the value 10.
		propertySet.LoadXml(HttpBody(request));
		lock (context)
		{
			// A NOTIFY with a missing or unknown SID is dropped.
			if (!context._subscriptions.TryGetValue(HeaderValue(request, "SID") ?? "", out UPnPCpLib.Subscription subscription))
			{
				return;
			}
			foreach (XmlNode property in propertySet.DocumentElement.ChildNodes)
			{
				foreach (XmlNode variable in property.ChildNodes)
				{
					if (variable.NodeType == XmlNodeType.Element)
					{
						std.wstring name = default(std.wstring);
						std.wstring value = default(std.wstring);
						WideStringAssign(&name, variable.LocalName);
						WideStringAssign(&value, variable.InnerText);
						// The strings are destroyed right after this call, so the callback must
						// copy what it keeps rather than hold the pointers.
						FinderClientServiceVariableChanged(context._finder->_serviceClient, subscription._service, &name, &value);
						WideStringDestructor(&name);
						WideStringDestructor(&value);
					}
				}
			}
		}
	}
}
