/*
 * Runs the game's networking over Unity's low-level NetworkTransport. It uses one host with a
 * single reliable, sequenced channel, and connects to a master server and to either a game server
 * or game clients. initConnection must run first: it creates the host, the master-server
 * connection and the send queue that the other methods use. manageNetworkInputs handles at most
 * one transport event per call, and hands data to decode, which dispatches on the leading packet
 * code to GameController, Requests or Immortal. Client traffic is queued in toSend and flushed by
 * tryToSend, while server and master-server traffic is sent directly. A joining client is sent a
 * snapshot and counted in playerJoining until it answers clientEnd.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.Assertions;
using Newtonsoft.Json;
using System.Collections.Generic;

public abstract class NetworkManager
{


    /// <summary>
    /// Whether this process acts as the game server; it starts true and only indicateIsServer
    /// changes it.
    /// </summary>
    private static bool isAServer = true;

    /// <summary>
    /// Set when the ConnectEvent for masterServerID arrives; Connect returns before the connection
    /// actually exists.
    /// </summary>
    private static bool connectedToMasterServer = false;
    /// <summary>
    /// Set on the ConnectEvent for serverID; while it is true, manageNetworkInputs waits for the
    /// deployed-unit list before receiving anything.
    /// </summary>
    private static bool connectedToServer = false;

    private static bool connectingToMasterServer = false;
    /// <summary>
    /// Blocks repeated connectToServer calls; cleared when the game server disconnects.
    /// </summary>
    private static bool connectingToServer = false;

    /// <summary>
    /// The one channel added in initConnection; every send in this class uses it, so all traffic
    /// shares its reliable, in-order delivery.
    /// </summary>
    private static int selfChannelID;

    /// <summary>
    /// Transport host created by initConnection; every Connect and Send in this class goes through
    /// it.
    /// </summary>
    private static int hostID;
    /// <summary>
    /// Connection IDs of joined clients on a server; null until indicateIsServer(true) or toClients
    /// creates it, which is why the disconnect handler checks for null.
    /// </summary>
    private static List<int> clientIDs;

    /// <summary>
    /// Connection to the game server, assigned by connectToServer before the link is up.
    /// </summary>
    private static int serverID;
    /// <summary>
    /// Connection to the master server, used for the isServer and tellServer notices.
    /// </summary>
    private static int masterServerID;

    /// <summary>
    /// Outgoing connections opened on the master server's tellClient request; their ConnectEvents
    /// are ignored so they are not mistaken for joining clients.
    /// </summary>
    private static List<int> tempConnections = new List<int>();

    /// <summary>
    /// Pending (connection ID, buffer) sends to clients, in order; an entry leaves only after its
    /// Send succeeds.
    /// </summary>
    private static List<Tuple<int, Buffer>> toSend;
    /// <summary>
    /// Clients that were sent the join snapshot but have not yet answered with clientEnd.
    /// </summary>
    private static int playerJoining = 0;

    /// <summary>
    /// Sets up the transport and the master-server link. It must run before any other method here,
    /// since they all use hostID, selfChannelID or toSend.
    /// </summary>
    public static void initConnection()
    {
        GlobalConfig gConfig = new GlobalConfig();
        // Both reactor message limits are raised to 1000 and the select-based reactor is used.
        gConfig.ReactorMaximumReceivedMessages = 1000;
        gConfig.ReactorMaximumSentMessages = 1000;
        gConfig.ReactorModel = ReactorModel.SelectReactor;
        NetworkTransport.Init(gConfig);


        ConnectionConfig selfConfig = new ConnectionConfig();
        selfChannelID = selfConfig.AddChannel(QosType.ReliableSequenced);
        // The host accepts up to 64 simultaneous connections, shared by the master server, the
        // game server and clients.
        HostTopology selfTopology = new HostTopology(selfConfig, 64);
        hostID = NetworkTransport.AddHost(selfTopology);

        byte error;
        // MASTER_SERVER is split on ':' into host and port, with a built-in host:port string as
        // the fallback; a value without ':' leaves masterServer[1] out of range and the call
        // throws.
        string[] masterServer = (System.Environment.GetEnvironmentVariable("MASTER_SERVER") ?? "203.0.113.55:49610").Split(':');
        // Connect only starts the handshake; connectedToMasterServer is set later, when this
        // connection's ConnectEvent arrives.
        masterServerID = NetworkTransport.Connect(hostID, masterServer[0], int.Parse(masterServer[1]), 0, out error);



        // The queue is created here, and tryToSend also creates it if it is still missing.
        toSend = new List<Tuple<int, Buffer>>();
    }

    /// <summary>
    /// Records the role and tells the master server about it, sending directly rather than through
    /// the client queue. Choosing the server role also replaces any earlier client list with an
    /// empty one.
    /// </summary>
    public static void indicateIsServer(bool value)
    {
        isAServer = value;
        Buffer buffer = new Buffer(PacketCode.isServer);
        buffer.writeBool(value);
        byte error;
        NetworkTransport.Send(hostID, masterServerID, selfChannelID, buffer.getArray(), buffer.getLength(), out error);


        if (value)
        {
            clientIDs = new List<int>();
        }
    }

    /// <summary>
    /// Polls the transport once, so a single call handles at most one event; pending traffic is
    /// drained only by calling this repeatedly.
    /// </summary>
    public static void manageNetworkInputs()
    {
        // Returning before Receive leaves the server's packets queued in the transport until
        // GameController has a deployed-unit list to apply them to.
        if (connectedToServer && GameController.getDeployedUnits() == null) return; // the game scene starts before the server's packets
        int outHostID; int connectionID; int channelID;
        int bufferSize = Buffer.MAX_LENGTH;
        byte[] recBuffer = new byte[bufferSize];
        int dataSize;
        byte error;

        NetworkEventType recNetworkEvent = NetworkTransport.Receive(out outHostID, out connectionID, out channelID, recBuffer, bufferSize, out dataSize, out error);

        // Ok and Timeout pass silently; any other error is logged, but the returned event is still
        // handled below.
        switch (error)
        {
            case ((byte)NetworkError.Ok):
                break;
            case ((byte)NetworkError.Timeout):
                break;
            default:
                Debug.LogError("Network error : " + error);
                break;
        }

        switch (recNetworkEvent)
        {
            // NEW CONNECTION ESTABLISHED
            case NetworkEventType.ConnectEvent:
                // Connection IDs are matched in order: master server, game server, then
                // connections opened for tellClient; anything else is a new client.
                if (connectionID == masterServerID)
                {
                    Debug.Log("Connected to master server");
                    connectedToMasterServer = true;

                }
                else if (connectionID == serverID)
                {
                    Debug.Log("Connected to server");
                    connectedToServer = true;
                    // The game starts as soon as the link is up, before the snapshot is decoded;
                    // the early return above then holds the packets back until the deployed-unit
                    // list exists.
                    Immortal.startGame();
                }
                    
                else if (!tempConnections.Contains(connectionID))
                {
                    // Only a server reacts to unknown incoming connections; a client ignores them.
                    if (isAServer)
                    {
                        Debug.Log("Client is connected");

                        clientIDs.Add(connectionID);
                        // The game is paused while the client joins, and the client stays counted
                        // until its clientEnd reply.
                        Requests.changePause(true);

                        playerJoining++;


                        // SENDING DEPLOYED UNITS
                        foreach (DeployedUnit unit in GameController.getDeployedUnits())
                        {
                            // Snapshot order matters: deployed units first, then module data that
                            // names its parent unit, then stored units that name a container
                            // module data, then serverEnd. The channel is reliable and sequenced,
                            // so the client decodes them in this order.
                            Buffer buffer = new Buffer(PacketCode.createDeployed);
                            buffer.writeInt(unit.getID());
                            buffer.writeInt(unit.getClass().getID());
                            toClient(connectionID, buffer);
                        }
                        // SENDING MODULE DATAS

                        for (int i = 0; i <= GameController.getModuleDatas().Count / Constants.MODULE_DATA_INFO_PER_PACKET; i++)
                        {

                            // Module data goes out in batches of
                            // Constants.MODULE_DATA_INFO_PER_PACKET, each prefixed by its count.
                            // The loop runs Count / perPacket + 1 times. With 25 items and 10 per
                            // packet, the batches hold 10, 10 and 5. With 20 items, the third
                            // batch has size 0. An empty list still sends one packet with size 0.
                            Buffer buffer = new Buffer(PacketCode.createModuleData);
                            int size = Mathf.Min(Constants.MODULE_DATA_INFO_PER_PACKET, GameController.getModuleDatas().Count - i * Constants.MODULE_DATA_INFO_PER_PACKET);
                            buffer.writeInt(size);

                            for (int j = 0; j < size; j++)
                            {
                                ModuleData modData = GameController.getModuleDatas()[i * Constants.MODULE_DATA_INFO_PER_PACKET + j];
                                buffer.writeInt(modData.getID());
                                buffer.writeInt(modData.getParent());
                                // Only angular module data carries an angle offset; the others
                                // send 0, so every entry has the same layout for decode.
                                if (modData is AngularModuleData)
                                {
                                    buffer.writeFloat(((AngularModuleData)modData).getAngleOffset());
                                } else
                                {
                                    buffer.writeFloat(0);
                                }
                                buffer.writeVector(modData.getPosition());
                                buffer.writeInt(modData.getTemplate().getID());
                            }

                            toClient(connectionID, buffer);
                        }

                        // SENDING STORED UNITS
                        for (int i = 0; i <= GameController.getStoredUnits().Count / Constants.STORED_UNIT_INFO_PER_PACKET; i++)
                        {
                            // Stored units are batched the same way, with
                            // Constants.STORED_UNIT_INFO_PER_PACKET per packet, including a
                            // count-0 packet when the count divides evenly.
                            Buffer buffer = new Buffer(PacketCode.createStored);
                            int size = Mathf.Min(Constants.STORED_UNIT_INFO_PER_PACKET, GameController.getStoredUnits().Count - i * Constants.STORED_UNIT_INFO_PER_PACKET);
                            buffer.writeInt(size);

                            for (int j = 0; j < size; j++)
                            {
                                StoredUnit unit = GameController.getStoredUnits()[i * Constants.STORED_UNIT_INFO_PER_PACKET + j];
                                buffer.writeInt(unit.getID());
                                buffer.writeInt(unit.getClass().getID());
                                // The container's module-data ID lets the client attach the stored
                                // unit, which is why module data is sent first.
                                buffer.writeInt(unit.getStore().getID());
                            }
                            toClient(connectionID, buffer);
                        }

                        // End
                        Buffer endBuffer = new Buffer(PacketCode.serverEnd);
                        // serverEnd tells the client that the snapshot is complete; the client
                        // replies with clientEnd, which decrements playerJoining.
                        toClient(connectionID, endBuffer);


                        // RESETTING PATHS

                        foreach (DeployedUnit unit in GameController.getDeployedUnits())
                        {
                            // Each deployed unit's path is re-issued through Requests.updatePath
                            // once the snapshot has been queued.
                            Requests.updatePath(unit);
                        }
                    }
                }

                break;

            // DATA EVENT
            case NetworkEventType.DataEvent:
                // decode reads from the start of the whole receive buffer; dataSize is used only
                // for its size check.
                decode(new Buffer(recBuffer), dataSize);
                break;

            // DISCONNECTION EVENT
            case NetworkEventType.DisconnectEvent:
                if (connectionID == masterServerID)
                {
                    Debug.Log("Disconnected from master server");
                }
                else if (connectionID == serverID)
                {
                    Debug.Log("Disconnected from server");
                    connectingToServer = false;
                    // Losing the game server ends the application.
                    Application.Quit();
                } else if (clientIDs != null && clientIDs.Contains(connectionID))
                {
                    Debug.Log("Client is disconnected");
                    clientIDs.Remove(connectionID);
                }

                break;
        }
    }

    /// <summary>
    /// Reads the leading packet code as an int, then reads the packet's fields in exactly the order
    /// the sender wrote them and applies them to local state. Most cases assert that each
    /// referenced ID resolves before using it.
    /// </summary>
    private static void decode(Buffer buffer, int dataSize)
    {

        byte error;

        PacketCode packet = (PacketCode)buffer.readInt();
        // A size mismatch is only logged, and decoding continues; packets registered with
        // Buffer.MAX_LENGTH as their size skip the check.
        if (Buffer.getSize(packet) != dataSize && Buffer.getSize(packet) != Buffer.MAX_LENGTH)
        {
            Debug.LogError("Code : " + (int)packet + " Expected size : " + Buffer.getSize(packet) + " ; Real size : " + dataSize);
        }
        switch (packet)
        {

            case PacketCode.Message:
                string msg = buffer.readString();
                Debug.Log(msg);
                break;

            // This is a server, add it to Immortal's list
            case PacketCode.ServerAvailable:
                string ip = buffer.readString();
                int port = buffer.readInt();
                Debug.Log("Game server available at " + ip + ":" + port);
                Immortal.addServerToList(ip, port);
                break;

            // Tell a client that a server is there
            case PacketCode.tellClient:
                ip = buffer.readString();
                port = buffer.readInt();
                Debug.Log("Sending message to client at " + ip + ":" + port);
                // The master server asks this side to open a connection to a client's address;
                // recording the ID keeps its ConnectEvent from being handled as a joining client.
                int id = NetworkTransport.Connect(hostID, ip, port, 0, out error);
                tempConnections.Add(id);
                break;

            case PacketCode.serverEnd:
                // Runs on the client after the snapshot: each module data is added to the unit
                // named by its parent ID, and entries whose parent does not resolve are skipped.
                foreach (ModuleData modData in GameController.getModuleDatas()) {
                    Unit unit = GameController.unitFromID(modData.getParent());
                    if (unit != null)
                    {
                        unit.addModuleData(modData);
                    }
                }

                // The reply goes straight to the server, not through the client queue.
                toServer(new Buffer(PacketCode.clientEnd));
                break;

            case PacketCode.clientEnd:
                // Server side: one joining client has finished loading the snapshot.
                playerJoining -=1;
                break;

            case PacketCode.removePath:
                int unitID = buffer.readInt();
                Debug.Log("Path removed");
                Assert.IsNotNull(GameController.fromID(unitID));
                GameController.fromID(unitID).removePath();
                break;

            case PacketCode.changePathAndPos:
                unitID = buffer.readInt();
                Vertex vertex = buffer.readVertex();
                float angle = buffer.readFloat();
                Path path = buffer.readPath();
                Debug.Log("New path & pos received");
                Assert.IsNotNull(GameController.fromID(unitID));
                GameController.fromID(unitID).setPosition(vertex);
                GameController.fromID(unitID).setAngle(angle);
                if (path == null)
                {
                    GameController.fromID(unitID).removePath();
                }
                else
                {
                    GameController.fromID(unitID).setPath(path, false);
                }
                break;

            case PacketCode.changeTarget:
                unitID = buffer.readInt();
                int targetID = buffer.readInt();
                Debug.Log("New target received");
                Assert.IsNotNull(GameController.fromID(unitID));
                Assert.IsNotNull(GameController.fromID(targetID));
                GameController.fromID(unitID).setTarget(GameController.fromID(targetID));

                break;

            case PacketCode.deployUnit:
                int storedID = buffer.readInt();
                Debug.Log("Unit deployed " + storedID);
                Assert.IsNotNull(GameController.storedFromID(storedID));
                GameController.storedFromID(storedID).deploy();
                break;

            case PacketCode.changeGameSpeed:
                float speed = buffer.readFloat();
                Debug.Log("Game speed changed");
                GameController.setGameSpeed(speed);
                break;

            case PacketCode.changePause:
                bool paused = buffer.readBool();
                Debug.Log("Paused changed");
                GameController.setPause(paused);
                break;

            case PacketCode.destroyUnit:
                unitID = buffer.readInt();
                // Unlike most cases, a missing unit is ignored here rather than asserted, so a
                // destroy for an already-removed unit does nothing.
                if (GameController.fromID(unitID) != null)
                {
                    Debug.Log("Unit destroyed");
                    GameController.destroyUnit(GameController.fromID(unitID));
                }
                break;

            case PacketCode.logMessage:
                string message = buffer.readString();
                Debug.Log("Log message : " + message);
                break;

            case PacketCode.setHealth:
                int modDataID = buffer.readInt();
                float health = buffer.readFloat();
                Debug.Log("New module data health received :" + modDataID + " , " + health);
                Assert.IsNotNull(GameController.moduleDataFromID(modDataID));
                GameController.moduleDataFromID(modDataID).setHealth(health);
                break;

            case PacketCode.setFiring:
                modDataID = buffer.readInt();
                bool firing = buffer.readBool();
                Debug.Log("New module data firing received : " + modDataID + " , " + firing);
                Assert.IsNotNull(GameController.moduleDataFromID(modDataID));
                GameController.moduleDataFromID(modDataID).setFiring(firing);
                break;

            case PacketCode.setDisabled:
                modDataID = buffer.readInt();
                bool disabled = buffer.readBool();
                Debug.Log("New module data disabled received : " + modDataID + " , " + disabled);
                Assert.IsNotNull(GameController.moduleDataFromID(modDataID));
                GameController.moduleDataFromID(modDataID).setDisabled(disabled);
                break;

            case PacketCode.setNullTarget:
                unitID = buffer.readInt();
                Debug.Log("Null target received");
                Assert.IsNotNull(GameController.fromID(unitID));
                GameController.fromID(unitID).setTarget(null);

                break;

            case PacketCode.setTargetSpeed:
                unitID = buffer.readInt();
                float targetSpeed = buffer.readFloat();
                int speedbutton = buffer.readInt();
                Debug.Log("Null target speed");
                Assert.IsNotNull(GameController.fromID(unitID));
                GameController.fromID(unitID).setTargetSpeed(targetSpeed);
                GameController.fromID(unitID).setSpeedButton(speedbutton);

                break;

            case PacketCode.setStore:
                storedID = buffer.readInt();
                modDataID = buffer.readInt();
                Debug.Log("Stored module changed");
                Assert.IsNotNull(GameController.storedFromID(storedID));
                Assert.IsNotNull(GameController.moduleDataFromID(modDataID));
                // The cast requires the referenced module data to be a ContainerModuleData; any
                // other type throws InvalidCastException.
                GameController.storedFromID(storedID).changeStore((ContainerModuleData)GameController.moduleDataFromID(modDataID));
                break;

            case PacketCode.storeUnit:
                unitID = buffer.readInt();
                Debug.Log("Unit stored");
                Assert.IsNotNull(GameController.fromID(unitID));
                GameController.destroyUnit(GameController.fromID(unitID));
                new StoredUnit(GameController.fromID(unitID));
                break;

            case PacketCode.createDeployed:
                unitID = buffer.readInt();
                int classID = buffer.readInt();
                Debug.Log("Deployed unit created");
                // One deployed unit arrives per packet, matching the server's per-unit sends.
                GameController.addDeployedUnit(new DeployedUnit(unitID, classID));
                break;


            case PacketCode.createStored:
                // Each entry is unit ID, class ID and container module-data ID. The container is
                // looked up by ID, so the module-data batches must already have been decoded.
                int size = buffer.readInt();
                Debug.Log("Stored units created : size = " + size);
                for (int i = 0; i < size; i++)
                {
                    unitID = buffer.readInt();
                    classID = buffer.readInt();
                    int storeID = buffer.readInt();
                    StoredUnit unit = new StoredUnit(unitID, classID);
                    unit.changeStore((ContainerModuleData)GameController.moduleDataFromID(storeID));
                }
                break;

            case PacketCode.createModuleData:
                size = buffer.readInt();
                Debug.Log("Module datas created : size = " + size);
                for (int i = 0; i < size; i++)
                {
                    // Each entry reads ID, parent unit ID, angle offset, position and template ID.
                    // The template builds the data, and setID then replaces its ID with the
                    // server's, so later packets that name that ID find it.
                    int modID = buffer.readInt();
                    unitID = buffer.readInt();
                    angle = buffer.readFloat();
                    Vector position = buffer.readVector();
                    int templateID = buffer.readInt();
                    Assert.IsNotNull(GameController.moduleFromID(templateID));
                    ModuleData modData = GameController.moduleFromID(templateID).getData(unitID, angle, position);
                    modData.setID(modID);
                }
                break;



            case PacketCode.fireMissile:
                unitID = buffer.readInt();
                storedID = buffer.readInt();
                angle = buffer.readFloat();
                Assert.IsNotNull(GameController.fromID(unitID));
                Assert.IsNotNull(GameController.storedFromID(storedID), "" + storedID);
                Debug.Log("Missile fired " + storedID);


                GameController.storedFromID(storedID).deploy();
                GameController.fromID(storedID).setAngle(angle);

                break;

            case PacketCode.setEMCON:
                unitID = buffer.readInt();
                bool emcon = buffer.readBool();
                Assert.IsNotNull(GameController.fromID(unitID));
                Debug.Log("EMCON set");
                GameController.fromID(unitID).setEMCON(emcon);
                break;

            case PacketCode.setAntimissileSalvo:
                unitID = buffer.readInt();
                classID = buffer.readInt();
                int salvo = buffer.readInt();
                Assert.IsNotNull(GameController.fromID(unitID));
                Assert.IsNotNull(GameController.classFromID(classID));
                Debug.Log("Antimissile salvo set");
                GameController.fromID(unitID).setAntimissileSalvo(GameController.classFromID(classID), salvo);
                break;

            case PacketCode.setStoredLoadingState:
                storedID = buffer.readInt();
                int state = buffer.readInt();
                Assert.IsNotNull(GameController.storedFromID(storedID), "" + storedID);
                Debug.Log("Loading state changed " + storedID + " " + state);
                // The int is cast straight to LoadingState, so both sides must share the enum's
                // numbering.
                GameController.storedFromID(storedID).setLoadingState((LoadingState)state);
                break;

            case PacketCode.addToMissileControl:
                modDataID = buffer.readInt();
                unitID = buffer.readInt();
                Assert.IsNotNull(GameController.unitFromID(unitID), "" + unitID);
                Assert.IsNotNull(GameController.moduleDataFromID(modDataID), "" + modDataID);
                // The module data must be a MissileControlModuleData, or the cast below throws.
                Debug.Log("Missile added to control " + modDataID + " " + unitID);
                ((MissileControlModuleData)GameController.moduleDataFromID(modDataID)).addControlledMissile(GameController.unitFromID(unitID));
                break;

            case PacketCode.removeFromMissileControl:
                modDataID = buffer.readInt();
                unitID = buffer.readInt();
                Assert.IsNotNull(GameController.moduleDataFromID(modDataID), "" + modDataID);
                // Removal passes only the unit ID on, so the missile unit itself is not looked up.
                Debug.Log("Missile removed from control " + modDataID + " " + unitID);
                ((MissileControlModuleData)GameController.moduleDataFromID(modDataID)).removeControlledMissile(unitID);
                break;

            case PacketCode.addToIlluminated:
                modDataID = buffer.readInt();
                unitID = buffer.readInt();
                Assert.IsNotNull(GameController.fromID(unitID), "" + unitID);
                Assert.IsNotNull(GameController.moduleDataFromID(modDataID), "" + modDataID);
                // The module data must be an IlluminatorModuleData for the cast below.
                Debug.Log("Missile added to illuminated " + modDataID + " " + unitID);
                ((IlluminatorModuleData)GameController.moduleDataFromID(modDataID)).addTargetedMissile(GameController.fromID(unitID));
                break;

            case PacketCode.removeFromIlluminated:
                modDataID = buffer.readInt();
                unitID = buffer.readInt();
                Assert.IsNotNull(GameController.moduleDataFromID(modDataID), "" + modDataID);
                // As with missile control, removal passes only the raw unit ID on.
                Debug.Log("Missile removed from illuminated " + modDataID + " " + unitID);
                ((IlluminatorModuleData)GameController.moduleDataFromID(modDataID)).removeTargetMissile(unitID);
                break;

            case PacketCode.addToTransferts:
                unitID = buffer.readInt();
                modDataID = buffer.readInt();
                storedID = buffer.readInt();
                Assert.IsNotNull(GameController.fromID(unitID), "" + unitID);
                Assert.IsNotNull(GameController.moduleDataFromID(modDataID), "" + modDataID);
                Assert.IsNotNull(GameController.storedFromID(storedID), "" + storedID);
                Debug.Log("Stored unit added to transferts " + unitID + " " + modDataID + " " + storedID);
                // A Transfert pairs the stored unit with the container module data named in the
                // packet.
                GameController.fromID(unitID).addTransfert(new Transfert(GameController.storedFromID(storedID), (ContainerModuleData)GameController.moduleDataFromID(modDataID)));
                break;

            case PacketCode.removeFromTransferts:
                unitID = buffer.readInt();
                storedID = buffer.readInt();
                Assert.IsNotNull(GameController.fromID(unitID), "" + unitID);
                Assert.IsNotNull(GameController.unitFromID(storedID), "" + storedID);
                Debug.Log("Stored unit removed from transferts " + unitID + " " + storedID);
                GameController.fromID(unitID).removeTransfert(storedID);
                break;

            case PacketCode.setCIWSAmmo:
                modDataID = buffer.readInt();
                int ammo = buffer.readInt();
                Assert.IsNotNull(GameController.moduleDataFromID(modDataID), "" + modDataID);
                // The module data must be a CIWSModuleData for the cast below.
                Debug.Log("New CIWS ammo received " + modDataID);
                ((CIWSModuleData)GameController.moduleDataFromID(modDataID)).setAmmo(ammo);
                break;

            case PacketCode.setLoadout:
                unitID = buffer.readInt();
                int loadoutID = buffer.readInt();
                Assert.IsNotNull(GameController.unitFromID(unitID), "" + unitID);
                Debug.Log("New loadout received " + loadoutID);
                Unit loadoutUnit = GameController.unitFromID(unitID);
                // The loadout ID is resolved against the unit's own class.
                loadoutUnit.setCurrentLoadout(loadoutUnit.getClass().getLoadout(loadoutID));
                break;

            case PacketCode.addBird:
                unitID = buffer.readInt();
                int birdID = buffer.readInt();
                Assert.IsNotNull(GameController.unitFromID(unitID), "" + unitID);
                Debug.Log("Add bird received " + birdID);
                // Only the owning unit is asserted; the bird is resolved by fromID without a
                // check.
                GameController.fromID(unitID).addBird(GameController.fromID(birdID));
                break;

            case PacketCode.removeBird:
                unitID = buffer.readInt();
                birdID = buffer.readInt();
                Assert.IsNotNull(GameController.unitFromID(unitID), "" + unitID);
                Debug.Log("Remove bird received " + birdID);
                GameController.fromID(unitID).removeBird(birdID);
                break;

            case PacketCode.setMotherShip:
                unitID = buffer.readInt();
                int mothershipID = buffer.readInt();
                Assert.IsNotNull(GameController.unitFromID(unitID), "" + unitID);
                Debug.Log("Set mothership received " + mothershipID);
                GameController.fromID(unitID).setMotherShip(GameController.fromID(mothershipID));
                break;

            case PacketCode.setPositionTarget:
                unitID = buffer.readInt();
                Vertex pos = buffer.readVertex();
                Assert.IsNotNull(GameController.unitFromID(unitID), "" + unitID);
                Debug.Log("Set Position target received " + unitID);
                GameController.fromID(unitID).setPositionTarget(pos);
                break;


            // ====
            // Requests
            // ====

            case PacketCode.requestMovement:
                // Request packets come from clients; each one resolves its IDs and hands the
                // values to the matching Requests method instead of changing state directly.
                unitID = buffer.readInt();
                Vertex v = buffer.readVertex();
                bool clear = buffer.readBool();
                Debug.Log("Movement requested");
                Requests.moveUnit(GameController.fromID(unitID), v, clear);
                break;

            case PacketCode.requestChangeTarget:
                unitID = buffer.readInt();
                targetID = buffer.readInt();
                Debug.Log("Target change requested");
                Requests.changeTarget(GameController.fromID(unitID), GameController.fromID(targetID));
                break;

            case PacketCode.requestOrder:
                unitID = buffer.readInt();
                string order = buffer.readString();
                Debug.Log("Order requested");
                Requests.unitOrder(GameController.fromID(unitID), order);
                break;

            case PacketCode.requestChangeGameSpeed:
                speed = buffer.readFloat();
                Debug.Log("Game speed change requested");
                Requests.changeGameSpeed(speed);
                break;

            case PacketCode.requestChangePause:
                paused = buffer.readBool();
                Debug.Log("Pause change requested");
                Requests.changePause(paused);
                break;

            case PacketCode.requestSetDisabled:
                modDataID = buffer.readInt();
                disabled = buffer.readBool();
                Debug.Log("New module data disabled request received");
                Requests.disableModule(GameController.moduleDataFromID(modDataID), disabled);
                break;

            case PacketCode.requestSetNullTarget:
                unitID = buffer.readInt();
                Debug.Log("Null target request received");
                Requests.setNullTarget(GameController.fromID(unitID));

                break;

            case PacketCode.requestStop:
                unitID = buffer.readInt();
                Debug.Log("Stop request received");
                Assert.IsNotNull(GameController.fromID(unitID));
                Requests.removePath(GameController.fromID(unitID));
                break;

            case PacketCode.requestSetTargetSpeed:
                unitID = buffer.readInt();
                targetSpeed = buffer.readFloat();
                speedbutton = buffer.readInt();
                Debug.Log("New target speed request received");
                Assert.IsNotNull(GameController.fromID(unitID));
                Requests.setTargetSpeed(GameController.fromID(unitID), targetSpeed, speedbutton);

                break;

            case PacketCode.requestSetEMCON:
                unitID = buffer.readInt();
                emcon = buffer.readBool();
                Assert.IsNotNull(GameController.fromID(unitID));
                Debug.Log("EMCON request received");
                Requests.setEMCON(GameController.fromID(unitID), emcon);
                break;

            case PacketCode.requestSetAntimissileSalvo:
                unitID = buffer.readInt();
                classID = buffer.readInt();
                salvo = buffer.readInt();
                Assert.IsNotNull(GameController.fromID(unitID));
                Assert.IsNotNull(GameController.classFromID(classID));
                Debug.Log("Antimissile salvo request received");
                Requests.setAntimissileSalvo(GameController.fromID(unitID), GameController.classFromID(classID), salvo);
                break;

            case PacketCode.requestSetPositionTarget:
                unitID = buffer.readInt();
                pos = buffer.readVertex();
                Assert.IsNotNull(GameController.fromID(unitID));
                Debug.Log("Position target request received");
                Requests.setPositionTarget(GameController.fromID(unitID), pos);
                break;



            // ====
            // UNKOMWN
            // ====

            // Tell is a server or not
            case PacketCode.isServer:
            // Tell a server that a client is there 
            case PacketCode.tellServer:
            // isServer and tellServer are sent to the master server by indicateIsServer and
            // connectToServer, so receiving either one here is treated like an unknown code.
            default:
                Debug.LogError("Unknown message format");
                break;
        }

    }

    /// <summary>
    /// Retries any client sends still queued after a failed Send; regular calls drain the queue.
    /// </summary>
    public static void manageNetworkOutputs()
    {

        tryToSend();
    }

    public static void connectToServer(Tuple<string, int> info)
    {
        connectToServer(info._1, info._2);
    }
    /// <summary>
    /// Sends tellServer with ip and port to the master server, then opens the direct connection.
    /// serverID is set now so that its later ConnectEvent is recognised. Repeat calls are ignored
    /// until a server disconnect clears connectingToServer.
    /// </summary>
    public static void connectToServer(string ip, int port)
    {
        if (connectingToServer) return;

        byte error;

        Buffer buffer = new Buffer(PacketCode.tellServer);
        buffer.writeString(ip);
        buffer.writeInt(port);
        NetworkTransport.Send(hostID, masterServerID, selfChannelID, buffer.getArray(), buffer.getLength(), out error);

        serverID = NetworkTransport.Connect(hostID, ip, port, 0, out error);
        connectingToServer = true;
    }

    public static bool isServer()
    {
        return isAServer;
    }
    public static bool isConnectedToMasterServer()
    {
        return connectedToMasterServer;
    }

    public static bool isConnectedToServer()
    {
        return connectedToServer;
    }

    /// <summary>
    /// Sends to the game server immediately, without queueing; a failed send is logged and dropped.
    /// </summary>
    public static void toServer(Buffer buffer)
    {
        byte error;
        NetworkTransport.Send(hostID, serverID, selfChannelID, buffer.getArray(), buffer.getLength(), out error);
        if (error != (byte)NetworkError.Ok) Debug.LogError("Network error : " + error);



    }

    /// <summary>
    /// Queues the same buffer object for every client, then tries to flush the whole queue. With no
    /// clients, the list is created empty and nothing is queued.
    /// </summary>
    public static void toClients(Buffer buffer)
    {
        if (clientIDs == null)
        {
            clientIDs = new List<int>();
        }
        foreach (int clientID in clientIDs)
        {
            toSend.Add(new Tuple<int, Buffer>(clientID, buffer));
        }
        tryToSend();
    }
    /// <summary>
    /// Queues for one connection and flushes; the join snapshot uses this, so its packets stay in
    /// order behind any earlier queued sends.
    /// </summary>
    public static void toClient(int clientID, Buffer buffer)
    {
        toSend.Add(new Tuple<int, Buffer>(clientID, buffer));
        tryToSend();
    }

    /// <summary>
    /// Sends queued entries front to back and stops at the first failure, leaving that entry and
    /// all later ones for the next call, so later messages never overtake a failed one. Sent
    /// entries are removed after the loop because a List cannot change while foreach walks it.
    /// </summary>
    private static void tryToSend()
    {
        List<Tuple<int, Buffer>> toRemove = new List<Tuple<int, Buffer>>();
        if (toSend == null) toSend = new List<Tuple<int, Buffer>>();
        foreach (Tuple<int, Buffer> tuple in toSend)
        {

            byte error;
            NetworkTransport.Send(hostID, tuple._1, selfChannelID, tuple._2.getArray(), tuple._2.getLength(), out error);


            if (error != (byte)NetworkError.Ok) break;

            toRemove.Add(tuple);

        }

        foreach (Tuple<int, Buffer> tuple in toRemove)
        {
            toSend.Remove(tuple);
        }
    }

    public static void addToLog(int unitID, string message)
    {
        // Forwards the message to addToLog(string).
        addToLog(message);
    }

    /// <summary>
    /// Broadcasts the message to every client as logMessage, which decode logs on arrival, and also
    /// logs it locally.
    /// </summary>
    public static void addToLog(string message)
    {
        Buffer buffer = new Buffer(PacketCode.logMessage);
        buffer.writeString(message);
        toClients(buffer);
        Debug.Log("Log message : " + message);
    }

    /// <summary>
    /// Greater than zero while at least one client is still loading the join snapshot.
    /// </summary>
    public static int getPlayerJoining()
    {
        return playerJoining;
    }


}
