/*
 * Each static method carries one game action across the network. On the server it applies the
 * change to local state and then broadcasts a packet to every client through
 * NetworkManager.toClients. On a client it either sends a request packet to the server or, for
 * server-only actions, logs an error and sends nothing. The class is abstract and has only static
 * members, so it is never instantiated. Six path-changing methods share one changePathAndPos
 * layout: unit ID, current position, angle, then the path, which may be null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//Classe permettant de communiquer des réquests client/server

public abstract class Requests
{

    /// <summary>
    /// The server finds the path itself. A client sends only the unit ID, the destination and
    /// shift, so the path is rebuilt on the server, not copied from the client.
    /// </summary>
    public static void moveUnit(DeployedUnit unit, Vertex destination, bool shift = false)
    {
        // Missiles return here before either branch runs, so no request or broadcast is made for
        // them.
        if (unit.getClass().getClassType() == ClassType.Missile) //On interceptera un peu plus tard
            return;
        if (NetworkManager.isServer()) //Execute l'ordre
        {
            Path p = PathFinding.findPath(unit, destination, shift);
            // When no path is found, the failure is logged under the unit ID and nothing is
            // broadcast, so clients keep the path they already have.
            if (p == null)
            {
                NetworkManager.addToLog(unit.getID(), "Unable to find path");
                return;
            }
            // With shift true the new path goes through addPath onto the existing one; otherwise
            // setPath replaces it.
            if (shift)
                unit.addPath(p);
            else
                unit.setPath(p);
            // The write order here is the changePathAndPos layout repeated by every method that
            // sends this code. Clients get the server's current position and angle along with the
            // path.
            Buffer b = new Buffer(PacketCode.changePathAndPos);
            b.writeInt(unit.getID());
            b.writeVertex(unit.getPosition());
            b.writeFloat(unit.getAngle());
            // This writes the unit's path as it stands after addPath or setPath, not p alone.
            b.writePath(unit.getPath());
            NetworkManager.toClients(b);
        }
        else //Demande l'ordre
        {
            Buffer b = new Buffer(PacketCode.requestMovement);
            b.writeInt(unit.getID());
            b.writeVertex(destination);
            b.writeBool(shift);
            NetworkManager.toServer(b);
        }
    }

    /// <summary>
    /// Both branches read target.getID(), so target must not be null. Clearing a target goes
    /// through setNullTarget instead.
    /// </summary>
    public static void changeTarget(DeployedUnit unit, DeployedUnit target)
    {
        if (NetworkManager.isServer()) //Execute l'ordre
        {
            unit.setTarget(target);
            Buffer b = new Buffer(PacketCode.changeTarget);
            b.writeInt(unit.getID());
            b.writeInt(target.getID());
            NetworkManager.toClients(b);
        }
        else //Demande l'ordre
        {
            Buffer b = new Buffer(PacketCode.requestChangeTarget);
            b.writeInt(unit.getID());
            b.writeInt(target.getID());
            NetworkManager.toServer(b);
        }
    }

    //Enlève la cible actuelle sans en mettre une nouvelle
    public static void setNullTarget(DeployedUnit unit)
    {
        // This uses its own pair of packet codes carrying only the unit ID, because there is no
        // target ID to send.
        if (NetworkManager.isServer()) //Execute l'ordre
        {
            unit.setTarget(null);
            Buffer b = new Buffer(PacketCode.setNullTarget);
            b.writeInt(unit.getID());
            NetworkManager.toClients(b);
        }
        else //Demande l'ordre
        {
            Buffer b = new Buffer(PacketCode.requestSetNullTarget);
            b.writeInt(unit.getID());
            NetworkManager.toServer(b);
        }
    }

    /// <summary>
    /// The order travels as text, and only the server interprets it. Missiles are skipped on both
    /// sides, as in moveUnit.
    /// </summary>
    public static void unitOrder(DeployedUnit unit, string order)
    {
        if (unit.getClass().getClassType() == ClassType.Missile) //On interceptera un peu plus tard
            return;
        if (NetworkManager.isServer()) //Execute l'ordre
        {
            // Nothing is broadcast from this method. The text returned by the decoder is written
            // to the log for this unit.
            string s = Decoder.decode(unit, order); //Décode et exécute
            NetworkManager.addToLog(unit.getID(), s);
        }
        else //Demande l'ordre
        {
            Buffer b = new Buffer(PacketCode.requestOrder);
            b.writeInt(unit.getID());
            b.writeString(order);
            NetworkManager.toServer(b);
        }
    }

    /// <summary>
    /// Server-only. The stored unit is deployed locally, and clients receive just its ID.
    /// </summary>
    public static void deployUnit(StoredUnit unit)
    {
        if(NetworkManager.isServer())
        {
            unit.deploy();

            Buffer b = new Buffer(PacketCode.deployUnit);
            b.writeInt(unit.getID());
            NetworkManager.toClients(b);
        }
        else
        {
            // A client call logs this error and sends nothing. Every other server-only method here
            // behaves the same way.
            Debug.LogError("Clients cannot request unit deployment");
        }
    }

    /// <summary>
    /// The missile path to targetPosition is built in three parts: launch waypoints are added
    /// before it and homing waypoints after it.
    /// </summary>
    public static void missileMovement(DeployedUnit unit, DeployedUnit target, Vertex targetPosition, LaunchingTechnique launchingTechnique)
    {
        if (NetworkManager.isServer())
        {
            Path path = PathFinding.findPath(unit, targetPosition);
            if (path == null)
            {
                NetworkManager.addToLog(unit.getID(), "Unable to find path");
                return;
            }
            List<Waypoint> waypoints = new List<Waypoint>();
            Vertex launchPosition = unit.getPosition();
            // Example: a launch at (0,0,0) toward a target at (3000,4000,0) gives a direction of
            // (0.6,0.8,0). The two VLS waypoints are then (0,0,100) and (600,800,10).
            Vector direction = (targetPosition - launchPosition).normalized();
            // Only VLS adds start waypoints. Any other technique passes an empty list to
            // addStartWaypoints.
            if (launchingTechnique == LaunchingTechnique.VLS)
            {
                waypoints.Add(new StaticWaypoint(launchPosition + new Vector(0, 0, 100)));
                waypoints.Add(new StaticWaypoint(launchPosition + new Vector(0, 0, 10) + (direction * 1000)));
            }
            path.addStartWaypoints(waypoints);
            // With a null target no end waypoints are added, and the missile's path ends at
            // targetPosition.
            if(target != null)
            {
                MissileTechnique missileTechnique = unit.getMissileTechnique();
                // Direct ends straight on the target unit. Any other technique first passes
                // through a TargetWaypoint built from 1000 and the unit's cruise altitude (set by
                // setAltitude), then ends on the target.
                if (missileTechnique == MissileTechnique.Direct)
                    path.addEndWaypoint(new UnitWaypoint(target));
                else
                {
                    path.addEndWaypoint(new TargetWaypoint(unit, target, 1000, unit.getCruiseAltitude()));
                    path.addEndWaypoint(new UnitWaypoint(target));
                }
            }
            // setPath replaces any earlier path before the usual changePathAndPos broadcast.
            unit.setPath(path);
            Buffer b = new Buffer(PacketCode.changePathAndPos);
            b.writeInt(unit.getID());
            b.writeVertex(unit.getPosition());
            b.writeFloat(unit.getAngle());
            b.writePath(path);
            NetworkManager.toClients(b);
        }
        else
        {
            Debug.LogError("Clients cannot request move toward targets");
        }
    }

    /// <summary>
    /// The target's position is read once, when the call is made. One LandingWaypoint is appended
    /// for each landing-pattern entry, in order, and a UnitWaypoint for the target comes last.
    /// </summary>
    public static void landOn(DeployedUnit unit, DeployedUnit target)
    {
        if (NetworkManager.isServer())
        {
            Path path = PathFinding.findPath(unit, target.getPosition());
            if (path == null)
            {
                NetworkManager.addToLog(unit.getID(), "Unable to find path");
                return;
            }
            foreach (Tuple<float, float> tuple in unit.getLandingPattern())
            {
                path.addEndWaypoint(new LandingWaypoint(target, tuple._1, tuple._2));
            }
            path.addEndWaypoint(new UnitWaypoint(target));
            unit.setPath(path);
            Buffer b = new Buffer(PacketCode.changePathAndPos);
            b.writeInt(unit.getID());
            b.writeVertex(unit.getPosition());
            b.writeFloat(unit.getAngle());
            b.writePath(path);
            NetworkManager.toClients(b);
        }
        else
        {
            Debug.LogError("Clients cannot request landing");
        }
    }

    /// <summary>
    /// Recomputes the unit's path from where it is now toward where the old path led, keeping the
    /// old end waypoints.
    /// </summary>
    public static void updatePath(DeployedUnit unit)
    {
        if (NetworkManager.isServer())
        {
            Path path = unit.getPath();
            Path result;
            if (path != null)
            {
                List<Waypoint> endWaypoints = path.getEndWaypoints();
                Vertex newStartPosition;
                // With end waypoints, each one is reset and the first one's vertex becomes the
                // goal, so the list must not be empty when it is not null. Without them, the goal
                // is the last vertex of the path list; for vertices [v0,v1,v2] that is v2.
                if (endWaypoints != null)
                {
                    foreach (Waypoint waypoint in endWaypoints)
                    {
                        waypoint.resetInfo();
                    }
                    newStartPosition = endWaypoints[0].getVertex();
                }
                else
                {
                    newStartPosition = path.toList()[path.size() - 1].getVertex();
                }
                // Despite its name, newStartPosition is passed as the destination of findPath.
                result = PathFinding.findPath(unit, newStartPosition);
                if (endWaypoints != null)
                {
                    // The same waypoint objects, already reset, are appended again after the fresh
                    // path.
                    result.addEndWaypoints(endWaypoints);
                }
                unit.setPath(result, true);
            }
            else
                result = null;
            Buffer b = new Buffer(PacketCode.changePathAndPos);
            b.writeInt(unit.getID());
            b.writeVertex(unit.getPosition());
            b.writeFloat(unit.getAngle());
            b.writePath(result);
            NetworkManager.toClients(b);
        }
        else
        {
            Debug.LogError("Clients cannot request path updates");
        }
    }

    /// <summary>
    /// The float goes unchanged both ways: the server applies it through GameController and echoes
    /// it to clients, while a client forwards it in a request.
    /// </summary>
    public static void changeGameSpeed(float newGameSpeed) //Demande jour au serveur
    {
        if(NetworkManager.isServer()) //Execute le jour
        {
            GameController.setGameSpeed(newGameSpeed); //Change le jour

            Buffer b = new Buffer(PacketCode.changeGameSpeed); //Demande aux clients d'un changer
            b.writeFloat(newGameSpeed);
            NetworkManager.toClients(b);
        }
        else //Demande le jour
        {
            Buffer b = new Buffer(PacketCode.requestChangeGameSpeed);
            b.writeFloat(newGameSpeed);
            NetworkManager.toServer(b);
        }
    }

    /// <summary>
    /// This follows the same pattern as changeGameSpeed, carrying a bool instead of a float.
    /// </summary>
    public static void changePause(bool value)
    {
        if(NetworkManager.isServer()) //Execute pause
        {
            GameController.setPause(value); //Change

            Buffer b = new Buffer(PacketCode.changePause); //Demande aux clients de changer
            b.writeBool(value);
            NetworkManager.toClients(b);
        }
        else //Demande pause
        {
            Buffer b = new Buffer(PacketCode.requestChangePause);
            b.writeBool(value);
            NetworkManager.toServer(b);
        }
    }

    /// <summary>
    /// The unit ID is read after GameController.destroyUnit runs, so the unit object must still
    /// answer getID at that point.
    /// </summary>
    public static void destroyUnit(DeployedUnit unit)
    {
        if (NetworkManager.isServer()) //Execute la destruction
        {
            GameController.destroyUnit(unit);
            Buffer b = new Buffer(PacketCode.destroyUnit);
            b.writeInt(unit.getID());
            NetworkManager.toClients(b);
        }
        else
        {
            Debug.LogError("Clients cannot request destruction of units");
        }
    }

    /// <summary>
    /// The packet is keyed by the module data's ID, not a unit ID. The health value is stored and
    /// sent exactly as given.
    /// </summary>
    public static void setHealth(ModuleData data, float newHealth)
    {
        if (NetworkManager.isServer())
        {
            data.setHealth(newHealth);
            Buffer b = new Buffer(PacketCode.setHealth);
            b.writeInt(data.getID());
            b.writeFloat(newHealth);
            NetworkManager.toClients(b);
        }
        else
        {
            Debug.LogError("Clients cannot set health");
        }
    }

    /// <summary>
    /// The flag is only sent to clients; this method does not change data.
    /// </summary>
    public static void setIsFiring(ModuleData data, bool isFiring)
    {
        if (NetworkManager.isServer())
        {
            Buffer b = new Buffer(PacketCode.setFiring);
            b.writeInt(data.getID());
            b.writeBool(isFiring);
            NetworkManager.toClients(b);
        }
        else
        {
            Debug.LogError("Clients cannot set firing status");
        }
    }

    /// <summary>
    /// Either side can start this. A client sends the module data ID and the flag, and the server
    /// applies and rebroadcasts them.
    /// </summary>
    public static void disableModule(ModuleData data, bool isDisabled) {
        if (NetworkManager.isServer())
        {
            data.setDisabled(isDisabled);
            Buffer b = new Buffer(PacketCode.setDisabled);
            b.writeInt(data.getID());
            b.writeBool(isDisabled);
            NetworkManager.toClients(b);
        }
        else
        {
            Buffer b = new Buffer(PacketCode.requestSetDisabled);
            b.writeInt(data.getID());
            b.writeBool(isDisabled);
            NetworkManager.toServer(b);
        }
    }

    //Permet de donner un ordre de vitesse
    public static void setTargetSpeed(DeployedUnit unit, float newTargetSpeed, int buttonIndex = 0)
    {
        // buttonIndex defaults to 0 and travels with the speed in both the request and the
        // broadcast. The server stores both values on the unit.
        if (NetworkManager.isServer()) //Execute l'ordre
        {
            unit.setTargetSpeed(newTargetSpeed);
            unit.setSpeedButton(buttonIndex);
            Buffer b = new Buffer(PacketCode.setTargetSpeed);
            b.writeInt(unit.getID());
            b.writeFloat(newTargetSpeed);
            b.writeInt(buttonIndex);
            NetworkManager.toClients(b);
        }
        else //Demande l'ordre
        {
            Buffer b = new Buffer(PacketCode.requestSetTargetSpeed);
            b.writeInt(unit.getID());
            b.writeFloat(newTargetSpeed);
            b.writeInt(buttonIndex);
            NetworkManager.toServer(b);
        }
    }

    /// <summary>
    /// Example: for a unit at (100,200,50) and newAltitude 300, the new path is the single vertex
    /// (100,200,300), and it replaces any previous path.
    /// </summary>
    public static void setAltitude(DeployedUnit unit, float newAltitude)
    {
        if (NetworkManager.isServer()) //Execute l'ordre
        {
            Path path = new Path(new Vertex(unit.getPosition().x(), unit.getPosition().y(), newAltitude));
            // The cruise altitude is stored as well, which is the value missileMovement later
            // reads through getCruiseAltitude.
            unit.setCruiseAltitude(newAltitude);
            unit.setPath(path);
            Buffer b = new Buffer(PacketCode.changePathAndPos);
            b.writeInt(unit.getID());
            b.writeVertex(unit.getPosition());
            b.writeFloat(unit.getAngle());
            b.writePath(path);
            NetworkManager.toClients(b);
        }
        else
        {
            Debug.LogError("Clients cannot set altitude");
        }
    }

    /// <summary>
    /// newStore.getID() is written, so newStore must not be null.
    /// </summary>
    public static void setStore(StoredUnit stored, ContainerModuleData newStore)
    {
        if(NetworkManager.isServer())
        {
            stored.changeStore(newStore);
            Buffer b = new Buffer(PacketCode.setStore);
            b.writeInt(stored.getID());
            b.writeInt(newStore.getID());
            NetworkManager.toClients(b);
        }
        else
        {
            Debug.LogError("Clients cannot update store");
        }
    }

    /// <summary>
    /// The unit is removed from the game first, and then a StoredUnit is constructed from it. That
    /// object is not kept here, and clients receive only the unit ID.
    /// </summary>
    public static void storeUnit(DeployedUnit unit)
    {
        if(NetworkManager.isServer())
        {
            GameController.destroyUnit(unit);
            new StoredUnit(unit);
            Buffer b = new Buffer(PacketCode.storeUnit);
            b.writeInt(unit.getID());
            NetworkManager.toClients(b);
        }
        else
        {
            Debug.LogError("Clients cannot store unit");
        }
    }

    /// <summary>
    /// The server clears the path and broadcasts changePathAndPos with a null path. A client sends
    /// requestStop with only the unit ID.
    /// </summary>
    public static void removePath(DeployedUnit unit)
    {
        if (NetworkManager.isServer()) //Execute l'ordre
        {
            unit.removePath();
            Buffer b = new Buffer(PacketCode.changePathAndPos);
            b.writeInt(unit.getID());
            b.writeVertex(unit.getPosition());
            b.writeFloat(unit.getAngle());
            b.writePath(null);
            NetworkManager.toClients(b);
        }
        else //Demande l'ordre
        {
            Buffer b = new Buffer(PacketCode.requestStop);
            b.writeInt(unit.getID());
            NetworkManager.toServer(b);
        }
    }

    /// <summary>
    /// The stored missile is deployed first so that GameController.fromID can find the deployed
    /// unit under the same ID, and the angle is set on it. Clients receive the launcher ID, the
    /// missile ID and the angle.
    /// </summary>
    public static void fireMissile(DeployedUnit unit, StoredUnit missile, float angle)
    {
        if (NetworkManager.isServer())
        {
            missile.deploy(); //No check de réussite ici
            DeployedUnit deployed = GameController.fromID(missile.getID());
            deployed.setAngle(angle);
            Buffer b = new Buffer(PacketCode.fireMissile);
            b.writeInt(unit.getID());
            b.writeInt(missile.getID());
            b.writeFloat(angle);
            NetworkManager.toClients(b);
        }
        else
        {
            Debug.LogError("Clients cannot fire missiles");
        }
    }

    /// <summary>
    /// Either side can start this. The server sets EMCON on the unit and rebroadcasts the bool.
    /// </summary>
    public static void setEMCON(DeployedUnit unit, bool newValue)
    {
        if (NetworkManager.isServer())
        {
            unit.setEMCON(newValue);
            Buffer b = new Buffer(PacketCode.setEMCON);
            b.writeInt(unit.getID());
            b.writeBool(newValue);
            NetworkManager.toClients(b);
        }
        else
        {
            Buffer b = new Buffer(PacketCode.requestSetEMCON);
            b.writeInt(unit.getID());
            b.writeBool(newValue);
            NetworkManager.toServer(b);
        }
    }

    /// <summary>
    /// The antimissile class travels as its ID, together with the salvo count, in both directions.
    /// </summary>
    public static void setAntimissileSalvo(DeployedUnit unit, Class antimissile, int num)
    {
        if (NetworkManager.isServer())
        {
            unit.setAntimissileSalvo(antimissile, num);
            Buffer b = new Buffer(PacketCode.setAntimissileSalvo);
            b.writeInt(unit.getID());
            b.writeInt(antimissile.getID());
            b.writeInt(num);
            NetworkManager.toClients(b);
        }
        else
        {
            Buffer b = new Buffer(PacketCode.requestSetAntimissileSalvo);
            b.writeInt(unit.getID());
            b.writeInt(antimissile.getID());
            b.writeInt(num);
            NetworkManager.toServer(b);
        }
    }

    /// <summary>
    /// The enum is sent as its int value.
    /// </summary>
    public static void setLoadingState(StoredUnit stored, LoadingState newState)
    {
        if (NetworkManager.isServer())
        {
            stored.setLoadingState(newState);
            Buffer b = new Buffer(PacketCode.setStoredLoadingState);
            b.writeInt(stored.getID());
            b.writeInt((int)newState);
            NetworkManager.toClients(b);
        }
        else
        {
            Debug.LogError("Clients cannot change loading state");
        }
    }

    /// <summary>
    /// The controlled unit is added by object and identified to clients by its ID.
    /// </summary>
    public static void addToMissileControl(MissileControlModuleData data, Unit controlled)
    {
        if (NetworkManager.isServer())
        {
            data.addControlledMissile(controlled);

            Buffer b = new Buffer(PacketCode.addToMissileControl);
            b.writeInt(data.getID());
            b.writeInt(controlled.getID());
            NetworkManager.toClients(b);
        }
        else
        {
            Debug.LogError("Clients cannot add to missile control");
        }
    }

    /// <summary>
    /// Removal is keyed by the controlled unit's ID, both locally and in the packet.
    /// </summary>
    public static void removeFromMissileControl(MissileControlModuleData data, DeployedUnit controlled)
    {
        if (NetworkManager.isServer())
        {
            data.removeControlledMissile(controlled.getID());

            Buffer b = new Buffer(PacketCode.removeFromMissileControl);
            b.writeInt(data.getID());
            b.writeInt(controlled.getID());
            NetworkManager.toClients(b);
        }
        else
        {
            Debug.LogError("Clients cannot remove from missile control");
        }
    }

    /// <summary>
    /// This mirrors addToMissileControl for an illuminator module.
    /// </summary>
    public static void addToIlluminated(IlluminatorModuleData data, DeployedUnit controlled)
    {
        if (NetworkManager.isServer())
        {
            data.addTargetedMissile(controlled);

            Buffer b = new Buffer(PacketCode.addToIlluminated);
            b.writeInt(data.getID());
            b.writeInt(controlled.getID());
            NetworkManager.toClients(b);
        }
        else
        {
            Debug.LogError("Clients cannot add to illuminated");
        }
    }

    /// <summary>
    /// Removal is keyed by ID, as in removeFromMissileControl.
    /// </summary>
    public static void removeFromIlluminated(IlluminatorModuleData data, DeployedUnit controlled)
    {
        if (NetworkManager.isServer())
        {
            data.removeTargetMissile(controlled.getID());

            Buffer b = new Buffer(PacketCode.removeFromIlluminated);
            b.writeInt(data.getID());
            b.writeInt(controlled.getID());
            NetworkManager.toClients(b);
        }
        else
        {
            Debug.LogError("Clients cannot remove from illuminated");
        }
    }

    /// <summary>
    /// Adding sends both the destination ID and the moved unit's ID.
    /// </summary>
    public static void addToTransferts(DeployedUnit unit, Transfert transfert)
    {
        if (NetworkManager.isServer())
        {
            unit.addTransfert(transfert);
            Buffer b = new Buffer(PacketCode.addToTransferts);
            b.writeInt(unit.getID());
            b.writeInt(transfert.destination.getID());
            b.writeInt(transfert.toBeMoved.getID());
            NetworkManager.toClients(b);
        }
        else
        {
            Debug.LogError("Clients cannot add to transferts");
        }
    }

    /// <summary>
    /// Removal is identified by the moved unit's ID alone, so only toBeMoved needs to be set on
    /// transfert.
    /// </summary>
    public static void removeFromTransferts(DeployedUnit unit, Transfert transfert)
    {
        if (NetworkManager.isServer())
        {
            unit.removeTransfert(transfert.toBeMoved.getID());
            Buffer b = new Buffer(PacketCode.removeFromTransferts);
            b.writeInt(unit.getID());
            b.writeInt(transfert.toBeMoved.getID());
            NetworkManager.toClients(b);
        }
        else
        {
            Debug.LogError("Clients cannot remove from transferts");
        }
    }

    /// <summary>
    /// The ammo count is stored and sent exactly as given.
    /// </summary>
    public static void setCIWSAmmo(CIWSModuleData data, int newAmmo)
    {
        if (NetworkManager.isServer())
        {
            data.setAmmo(newAmmo);
            Buffer b = new Buffer(PacketCode.setCIWSAmmo);
            b.writeInt(data.getID());
            b.writeInt(newAmmo);
            NetworkManager.toClients(b);
        }
        else
        {
            Debug.LogError("Clients cannot set CIWS ammo");
        }
    }

    /// <summary>
    /// The loadout is sent as its index within the unit's class, so both sides depend on the same
    /// loadout order in that class.
    /// </summary>
    public static void setLoadout(Unit unit, Loadout loadout) //Change la liste de missile qu'il tire
    {
        if (NetworkManager.isServer())
        {
            unit.setCurrentLoadout(loadout);
            Buffer b = new Buffer(PacketCode.setLoadout);
            b.writeInt(unit.getID());
            b.writeInt(unit.getClass().getIndexFromLoadout(loadout));
            NetworkManager.toClients(b);
        }
        else
        {
            Debug.LogError("Clients cannot set loadout");
        }
    }

    /// <summary>
    /// The bird is added by object and sent by ID.
    /// </summary>
    public static void addBird(DeployedUnit parent, DeployedUnit bird)
    {
        if (NetworkManager.isServer())
        {
            parent.addBird(bird);
            Buffer b = new Buffer(PacketCode.addBird);
            b.writeInt(parent.getID());
            b.writeInt(bird.getID());
            NetworkManager.toClients(b);
        }
        else
        {
            Debug.LogError("Clients cannot add birds");
        }
    }

    /// <summary>
    /// Removal from the parent is keyed by the bird's ID.
    /// </summary>
    public static void removeBird(DeployedUnit parent, DeployedUnit bird)
    {
        if (NetworkManager.isServer())
        {
            parent.removeBird(bird.getID());
            Buffer b = new Buffer(PacketCode.removeBird);
            b.writeInt(parent.getID());
            b.writeInt(bird.getID());
            NetworkManager.toClients(b);
        }
        else
        {
            Debug.LogError("Clients cannot remove birds");
        }
    }

    /// <summary>
    /// motherShip.getID() is written, so motherShip must not be null.
    /// </summary>
    public static void setMotherShip(DeployedUnit unit, DeployedUnit motherShip)
    {
        if(NetworkManager.isServer())
        {
            unit.setMotherShip(motherShip);
            Buffer b = new Buffer(PacketCode.setMotherShip);
            b.writeInt(unit.getID());
            b.writeInt(motherShip.getID());
            NetworkManager.toClients(b);
        }
        else
        {
            Debug.LogError("Clients cannot set mothership");
        }
    }

    /// <summary>
    /// Either side can start this. The vertex travels in both the request and the broadcast.
    /// </summary>
    public static void setPositionTarget(DeployedUnit unit, Vertex positionTarget)
    {
        if (NetworkManager.isServer())
        {
            unit.setPositionTarget(positionTarget);
            Buffer b = new Buffer(PacketCode.setPositionTarget);
            b.writeInt(unit.getID());
            b.writeVertex(positionTarget);
            NetworkManager.toClients(b);
        }
        else {
            Buffer b = new Buffer(PacketCode.requestSetPositionTarget);
            b.writeInt(unit.getID());
            b.writeVertex(positionTarget);
            NetworkManager.toServer(b);
        }
    }

}
