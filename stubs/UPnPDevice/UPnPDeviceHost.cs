// Stand-in UPnP device host, for the tests and the example. It plays the device side that the
// library talks to, on 127.0.0.1 only: it serves device folders (description.xml and SCPD files)
// over HTTP, answers M-SEARCH, takes GENA subscriptions, sends NOTIFY with the evented state
// variables and ssdp:byebye. It carries out no actions and announces nothing on multicast.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

namespace UPnPDevice
{
    public sealed class UPnPDeviceHost : IDisposable
    {
        private const string DeviceNamespace = "urn:schemas-upnp-org:device-1-0";
        private readonly int _eventTimeout;
        private readonly TcpListener _http = new TcpListener(IPAddress.Loopback, 0);
        private readonly UdpClient _ssdp;
        private readonly Dictionary<string, string> _folders = new Dictionary<string, string>();
        // Root devices: UDN, LOCATION and the search targets each answers.
        private readonly List<Tuple<string, string, HashSet<string>>> _roots = new List<Tuple<string, string, HashSet<string>>>();
        // Evented services by eventSubURL path: serviceId and variable values.
        private readonly Dictionary<string, Tuple<string, Dictionary<string, string>>> _services = new Dictionary<string, Tuple<string, Dictionary<string, string>>>();
        /// <summary>
        /// A subscription leaves this map only on UNSUBSCRIBE and never when its granted timeout
        /// passes, unlike the UPnP device architecture, where the device drops one that was not
        /// renewed in time.
        /// </summary>
        private readonly Dictionary<string, Subscriber> _subscribers = new Dictionary<string, Subscriber>();
        private readonly HashSet<IPEndPoint> _searchers = new HashSet<IPEndPoint>();

        private sealed class Subscriber
        {
            internal string Sid;
            internal string Path;
            internal Uri Callback;
            internal int Seq;
        }

