/*
 * Groups tuning values shared across the game: distance thresholds, display sample counts, camera
 * and zoom speeds, module grid and packet sizes, and an Earth radius, all exposed as static
 * fields. The class is abstract and has no instance members, so callers only read the fields
 * through the type name.
 */
using ClipperLib;
using TriangleNet.Geometry;
using UnityEngine;

/// @brief Miscallenous constants
public abstract class Constants{

	/// <summary>
	/// Protected rather than private, so derived classes can still be declared even though the base
	/// is never instantiated.
	/// </summary>
	protected Constants(){ }

	public static readonly float MAX_DISTANCE_IN_CONTOUR = 9;
	public static readonly float DISTANCE_REMOVE_DUPLICATE_VERTEX = 1;
	public static readonly int GRIDE_SIZE = 10;
	public static readonly float MAX_DISTANCE_SLOPE = 10000;

	public static readonly float MIN_DISTANCE_WAYPOINTS_UPDATE = 10000; //10km

	// MAX DISTANCE FOR A MISSILE TO EXPLODE

	public static readonly float MAX_DISTANCE_MISSILE_EXPLOSION = 1000; //1km

	public static readonly float MAX_DISTANCE_MISSILE_AUTO_DEF = 100000; //100km

	public static readonly float ILLUMINATION_TIME = .5f; //0.5s

    /// <summary>
    /// NORMAL and ZERO are not readonly, so an assignment to either anywhere changes the value seen
    /// by every later reader.
    /// </summary>
    public static Vector3 NORMAL = new Vector3(0,0,-1);
    public static Vector ZERO= new Vector(0,0,0);


    public static readonly float ZOOM_SPEED = .9f;

    public static readonly float CAMERA_SPEED = 10;

    public static readonly float DIRECTION_LENGTH = 20; //20km

    public static readonly int SAMPLE_RADAR_DISPLAY = 100;

    public static readonly int SAMPLE_MISSILE_RANGE_DISPLAY = 50;
    public static readonly int BUFFER_SIZE = 1024;
    public static readonly int MODULE_GRID_WIDTH = 4;
    public static readonly int MODULE_GRID_HEIGHT = 2;
    public static readonly float MODULE_BORDER = 1;

    public static readonly float TOLERANCE_DISTANCE_FACTOR = 2;

    public static readonly float TOLERANCE_SELECTION = 20; //in m

    public static readonly int MODULE_DATA_INFO_PER_PACKET = 36;

    public static readonly int STORED_UNIT_INFO_PER_PACKET = 84;
    
    /// <summary>
    /// Mean Earth radius expressed in meters.
    /// </summary>
    public static readonly float EARTH_RADIUS = 6371000;

}
