/*
 * Packs network messages into a byte array and unpacks them in the same order. A sending buffer is
 * sized from its packet code and starts with that code as an int; each write appends at index and
 * advances it. A receiving buffer wraps the received bytes with index at zero, so reads must
 * mirror the writes field by field and type by type. Paths and waypoints are encoded with a
 * presence flag, a count and one-character type tags. The string and path readers reject counts
 * that cannot fit in the remaining bytes.
 */
using System;
using UnityEngine;

public class Buffer
{
	/// <summary>
	/// Size used for variable-length packets and for any code not listed in getSize.
	/// </summary>
	public const int MAX_LENGTH = 32768;

	/// <summary>
	/// Next byte to write or read; after writing, it equals the message length returned by
	/// getLength.
	/// </summary>
	private int index; // current index


	private byte[] array; // array that contains the message

	public Buffer (PacketCode code, int bufferSize)
	{
		this.array = new byte[bufferSize];
		index = 0;
		// The first four bytes of every sent packet hold the code, so getSize values include them;
		// changePause at 5 leaves one byte after the code.
		writeInt((int)code);
	}

	public Buffer (PacketCode code) : this(code, getSize(code))
	{

	}
	
	/// <summary>
	/// The received array is used as is, and reading starts at byte 0, where the packet code sits.
	/// </summary>
	public Buffer (byte[] array)
	{
		this.array = array;
		index = 0;
	}

	public static int getSize (PacketCode code)
	{
		// Fixed-layout packets get an exact size; packets carrying paths, strings or lists get
		// MAX_LENGTH.
		switch (code)
		{
			case PacketCode.removePath:
				return 8;
			case PacketCode.changePathAndPos:
				return MAX_LENGTH;
			case PacketCode.changeTarget:
				return 12;
			case PacketCode.deployUnit:
				return 8;
			case PacketCode.changeGameSpeed:
				return 8;
			case PacketCode.changePause:
				return 5;
			case PacketCode.destroyUnit:
				return 8;
			case PacketCode.logMessage:
				return MAX_LENGTH;
			case PacketCode.setHealth:
				return 12;
			case PacketCode.setFiring:
				return 9;
			case PacketCode.setDisabled:
				return 9;
			case PacketCode.setNullTarget:
				return 8;
			case PacketCode.setTargetSpeed:
				return 16;
			case PacketCode.setStore:
				return 12;
			case PacketCode.storeUnit:
				return 8;
			case PacketCode.createDeployed:
				return 12;
			case PacketCode.createStored:
				return MAX_LENGTH;
			case PacketCode.createModuleData:
				return MAX_LENGTH;
			case PacketCode.addToBeFired:
				return MAX_LENGTH;
			case PacketCode.fireMissile:
				return 16;
			case PacketCode.setEMCON:
				return 9;
			case PacketCode.setAntimissileSalvo:
				return MAX_LENGTH;
			case PacketCode.setStoredLoadingState:
				return 12;
			case PacketCode.addToMissileControl:
				return 12;
			case PacketCode.removeFromMissileControl:
				return 12;
			case PacketCode.addToIlluminated:
				return 12;
			case PacketCode.removeFromIlluminated:
				return 12;
			case PacketCode.addToTransferts:
				return 16;
			case PacketCode.removeFromTransferts:
				return 12;
			case PacketCode.setCIWSAmmo:
				return 12;
			case PacketCode.setLoadout:
				return 12;
			case PacketCode.addBird:
				return MAX_LENGTH;
			case PacketCode.removeBird:
				return MAX_LENGTH;
			case PacketCode.setMotherShip:
				return MAX_LENGTH;
			case PacketCode.setPositionTarget:
				return 20;
		}
		
		return MAX_LENGTH;
	}

	public byte[] getArray ()
	{
		return array;
	}

	/// <summary>
	/// On a writing buffer, this is the number of meaningful bytes, which can be smaller than the
	/// array length.
	/// </summary>
	public int getLength ()
	{
		return index;
	}

	public void writeBool (bool value)
	{
		// BitConverter gives 1 byte for a bool and uses the machine's byte order for the other
		// types, so both ends must share that order.
		byte[] bytes = System.BitConverter.GetBytes (value);
		
		for (int i = 0; i < bytes.Length; i++) {
			// Bounds are not checked; writing past the array end throws IndexOutOfRangeException.
			array[index + i] = bytes[i]; 
		}
		
		index += bytes.Length;
	}

	public void writeInt (int value)
	{
		byte[] bytes = System.BitConverter.GetBytes (value);
		
		for (int i = 0; i < bytes.Length; i++) {
			array[index + i] = bytes[i]; 
		}
		
		index += bytes.Length;
	}

	public void writeFloat (float value)
	{
		byte[] bytes = System.BitConverter.GetBytes (value);
		
		for (int i = 0; i < bytes.Length; i++) {
			array[index + i] = bytes[i]; 
		}
		
		index += bytes.Length;
	}

	public void writeChar (char value)
	{
		// A char takes 2 bytes, one UTF-16 code unit.
		byte[] bytes = System.BitConverter.GetBytes (value);
		
		for (int i = 0; i < bytes.Length; i++) {
			array[index + i] = bytes[i]; 
		}
		
		index += bytes.Length;
	}
	
