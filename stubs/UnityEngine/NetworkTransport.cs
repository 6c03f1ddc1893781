// Stand-in for Unity's UnityEngine.Networking.NetworkTransport (UNET's low-level API): real UDP between processes, on 127.0.0.0/8 only.
// Each datagram starts with a 10-byte header: kind (connect, ack, data, disconnect), the sender's local connection id,
// the receiver's connection id when the sender knows it (0 otherwise), and the channel. A receiver names a connection by
// (remote endpoint, remote connection id), so several connections between the same two hosts work. A connect request is repeated
// until acknowledged, for a few seconds, then disconnected; a process that ends disconnects its connections from their peers.
// No timeouts on live connections, no retransmission of data.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking
{
    public static class NetworkTransport
    {
        private const byte KindConnect = 1;
        private const byte KindAck = 2;
        private const byte KindData = 3;
        private const byte KindDisconnect = 4;
        private const int ConnectRetryMs = 500;
        private const int ConnectTimeoutMs = 5000;
        private const int HeaderSize = 10;
        private const int MaxDatagram = 65507;

        private sealed class Connection
        {
            internal int localId;
            internal IPEndPoint remote;
            internal int remoteId;
            internal long connectStarted;
            internal long connectSent;
        }

        private sealed class Host
        {
            internal int id;
            internal Socket socket;
            internal int nextConnectionId = 1;
            internal readonly Dictionary<int, Connection> byLocalId = new Dictionary<int, Connection>();
            internal readonly Dictionary<(IPEndPoint, int), Connection> byRemote = new Dictionary<(IPEndPoint, int), Connection>();
        }

        private struct Event
        {
            internal NetworkEventType type;
            internal int hostId;
            internal int connectionId;
            internal int channelId;
            internal byte[] data;
        }

        private static readonly List<Host> s_Hosts = new List<Host>();
        private static readonly Queue<Event> s_Events = new Queue<Event>();
        private static readonly byte[] s_ReceiveBuffer = new byte[65536];

        static NetworkTransport()
        {
            AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
            {
                foreach (Host host in s_Hosts)
                {
                    foreach (Connection c in host.byLocalId.Values) send(host, c, KindDisconnect, 0, null, 0);
                }
            };
        }

        /// <summary>
        /// The config is ignored and nothing is set up in this stub. Unity's Init applies the
        /// global settings, such as the reactor model and the maximum packet size, to the
        /// transport.
        /// </summary>
        public static void Init(GlobalConfig config)
        {
        }

        // Binds a UDP socket on 127.0.0.1 (port 0: a free port); answers the host id, or -1 if the port cannot be bound.
        public static int AddHost(HostTopology topology, int port = 0)
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            try
            {
                // Only the loopback address is bound in this stub. Unity's AddHost without an ip
                // argument listens on every local address.
                socket.Bind(new IPEndPoint(IPAddress.Loopback, port));
            }
            catch (SocketException e)
            {
                socket.Dispose();
                Debug.LogError("NetworkTransport.AddHost: cannot bind 127.0.0.1:" + port + ": " + e.Message);
                return -1;
            }
            try
            {
                socket.ReceiveBufferSize = 4 << 20;
                socket.SendBufferSize = 4 << 20;
            }
            catch (SocketException)
            {
            }
            // The topology is never read in this stub, so its channels, their quality of service
            // and its maximum connection count are not applied. Unity's AddHost builds the host
            // from them.
            Host host = new Host { id = s_Hosts.Count, socket = socket };
            s_Hosts.Add(host);
            return host.id;
        }

        // Answers the new local connection id (from 1, per host) and sends the connect request; 0 with an error for an address outside 127.0.0.0/8.
        public static int Connect(int hostId, string address, int port, int exeptionConnectionId, out byte error)
        {
            Host host = findHost(hostId);
            if (host == null)
            {
                error = (byte)NetworkError.WrongHost;
                return 0;
            }
            IPAddress ip;
            if (address == "localhost")
            {
                ip = IPAddress.Loopback;
            }
            else if (address == null || !IPAddress.TryParse(address, out ip))
            {
                error = (byte)NetworkError.DNSFailure;
                return 0;
            }
            if (ip.IsIPv4MappedToIPv6) ip = ip.MapToIPv4();
            if (ip.AddressFamily != AddressFamily.InterNetwork || ip.GetAddressBytes()[0] != 127 || port <= 0 || port > 65535)
            {
                error = (byte)NetworkError.WrongHost;
                return 0;
            }
            Connection c = new Connection { localId = host.nextConnectionId++, remote = new IPEndPoint(ip, port), remoteId = 0, connectStarted = Environment.TickCount64 };
            c.connectSent = c.connectStarted;
            host.byLocalId[c.localId] = c;
            error = send(host, c, KindConnect, 0, null, 0);
            return c.localId;
        }

        // Sends even if the peer has not acknowledged the connection yet.
        public static bool Send(int hostId, int connectionId, int channelId, byte[] buffer, int size, out byte error)
        {
            Host host = findHost(hostId);
            if (host == null)
            {
                error = (byte)NetworkError.WrongHost;
                return false;
            }
            Connection c;
            if (!host.byLocalId.TryGetValue(connectionId, out c))
            {
                error = (byte)NetworkError.WrongConnection;
                return false;
            }
            // Only the byte range of the channel id is checked in this stub. Unity answers
            // WrongChannel for a channel id that is not configured in the host's topology. Here
            // every channel is also sent the same way, without the ordering or fragmentation that
            // a Unity channel's QoS can give.
            if (channelId < 0 || channelId > 255)
            {
                error = (byte)NetworkError.WrongChannel;
                return false;
            }
            if (size < 0 || size > buffer.Length || size > MaxDatagram - HeaderSize)
            {
                error = (byte)NetworkError.MessageToLong;
                return false;
            }
            error = send(host, c, KindData, channelId, buffer, size);
            return error == (byte)NetworkError.Ok;
        }

        // One event per call, without blocking: ConnectEvent, DataEvent, DisconnectEvent, or Nothing.
        public static NetworkEventType Receive(out int hostId, out int connectionId, out int channelId, byte[] buffer, int bufferSize, out int receivedSize, out byte error)
        {
            hostId = -1;
            connectionId = 0;
            channelId = 0;
            receivedSize = 0;
            error = (byte)NetworkError.Ok;
            if (s_Events.Count == 0) pump();
            if (s_Events.Count == 0) retryConnects();
            if (s_Events.Count == 0) return NetworkEventType.Nothing;
            Event ev = s_Events.Dequeue();
            hostId = ev.hostId;
            connectionId = ev.connectionId;
            channelId = ev.channelId;
            if (ev.type == NetworkEventType.DataEvent)
            {
                receivedSize = ev.data.Length;
                int n = Math.Min(ev.data.Length, Math.Min(bufferSize, buffer.Length));
                Array.Copy(ev.data, buffer, n);
                if (n < ev.data.Length) error = (byte)NetworkError.MessageToLong;
            }
            return ev.type;
        }

        // The peer's address ("127.0.0.1") and UDP port.
        public static void GetConnectionInfo(int hostId, int connectionId, out string address, out int port, out NetworkID network, out NodeID dstNode, out byte error)
        {
            network = NetworkID.Invalid;
            dstNode = NodeID.Invalid;
            address = "";
            port = 0;
            Host host = findHost(hostId);
            Connection c;
            if (host == null)
            {
                error = (byte)NetworkError.WrongHost;
                return;
            }
            if (!host.byLocalId.TryGetValue(connectionId, out c))
            {
                error = (byte)NetworkError.WrongConnection;
                return;
            }
            address = c.remote.Address.ToString();
            port = c.remote.Port;
            error = (byte)NetworkError.Ok;
        }

        private static Host findHost(int hostId)
        {
            if (hostId < 0 || hostId >= s_Hosts.Count) return null;
            return s_Hosts[hostId];
        }

        private static byte send(Host host, Connection c, byte kind, int channelId, byte[] payload, int size)
        {
            byte[] datagram = new byte[HeaderSize + size];
            datagram[0] = kind;
            BitConverter.TryWriteBytes(new Span<byte>(datagram, 1, 4), c.localId);
            BitConverter.TryWriteBytes(new Span<byte>(datagram, 5, 4), c.remoteId);
            datagram[9] = (byte)channelId;
            if (size > 0) Array.Copy(payload, 0, datagram, HeaderSize, size);
            try
            {
                host.socket.SendTo(datagram, c.remote);
            }
            catch (SocketException)
            {
                return (byte)NetworkError.NoResources;
            }
            return (byte)NetworkError.Ok;
        }

        // Repeats the connect requests not yet acknowledged (once the datagrams waiting are read); past the timeout, disconnects them.
        private static void retryConnects()
        {
            long now = Environment.TickCount64;
            foreach (Host host in s_Hosts)
            {
                foreach (Connection c in new List<Connection>(host.byLocalId.Values))
                {
                    if (c.remoteId != 0 || now - c.connectSent < ConnectRetryMs) continue;
                    if (now - c.connectStarted >= ConnectTimeoutMs)
                    {
                        disconnect(host, c);
                        continue;
                    }
                    c.connectSent = now;
                    send(host, c, KindConnect, 0, null, 0);
                }
            }
        }

        // Reads datagrams until one yields an event (or none is waiting).
        private static void pump()
        {
            foreach (Host host in s_Hosts)
            {
                while (s_Events.Count == 0 && host.socket.Available > 0)
                {
                    EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    int n;
                    try
                    {
                        n = host.socket.ReceiveFrom(s_ReceiveBuffer, ref from);
                    }
                    catch (SocketException)
                    {
                        continue;
                    }
                    handle(host, (IPEndPoint)from, s_ReceiveBuffer, n);
                }
                if (s_Events.Count > 0) return;
            }
        }

        private static void handle(Host host, IPEndPoint from, byte[] datagram, int n)
        {
            if (n < HeaderSize) return;
            byte kind = datagram[0];
            int sender = BitConverter.ToInt32(datagram, 1);
            int target = BitConverter.ToInt32(datagram, 5);
            int channel = datagram[9];
            (IPEndPoint, int) key = (from, sender);
            Connection c;
            host.byRemote.TryGetValue(key, out c);
            switch (kind)
            {
                case KindConnect:
                    if (c == null) c = accept(host, from, sender);
                    send(host, c, KindAck, 0, null, 0);
                    break;
                case KindAck:
                    if (c == null) acknowledge(host, from, sender, target);
                    break;
                case KindData:
                    if (c == null) c = acknowledge(host, from, sender, target);
                    if (c == null)
                    {
                        c = accept(host, from, sender);
                        send(host, c, KindAck, 0, null, 0);
                    }
                    byte[] data = new byte[n - HeaderSize];
                    Array.Copy(datagram, HeaderSize, data, 0, data.Length);
                    s_Events.Enqueue(new Event { type = NetworkEventType.DataEvent, hostId = host.id, connectionId = c.localId, channelId = channel, data = data });
                    break;
                case KindDisconnect:
                    if (c != null) disconnect(host, c);
                    break;
            }
        }

        // A peer's connect request (or its first data): a new local connection, announced by a ConnectEvent.
        private static Connection accept(Host host, IPEndPoint from, int remoteId)
        {
            Connection c = new Connection { localId = host.nextConnectionId++, remote = from, remoteId = remoteId };
            host.byLocalId[c.localId] = c;
            host.byRemote[(from, remoteId)] = c;
            s_Events.Enqueue(new Event { type = NetworkEventType.ConnectEvent, hostId = host.id, connectionId = c.localId });
            return c;
        }

        // The connection ends: a DisconnectEvent, and its id is no longer known.
        private static void disconnect(Host host, Connection c)
        {
            host.byLocalId.Remove(c.localId);
            host.byRemote.Remove((c.remote, c.remoteId));
            s_Events.Enqueue(new Event { type = NetworkEventType.DisconnectEvent, hostId = host.id, connectionId = c.localId });
        }

        // The peer acknowledges our connection `target`: a ConnectEvent with our own id.
        private static Connection acknowledge(Host host, IPEndPoint from, int remoteId, int target)
        {
            Connection c;
            if (target == 0 || !host.byLocalId.TryGetValue(target, out c) || c.remoteId != 0 || !c.remote.Equals(from)) return null;
            c.remoteId = remoteId;
            host.byRemote[(from, remoteId)] = c;
            s_Events.Enqueue(new Event { type = NetworkEventType.ConnectEvent, hostId = host.id, connectionId = c.localId });
            return c;
        }
    }
}
