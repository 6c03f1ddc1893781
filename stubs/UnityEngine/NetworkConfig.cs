// Stand-in for Unity's UnityEngine.Networking transport configuration and codes (GlobalConfig, ConnectionConfig, HostTopology,
// QosType, ReactorModel, NetworkEventType, NetworkError) and UnityEngine.Networking.Types (NetworkID, NodeID).
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public enum QosType
    {
        ReliableSequenced = 5,
    }

    public enum ReactorModel
    {
        SelectReactor = 0,
    }

    public enum NetworkEventType
    {
        DataEvent = 0,
        ConnectEvent = 1,
        DisconnectEvent = 2,
        Nothing = 3,
    }

    public enum NetworkError
    {
        Ok = 0,
        WrongHost,
        WrongConnection,
        WrongChannel,
        NoResources,
        BadMessage,
        Timeout,
        MessageToLong,
        WrongOperation,
        VersionMismatch,
        CRCMismatch,
        DNSFailure,
        UsageError,
    }

    public class GlobalConfig
    {
        public ushort ReactorMaximumReceivedMessages { get; set; } = 1024;
        public ushort ReactorMaximumSentMessages { get; set; } = 1024;
        public ReactorModel ReactorModel { get; set; } = ReactorModel.SelectReactor;
    }

    public class ConnectionConfig
    {
        private readonly List<QosType> m_Channels = new List<QosType>();

        // The new channel's id (0 for the first).
        public byte AddChannel(QosType value)
        {
            m_Channels.Add(value);
            return (byte)(m_Channels.Count - 1);
        }
    }

    public class HostTopology
    {
        public HostTopology(ConnectionConfig defaultConfig, int maxDefaultConnections)
        {
            DefaultConfig = defaultConfig;
            MaxDefaultConnections = maxDefaultConnections;
        }

        public ConnectionConfig DefaultConfig { get; private set; }
        public int MaxDefaultConnections { get; private set; }
    }
}

namespace UnityEngine.Networking.Types
{
    public enum NetworkID : ulong
    {
        Invalid = ulong.MaxValue,
    }

    public enum NodeID : ushort
    {
        Invalid = 0,
    }
}