	/**
	 * Using 4 + length * 2 bytes
	 */
	public void writeString (string value)
	{
		// The prefix counts chars, not bytes: "abc" takes 4 + 3 * 2 = 10 bytes.
		writeInt(value.Length);
		
		foreach (char c in value.ToCharArray())
		{
			writeChar(c);
		}
	}

	public void writeVertex (Vertex vertex)
	{
		writeFloat(vertex.x());
		writeFloat(vertex.y());
		writeFloat(vertex.z());
	}

	public void writeVector (Vector vector)
	{
		writeFloat(vector.x());
		writeFloat(vector.y());
		writeFloat(vector.z());
	}

	public void writeWaypoint (Waypoint waypoint)
	{
		// Tags 'a' to 'd' must match the branches in readWaypoint, and each branch's field order
		// must match too.
		if (waypoint is StaticWaypoint)
		{
			StaticWaypoint s = (StaticWaypoint)waypoint;
			writeChar('a');
			writeVertex(s.getVertex());
		}
		else if (waypoint is UnitWaypoint)
		{
			UnitWaypoint u = (UnitWaypoint)waypoint;
			writeChar('b');
			writeInt(u.getTarget().getID());
		}
		else if (waypoint is TargetWaypoint)
		{
			TargetWaypoint t = (TargetWaypoint)waypoint;
			writeChar('c');
			writeInt(t.getUnit().getID());
			writeInt(t.getTarget().getID());
			writeFloat(t.getDistance());
			writeFloat(t.getAltitude());
		}
		else if (waypoint is LandingWaypoint)
		{
			LandingWaypoint l = (LandingWaypoint)waypoint;
			writeChar('d');
			writeInt(l.getTarget().getID());
			writeFloat(l.getDistance());
			writeFloat(l.getAltitude());
		}
		else
		{
			// For other waypoint kinds, no tag or data is written.
			Debug.LogError("This type of waypoint cannot be written in buffer");
		}
	}
	
	public void writePath (Path path)
	{
		if (path == null)
		{
			// A single false byte stands for a null path, and readPath returns null on it.
			writeBool(false);
		}
		else
		{
			writeBool(true);
			// A path holding one StaticWaypoint takes 1 + 4 + 2 + 12 = 19 bytes.
			writeInt(path.size());
			
			foreach (Waypoint waypoint in path.toList())
			{
				writeWaypoint(waypoint);
			}
		}
	}

	public bool readBool()
	{
		bool val = System.BitConverter.ToBoolean(array, index);
		// Advances one byte, matching the size writeBool produces.
		index += 1;
		return val;
	}
	
	public int readInt()
	{
		int val = System.BitConverter.ToInt32(array, index);
		index += sizeof(int);
		return val;
	}
	
	public float readFloat()
	{
		float val = System.BitConverter.ToSingle(array, index);
		index += sizeof(float);
		return val;
	}
	
	public char readChar()
	{
		char val = System.BitConverter.ToChar(array, index);
		index += 1 * sizeof(char);
		return val;
	}

	public string readString()
	{
		int length = readInt();

		// Each char needs 2 bytes, so with 10 bytes left at most 5 chars pass; negative lengths
		// are rejected too.
		if (length < 0 || length > (array.Length - index) / sizeof(char))
		{
			throw new ArgumentOutOfRangeException("length", "String length exceeds the remaining buffer size");
		}

		char[] chars = new char[length];
		
		for (int i = 0 ; i < length ; i++)
		{
			chars[i] = readChar();
		}
		
		return new string(chars);
	}
	
	public Vertex readVertex()
	{
		float x = readFloat();
		float y = readFloat();
		float z = readFloat();
		
		return new Vertex(x, y, z);
	}
	
	public Vector readVector()
	{
		float x = readFloat();
		float y = readFloat();
		float z = readFloat();
		
		return new Vector(x, y, z);
	}
	
	public Waypoint readWaypoint()
	{
		char type = readChar();
		
		if (type == 'a')
		{
			Vertex vertex = readVertex();
			return new StaticWaypoint(vertex);
		}
		else if (type == 'b')
		{
			int id = readInt();
			// Ids are turned back into units through GameController.fromID on the receiving side.
			return new UnitWaypoint(GameController.fromID(id));
		}
		else if (type == 'c')
		{
			int unitID = readInt();
			int targetID = readInt();
			float distance = readFloat();
			float altitude = readFloat();
			return new TargetWaypoint(GameController.fromID(unitID), GameController.fromID(targetID), distance, altitude);
		}
		else if (type == 'd')
		{
			int targetID = readInt();
			float distance = readFloat();
			float altitude = readFloat();
			return new LandingWaypoint(GameController.fromID(targetID), distance, altitude);
		}
		else
		{
			Debug.LogError("This type of waypoint is unknown");
			// Only the tag has been consumed at this point, and null is returned to the caller.
			return null;
		}
	}
	
	public Path readPath()
	{
		if (!readBool())
		{
			return null;
		}
		else
		{
			Path path = new Path();
			
			int size = readInt();

			// Every waypoint takes at least its type character
			if (size < 0 || size > (array.Length - index) / sizeof(char))
			{
				// Uses the 2-byte tag as each waypoint's minimum size, so a count above half the
				// remaining bytes cannot be valid.
				throw new ArgumentOutOfRangeException("size", "Path size exceeds the remaining buffer size");
			}
			
			for (int i = 0; i < size ; i++)
			{
				Waypoint waypoint = readWaypoint();
				path.addWaypoint(waypoint);
			}
			
			return path;
		}
	}


}
