// Stand-in for the game's master server: lists the running game servers to the clients that ask,
// and tells a game server that a client wants to join it. It speaks the game's PacketCode and Buffer.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Types;

public class Program
{
    private static int hostID;
    private static int channelID;

    public static void Main(string[] args)
    {
        string setting = Environment.GetEnvironmentVariable("MASTER_SERVER") ?? "127.0.0.1:49610";
        int port = int.Parse(args.Length > 0 ? args[0] : setting.Split(':')[1]);
        NetworkTransport.Init(new GlobalConfig());
        ConnectionConfig config = new ConnectionConfig();
        channelID = config.AddChannel(QosType.ReliableSequenced);
        hostID = NetworkTransport.AddHost(new HostTopology(config, 64), port);
        if (hostID < 0)
        {
            Console.WriteLine("Master server: port " + port + " is not free");
            return;
        }
        Console.WriteLine("Master server listening on 127.0.0.1:" + port);

        Dictionary<int, Tuple<string, int>> servers = new Dictionary<int, Tuple<string, int>>();
        Dictionary<int, Tuple<string, int>> clients = new Dictionary<int, Tuple<string, int>>();
        byte[] data = new byte[1024];
        while (true)
        {
            int outHostID, connectionID, channel, size;
            byte error;
            NetworkEventType received = NetworkTransport.Receive(out outHostID, out connectionID, out channel, data, data.Length, out size, out error);
            if (received == NetworkEventType.Nothing)
            {
                Thread.Sleep(5);
                continue;
            }
            if (received == NetworkEventType.DisconnectEvent)
            {
                servers.Remove(connectionID);
                clients.Remove(connectionID);
                continue;
            }
            if (received != NetworkEventType.DataEvent) continue;

            Buffer buffer = new Buffer(data);
            PacketCode code = (PacketCode)buffer.readInt();
            if (code == PacketCode.isServer)
            {
                Tuple<string, int> address = addressOf(connectionID);
                if (buffer.readBool())
                {
                    Console.WriteLine("Game server at " + address._1 + ":" + address._2);
                    servers[connectionID] = address;
                    foreach (int client in clients.Keys) sendServerAvailable(client, address);
                }
                else
                {
                    Console.WriteLine("Client at " + address._1 + ":" + address._2);
                    clients[connectionID] = address;
                    foreach (Tuple<string, int> server in servers.Values) sendServerAvailable(connectionID, server);
                }
            }
            else if (code == PacketCode.tellServer)
            {
                string ip = buffer.readString();
                int serverPort = buffer.readInt();
                Tuple<string, int> client = addressOf(connectionID);
                foreach (KeyValuePair<int, Tuple<string, int>> server in servers)
                {
                    if (server.Value._1 == ip && server.Value._2 == serverPort)
                    {
                        Console.WriteLine("Client at " + client._1 + ":" + client._2 + " joins " + ip + ":" + serverPort);
                        Buffer tell = new Buffer(PacketCode.tellClient);
                        tell.writeString(client._1);
                        tell.writeInt(client._2);
                        send(server.Key, tell);
                    }
                }
            }
        }
    }

    private static Tuple<string, int> addressOf(int connectionID)
    {
        string address;
        int port;
        NetworkID network;
        NodeID node;
        byte error;
        NetworkTransport.GetConnectionInfo(hostID, connectionID, out address, out port, out network, out node, out error);
        return new Tuple<string, int>(address, port);
    }

    private static void sendServerAvailable(int connectionID, Tuple<string, int> server)
    {
        Buffer buffer = new Buffer(PacketCode.ServerAvailable);
        buffer.writeString(server._1);
        buffer.writeInt(server._2);
        send(connectionID, buffer);
    }

    private static void send(int connectionID, Buffer buffer)
    {
        byte error;
        NetworkTransport.Send(hostID, connectionID, channelID, buffer.getArray(), buffer.getLength(), out error);
    }
}