        /// <summary>
        /// Serves each folder as a root device; SSDP on 127.0.0.1:ssdpPort (0: a free port). Each
        /// subscription is granted eventTimeout seconds.
        /// </summary>
        public UPnPDeviceHost(int ssdpPort, int eventTimeout, params string[] folders)
        {
            _eventTimeout = eventTimeout;
            _http.Start();
            _ssdp = new UdpClient(new IPEndPoint(IPAddress.Loopback, ssdpPort));
            foreach (string folder in folders)
            {
                Load(Path.GetFullPath(folder));
            }
            new Thread(ServeHttp) { IsBackground = true }.Start();
            new Thread(ServeSsdp) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The value for UPNP_SSDP_ENDPOINT.
        /// </summary>
        public string Endpoint
        {
            get { return "127.0.0.1:" + ((IPEndPoint)_ssdp.Client.LocalEndPoint).Port; }
        }

        private void Load(string folder)
        {
            string name = Path.GetFileName(folder.TrimEnd(Path.DirectorySeparatorChar));
            _folders[name] = folder;
            Uri location = new Uri("http://127.0.0.1:" + ((IPEndPoint)_http.LocalEndpoint).Port + "/" + name + "/description.xml");
            XmlDocument description = new XmlDocument();
            description.Load(Path.Combine(folder, "description.xml"));
            HashSet<string> targets = new HashSet<string> { "upnp:rootdevice" };
            foreach (XmlElement element in description.GetElementsByTagName("*").Cast<XmlElement>())
            {
                if (element.LocalName == "deviceType" || element.LocalName == "UDN")
                {
                    targets.Add(element.InnerText.Trim());
                }
                else if (element.LocalName == "service" && element["eventSubURL", DeviceNamespace].InnerText.Trim().Length > 0)
                {
                    Dictionary<string, string> variables = new Dictionary<string, string>();
                    string scpd = FilePath(new Uri(location, element["SCPDURL", DeviceNamespace].InnerText.Trim()).AbsolutePath);
                    if (File.Exists(scpd))
                    {
                        XmlDocument document = new XmlDocument();
                        document.Load(scpd);
                        foreach (XmlElement variable in document.GetElementsByTagName("stateVariable", "urn:schemas-upnp-org:service-1-0"))
                        {
                            if (variable.GetAttribute("sendEvents") == "yes")
                            {
                                variables[variable["name", variable.NamespaceURI].InnerText.Trim()] = variable["defaultValue", variable.NamespaceURI]?.InnerText ?? "";
                            }
                        }
                    }
                    string path = new Uri(location, element["eventSubURL", DeviceNamespace].InnerText.Trim()).AbsolutePath;
                    _services[path] = Tuple.Create(element["serviceId", DeviceNamespace].InnerText.Trim(), variables);
                }
            }
            string udn = description.DocumentElement["device", DeviceNamespace]["UDN", DeviceNamespace].InnerText.Trim();
            _roots.Add(Tuple.Create(udn, location.AbsoluteUri, targets));
        }

        private string FilePath(string path)
        {
            string[] parts = path.TrimStart('/').Split(new[] { '/' }, 2);
            return parts.Length == 2 && _folders.ContainsKey(parts[0]) ? Path.Combine(_folders[parts[0]], parts[1]) : "";
        }

        private void ServeSsdp()
        {
            try
            {
                while (true)
                {
                    IPEndPoint from = null;
                    string message = Encoding.ASCII.GetString(_ssdp.Receive(ref from));
                    Dictionary<string, string> headers = ReadHead(new StringReader(message), out string[] requestLine);
                    // Unlike the UPnP device architecture, an M-SEARCH is answered without
                    // checking its MAN header, and at once rather than after a random delay
                    // bounded by MX.
                    if (requestLine[0] != "M-SEARCH" || !headers.TryGetValue("ST", out string target))
                    {
                        continue;
                    }
                    lock (_searchers)
                    {
                        _searchers.Add(from);
                    }
                    foreach (Tuple<string, string, HashSet<string>> root in _roots.Where(r => target == "ssdp:all" || r.Item3.Contains(target)))
                    {
                        string usn = target == root.Item1 ? root.Item1 : root.Item1 + "::" + target;
                        Send(from, "HTTP/1.1 200 OK\r\nCACHE-CONTROL: max-age=1800\r\nEXT:\r\nLOCATION: " + root.Item2 + "\r\nSERVER: UPnPDevice/1.0 UPnP/1.0\r\nST: " + target + "\r\nUSN: " + usn + "\r\n\r\n");
                    }
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Send(IPEndPoint to, string message)
        {
            byte[] data = Encoding.ASCII.GetBytes(message);
            _ssdp.Send(data, data.Length, to);
        }

        private void ServeHttp()
        {
            try
            {
                while (true)
                {
                    TcpClient client = _http.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ => Answer(client));
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Answer(TcpClient client)
        {
            Subscriber subscribed = null;
            using (client)
            {
                NetworkStream stream = client.GetStream();
                Dictionary<string, string> headers = ReadHead(new StreamReader(stream, Encoding.ASCII), out string[] requestLine);
                string path = requestLine.Length > 1 ? requestLine[1] : "";
                string status = "404 Not Found", answerHeaders = "", body = "";
                lock (_subscribers)
                {
                    headers.TryGetValue("SID", out string sid);
                    if (requestLine[0] == "GET" && File.Exists(FilePath(path)))
                    {
                        status = "200 OK";
                        answerHeaders = "CONTENT-TYPE: text/xml; charset=\"utf-8\"\r\n";
                        body = File.ReadAllText(FilePath(path));
                    }
                    else if ((requestLine[0] == "SUBSCRIBE" || requestLine[0] == "UNSUBSCRIBE") && _services.ContainsKey(path))
                    {
                        status = "412 Precondition Failed";
                        // A SUBSCRIBE with both SID and CALLBACK is handled as a renewal here,
                        // where the UPnP device architecture answers 400 Bad Request; the NT
                        // header is never checked either.
                        if (requestLine[0] == "SUBSCRIBE" && sid == null && headers.ContainsKey("CALLBACK"))
                        {
                            sid = "uuid:" + Guid.NewGuid();
                            subscribed = _subscribers[sid] = new Subscriber { Sid = sid, Path = path, Callback = new Uri(headers["CALLBACK"].Trim('<', '>')) };
                        }
                        if (sid != null && _subscribers.ContainsKey(sid))
                        {
                            status = "200 OK";
                            answerHeaders = requestLine[0] == "SUBSCRIBE" ? "SID: " + sid + "\r\nTIMEOUT: Second-" + _eventTimeout + "\r\n" : "";
                            if (requestLine[0] == "UNSUBSCRIBE")
                            {
                                _subscribers.Remove(sid);
                            }
                        }
                    }
                }
                byte[] answer = Encoding.UTF8.GetBytes(body);
                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\n" + answerHeaders + "Content-Length: " + answer.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(answer, 0, answer.Length);
            }
            if (subscribed != null)
            {
                Notify(subscribed, _services[subscribed.Path].Item2.Keys.ToArray());
            }
        }

        private static Dictionary<string, string> ReadHead(TextReader reader, out string[] requestLine)
        {
            requestLine = (reader.ReadLine() ?? "").Split(' ');
            Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string line;
            while (!string.IsNullOrEmpty(line = reader.ReadLine()))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                {
                    headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
            }
            return headers;
        }

        /// <summary>
        /// Sends one NOTIFY with the named variables of the subscriber's service. A subscriber
        /// that can't be reached keeps its subscription until it expires from its side.
        /// </summary>
        private void Notify(Subscriber subscriber, string[] names)
        {
            lock (subscriber)
            {
                Dictionary<string, string> variables = _services[subscriber.Path].Item2;
                StringBuilder body = new StringBuilder("<?xml version=\"1.0\"?>\r\n<e:propertyset xmlns:e=\"urn:schemas-upnp-org:event-1-0\">");
                foreach (string name in names)
                {
                    body.Append("<e:property><" + name + ">" + System.Security.SecurityElement.Escape(variables[name]) + "</" + name + "></e:property>");
                }
                body.Append("</e:propertyset>");
                byte[] content = Encoding.UTF8.GetBytes(body.ToString());
                try
                {
                    using (TcpClient client = new TcpClient(subscriber.Callback.Host, subscriber.Callback.Port))
                    {
                        NetworkStream stream = client.GetStream();
                        byte[] head = Encoding.ASCII.GetBytes("NOTIFY " + subscriber.Callback.PathAndQuery + " HTTP/1.1\r\nHOST: " + subscriber.Callback.Authority + "\r\nCONTENT-TYPE: text/xml; charset=\"utf-8\"\r\nNT: upnp:event\r\nNTS: upnp:propchange\r\nSID: " + subscriber.Sid + "\r\nSEQ: " + subscriber.Seq++ + "\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
                        stream.Write(head, 0, head.Length);
                        stream.Write(content, 0, content.Length);
                        new StreamReader(stream).ReadLine();
                    }
                }
                catch (SocketException)
                {
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>
        /// Sets an evented variable of the service with this serviceId and notifies its subscribers.
        /// </summary>
        public void Set(string serviceId, string variable, string value)
        {
            List<Subscriber> subscribers;
            lock (_subscribers)
            {
                foreach (Tuple<string, Dictionary<string, string>> service in _services.Values.Where(s => s.Item1 == serviceId))
                {
                    service.Item2[variable] = value;
                }
                subscribers = _subscribers.Values.Where(s => _services[s.Path].Item1 == serviceId).ToList();
            }
            foreach (Subscriber subscriber in subscribers)
            {
                Notify(subscriber, new[] { variable });
            }
        }

        /// <summary>
        /// Tells every control point that searched that each root device leaves, then stops.
        /// </summary>
        public void Bye()
        {
            lock (_searchers)
            {
                foreach (IPEndPoint searcher in _searchers)
                {
                    foreach (Tuple<string, string, HashSet<string>> root in _roots)
                    {
                        // Only the upnp:rootdevice byebye is sent for each root, where a UPnP
                        // device also sends one for each device's UDN and type and for each
                        // service type.
                        Send(searcher, "NOTIFY * HTTP/1.1\r\nHOST: 239.255.255.250:1900\r\nNT: upnp:rootdevice\r\nNTS: ssdp:byebye\r\nUSN: " + root.Item1 + "::upnp:rootdevice\r\n\r\n");
                    }
                }
            }
            Dispose();
        }

        /// <summary>
        /// Stops without a word, as a device that is switched off.
        /// </summary>
        public void Dispose()
        {
            _http.Stop();
            _ssdp.Close();
        }
    }
}
