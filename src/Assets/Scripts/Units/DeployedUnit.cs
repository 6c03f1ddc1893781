/*
 * Models one unit placed on the map. It owns a Unity object with a sprite and three line
 * renderers, steps its own movement along a Path or by free steering, and queues missile launches,
 * vehicle preparation and ammunition transfers whose state changes go through Requests. Speeds,
 * fuel, storage and sensors come from the inherited modules object, while this class keeps
 * movement, targeting and display state. Visibility is double-buffered: resetVisibility fills a
 * fresh newVisibility, detection writes into it through setNewVisibility, and switchVisibility
 * publishes it before updateVisibility and updateSprite read the player's entry.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System;

/**
 * A concrete unit that is deployed on the map
 */
public class DeployedUnit : Unit {

	// It is currently being steered and displaying it's direction and path
	private bool selected, visible, isMouseOver;

	/// <summary>
	/// Root object cloned from the default unit prefab in init; destroy releases it.
	/// </summary>
	private GameObject gameObject;
	private SpriteRenderer unitSpriteRenderer;
	private GameObject mapInfo;
	/// <summary>
	/// Taken in init by child order, index 0 direction, 1 target, 2 path, so the prefab's renderer
	/// order must match.
	/// </summary>
	private LineRenderer pathLineRenderer, directionLineRenderer, targetLineRenderer;
	/// <summary>
	/// Rebuilt by updateRadarDisplay; each polygon is removed from the game before the list is
	/// cleared.
	/// </summary>
	private List<RadarPolygon> radarPolygons = null;
	/// <summary>
	/// Range in meters drawn as a circle by updateShowMissileRange; 0 means no circle.
	/// </summary>
	private float rangeShown = 0;
	private RangePolygon missileRange = null;
	/// <summary>
	/// Shared by all units: init applies it to new units, scaleSprite resizes existing ones, and
	/// the direction line length is multiplied by it.
	/// </summary>
	private static float currentScale = 1f;

	// Movement
	private Path path = null; // If null, then the unit is still
	/// <summary>
	/// setTarget and setPositionTarget each clear the other, so at most one of target and
	/// positionTarget is set through them.
	/// </summary>
	private DeployedUnit target; // Null if no defined target
	private Vertex positionTarget; // Null if no defined target
	/// <summary>
	/// Set by setPath and cleared by stop.
	/// </summary>
	private bool isMoving = false;
	/// <summary>
	/// Set by setGPSGuided; checkMissile clears it once the missile switches to chasing a unit.
	/// </summary>
	private bool isGPSGuided;
	/// <summary>
	/// Position in meters; every drawing converts it with Converter.metersToGameCoo.
	/// </summary>
	private Vertex position;
	/// <summary>
	/// Heading in radians in the horizontal plane; cos and sin of it give the travel direction in
	/// move.
	/// </summary>
	private float angle; // Angle representing the main direction of the unit
	private float verticalAngle; // Angle representing the vertical angle of the unit (between pi/2 and -pi/2)
	private float currentSpeed = 0; // Realtime speed
	/// <summary>
	/// 0 means unset, so setPath falls back to the modules' max speed.
	/// </summary>
	private float userTargetSpeed = 0; // Used when no path
	private float targetSpeed = 0; // Destination speed -> When it reaches a waypoint
	private int speedButtonIndex = 3; // The index of the speed button in the speed list
	private float userCruiseAltitude = 0; // Used when no path
	/// <summary>
	/// Until setCruiseAltitude is called, getCruiseAltitude returns the modules' value instead of
	/// userCruiseAltitude.
	/// </summary>
	private bool isUserCruiseAltitudeSet = false;
	/// <summary>
	/// Set by landOn; stop clears it, and setPath clears it unless keepIsLanding is passed;
	/// checkLanding acts only while it is true.
	/// </summary>
	private bool isLanding = false;

	// Attack
	private List<Triple<StoredUnit, DeployedUnit, Vertex>> toBeFired;
	/// <summary>
	/// Mirrors the value passed to setEMCON, which also forwards it to the modules; checkMissile
	/// toggles it by distance to the path destination.
	/// </summary>
	private bool EMCON = true;
	/// <summary>
	/// Changed only by setDisplayRadar; updateRadarDisplay draws coverage only when this and
	/// selected are both true.
	/// </summary>
	private bool displayRadar = false;

	// Transfert
	private List<Transfert> transferts;
	/// <summary>
	/// Vehicles that reached their loader and are BeingPrepared; updateTransferts returns them to
	/// None once nothing is transferring into them.
	/// </summary>
	private List<StoredUnit> preparingUnits;

	// Keep reference to bird mounted on carrier ; Great for checking when a missile has landed
	private List<DeployedUnit> birds;

	// If this is a bird, it has a mothership
	private DeployedUnit motherShip;

	// Save already targeted units for missiles retargetting
	private Set<DeployedUnit> alreadyTargeted;

	/// <summary>
	/// Set through setIlluminated; checkMissile asks for illumination of a target whose flag is
	/// false.
	/// </summary>
	private bool illuminated = false;

	// Visibilities of this unit by each countries
	private Dictionary<Country, Visibility> visibility;
	/// <summary>
	/// Written during detection while visibility stays readable; switchVisibility makes it the live
	/// map.
	/// </summary>
	private Dictionary<Country, Visibility> newVisibility;

	// Salvo size when firing at this unit
	private Dictionary<Class, int> antimissileSalvo;


	// Instantiate a new unit -> Not on network
	public DeployedUnit(Class unitClass, Vertex position) : base(unitClass) {
		// Position is assigned before init because init places the Unity object from it.
		this.position = position;
		init();
	}

	public DeployedUnit(StoredUnit stored, Vertex position) : base(stored) {
		this.position = position;
		init ();
	}

	public DeployedUnit(int id, int classID) : base(id, classID) {
		position = new Vertex (-100000000, -100000000, -100000000);
		init ();
	}

	/// <summary>
	/// Builds the visual object and every collection; each constructor calls it once before
	/// anything else, since almost every method dereferences the renderers, lists or visibility
	/// maps.
	/// </summary>
	private void init() {
		gameObject = GameObject.Instantiate (GameController.getDefaultUnit (), Converter.metersToGameCoo(position).getVector(-10), Quaternion.identity);
		gameObject.GetComponent<UnitBehavior> ().setUnit (this);
		unitSpriteRenderer = gameObject.GetComponentsInChildren<SpriteRenderer> () [0];
		// FindChild looks up the direct child by name, so renaming Info in the prefab breaks map
		// labels.
		mapInfo = gameObject.transform.FindChild ("Info").gameObject;
		directionLineRenderer = gameObject.GetComponentsInChildren<LineRenderer> () [0];
		targetLineRenderer = gameObject.GetComponentsInChildren<LineRenderer> () [1];
		pathLineRenderer = gameObject.GetComponentsInChildren<LineRenderer> () [2];
		setSelected (false);

		// Network
		toBeFired = new List<Triple<StoredUnit, DeployedUnit, Vertex>> ();
		transferts = new List<Transfert> ();
		preparingUnits = new List<StoredUnit> ();
		alreadyTargeted = new Set<DeployedUnit> ();
		birds = new List<DeployedUnit> ();

		// Static scale
		gameObject.transform.localScale *= currentScale;
		pathLineRenderer.widthMultiplier *= currentScale;
		directionLineRenderer.widthMultiplier *= currentScale;
		targetLineRenderer.widthMultiplier *= currentScale;

		antimissileSalvo = new Dictionary<Class, int> ();
		radarPolygons = new List<RadarPolygon> ();

		// Order matters: switchVisibility publishes the map resetVisibility built, and
		// updateVisibility and updateSprite index visibility by the player country, which would
		// fail while it is still null.
		resetVisibility ();
		switchVisibility ();
		updateVisibility ();
		updateSprite ();
	}


//=========== GETTERS / SETTERS ==============//	

	public Vertex getPosition() {
		return position;
	}

	// THE DESTINATION OF THE UNIT OR THE CURRENT POSITION IF NO PATH
	public Vertex getDestination() {
		// With no path the unit counts as already at its destination.
		if (path == null)
			return position;
		return path.getDestination();
	}

	public float getAngle() {
		return angle;
	}

	public float getVerticalAngle() {
		return verticalAngle;
	}

	public DeployedUnit getTarget() {
		return target;
	}

	public Path getPath() {
		return path;
	}

	public float getcurrentSpeed() {
		return currentSpeed;
	}

	// Actually return best cruise altitude if cruise altitude isn't set
	public float getCruiseAltitude() {
		if(!isUserCruiseAltitudeSet) {
			return modules.getCruiseAltitude();
		} else {
			return userCruiseAltitude;
		}
	}

	public MissileTechnique getMissileTechnique() {
		return modules.getMissileTechnique();
	}

	public List<Tuple<float, float>> getLandingPattern() {
		return modules.getLandingPattern();
	}

	public int getSpeedButtonIndex() {
		return speedButtonIndex;
	}

	// Fuel
	public FuelType getMainFuelType() {
		return modules.getMainFuelType ();
	}

	public float getFuelLeft(FuelType type) {
		return modules.getFuelLeft (type);
	}

	public float getConsumption(FuelType type) {
		// Consumption depends on current speed and distance to the target unit, packed by
		// getGraphParams.
		return modules.getConsumption (type, getGraphParams ());
	}




//========== SETTERS =============//

	public void setSelected(bool selected) {
		this.selected = selected;
	}

	public static void staticScale(float amount) {
		// Multiplies cumulatively: staticScale(2) then staticScale(0.5) returns the factor to 1.
		currentScale *= amount;
	}

	public void scaleSprite(float amount) {
		// Multiplies onto the current size, so scaling by 2 then by 0.5 restores both sprite and
		// line widths.
		gameObject.transform.localScale *= amount;
		pathLineRenderer.widthMultiplier *= amount;
		directionLineRenderer.widthMultiplier *= amount;
		targetLineRenderer.widthMultiplier *= amount;
	}


	// Remove the current path and stop moving
	private void stop() {
		// Drops to the modules' minimum speed rather than zero, so a unit whose minimum is
		// positive keeps moving and circles in move.
		path = null;
		isMoving = false;
		targetSpeed = modules.getMinSpeed ();
		isLanding = false;
	}

	public void setPosition(Vertex newPosition) {
		position = newPosition;
	}

	public void setAngle(float angle) {
		this.angle = angle;
	}

	public void setVerticalAngle(float angle) {
		this.verticalAngle = angle;
	}

	public void setPath(Path newPath, bool keepIsLanding = false) {
		// Any call marks the unit moving; a stored userTargetSpeed of 0 is replaced by the
		// modules' max speed under default graph parameters, so the first path runs at full speed
		// unless setTargetSpeed ran before.
		path = newPath;
		isMoving = true;
		if(!keepIsLanding) {
			isLanding = false;
		}
		if(userTargetSpeed == 0) {
			userTargetSpeed = modules.getMaxSpeed (new GraphParams());
		}
		targetSpeed = userTargetSpeed;
	}

	public void addPath(Path newPath) {
		// A path carrying end waypoints replaces the current one; otherwise it is appended to the
		// current path, or used as is when there is none. Every branch clears isLanding.
		if(newPath.getEndWaypoints() != null && newPath.getEndWaypoints().Count > 0) {
			setPath(newPath, false);
		} else if(path == null) {
			setPath(newPath, false);
		} else {
			setPath(path.addPath(newPath), false);
		}
	}

	public void removePath() {
		stop ();
	}

	public void setTarget(DeployedUnit target) {
		this.target = target;
		// A landing unit given a new target abandons both the landing and its path.
		this.positionTarget = null;
		if(isLanding) {
			stop ();
		}
	}

	public void setPositionTarget(Vertex positionTarget) {
		this.target = null;
		this.positionTarget = positionTarget;
	}

	public void setTargetSpeed(float newSpeed) {
		// Without a path the speed is only remembered and takes effect at the next setPath;
		// targetSpeed stays at the minimum set by stop.
		userTargetSpeed = newSpeed;
		if(path != null) {
			targetSpeed = newSpeed;
		}
	}

	public void setSpeedButton(int buttonIndex) {
		speedButtonIndex = buttonIndex;
	}

	public void setCruiseAltitude(float newCruiseAltitude) {
		userCruiseAltitude = newCruiseAltitude;
		isUserCruiseAltitudeSet = true;
	}


	public void updateVisibility() {
		// Visible and Unknown both count as visible; only Invisible deactivates the object, and
		// with it its child lines and labels.
		visible = visibility[GameController.getPlayerCountry()] != Visibility.Invisible;
		gameObject.SetActive(visible);
	}

	public void updateDirectionLine() {
		directionLineRenderer.enabled = true;
		// Only a fully Visible unit shows its owner's relation color; any other level gets the
		// Unknown material.
		if(getVisibility (GameController.getPlayerCountry ()) == Visibility.Visible) {
			directionLineRenderer.material = GameController.getRelationMaterial (getOwner ().getRelation (GameController.getPlayerCountry ()));
		} else {

			directionLineRenderer.material = GameController.getRelationMaterial (Relation.Unknown);
		}

		directionLineRenderer.numPositions = 2;
		directionLineRenderer.SetPosition (0, Converter.metersToGameCoo(position).getVector(-11f));
		// The tip lies DIRECTION_LENGTH times currentScale game units along the heading, so the
		// line grows with the static scale.
		directionLineRenderer.SetPosition (1, (Converter.metersToGameCoo(position) + new Vector(Mathf.Cos(angle), Mathf.Sin(angle), -2) * Constants.DIRECTION_LENGTH * currentScale).getVector(-11f));
	}

	public void updateTargetLine() {
		// Drawn only for the selected unit with a unit or point target.
		targetLineRenderer.enabled = selected && (target != null || positionTarget != null);
		if(!targetLineRenderer.enabled)
			return;
		
		// A point target has no owner and is colored as enemy.
		targetLineRenderer.material = GameController.getRelationMaterial(target == null ? Relation.Ennemy : getOwner().getRelation(target.getOwner()));

		targetLineRenderer.numPositions = 2;
		targetLineRenderer.SetPosition (0, Converter.metersToGameCoo(position).getVector(-11f));
		targetLineRenderer.SetPosition (1, Converter.metersToGameCoo(target == null ? positionTarget : target.position).getVector(-11f));
	}

	public void updatePathLine() {
		// This reads path whenever isMoving is true; setPath sets both together and stop clears
		// both.
		if(!selected || !isMoving) {
			pathLineRenderer.enabled = false;
			return;
		}
		
		pathLineRenderer.enabled = true;

		List<Vertex> verticesPath = new List<Vertex> ();
		// The line starts at the current position so the first segment leads to the next waypoint.
		verticesPath.Add (position);

		foreach (Waypoint waypoint in path.toList()) {
			verticesPath.Add (waypoint.getVertex ());
		}

		Vector3[] positionsPath = new Vector3[verticesPath.Count];
		for (int i = 0; i < verticesPath.Count; i++) {
			positionsPath [i] = Converter.metersToGameCoo(verticesPath [i]).getVector (-5f);
		}

		pathLineRenderer.numPositions = verticesPath.Count;
		pathLineRenderer.SetPositions (positionsPath);
	}


	public void updateSprite() {
		unitSpriteRenderer.enabled = visibility[GameController.getPlayerCountry()] != Visibility.Invisible;
		// Labels show only for a drawn sprite that is selected or under the mouse; updateMapInfos
		// skips work while they are hidden.
		mapInfo.SetActive (unitSpriteRenderer.enabled && (selected || isMouseOver));

		Relation relation = getOwner ().getRelation (GameController.getPlayerCountry ());
		bool differentRelations = false;

		gameObject.transform.position = Converter.metersToGameCoo(position).getVector(-10f);
		unitSpriteRenderer.transform.position = Converter.metersToGameCoo(position).getVector(-10f);
		// The sprite depends on the player's visibility level and the relation to the owner.
		unitSpriteRenderer.sprite = unitClass.getSprite (visibility[GameController.getPlayerCountry()], relation, false, differentRelations);
	}


	// Update infos on map
	public void updateMapInfos() {
		// Skips rebuilding when updateSprite has hidden the label panel.
		if(!mapInfo.activeSelf)
			return;
		
		// Remove old infos
		GameController.deleteAllChildren (mapInfo.transform.FindChild ("Canvas"), true);

		// Old labels are deleted first so repeated calls don't pile up texts; an Unknown contact
		// shows ???? instead of its class name.
		if (visibility [GameController.getPlayerCountry ()] == Visibility.Unknown) {
			addInfoText ("????");
		} else {
			addInfoText (getClass ().getName ());
		}
		 
		if (!canBeCommanded ()) {
			addInfoText ("NO COMMAND", true);
		}
		if (!canBeSteered ()) {
			addInfoText ("NO BRIDGE", true);
		}
		// Speed and altitude appear only when nonzero and are truncated by the int cast, so 12.9
		// m/s shows as 12.
		if (currentSpeed != 0 ) {
			addInfoText ("Speed : " + ((int) currentSpeed) + " m/s");
		}
		if (position.z() != 0) {
			addInfoText ("Alt. : " + ((int)position.z()) + " m");
		}
	}

	private void addInfoText(string text, bool red = false) {
		string name = red ? "RedText" : "Text";
		// Clones the named template under Canvas into that same Canvas and activates the copy; red
		// picks the RedText template used for warnings.
		GameObject t = GameObject.Instantiate (mapInfo.transform.FindChild("Canvas").FindChild(name).gameObject, mapInfo.transform.FindChild ("Canvas"));
		t.SetActive (true);
		t.GetComponent<UnityEngine.UI.Text> ().text = text;
	}

	public void updateRadarDisplay() {
		// Deselecting or turning the radar display off removes every drawn polygon.
		if (!selected || !isDisplayingRadar()) {
			if(radarPolygons.Count > 0) {
				foreach(RadarPolygon p in radarPolygons) {
					p.removeFromGame();
				}
				radarPolygons.Clear();
			}

			return;
		}

		// Polygons are rebuilt from scratch on each call, discarding the previous ones first.
		foreach(RadarPolygon p in radarPolygons) {
			p.removeFromGame();
		}
		radarPolygons.Clear();

		foreach(Tuple<Module, ModuleData> t in getModules()) {
			// Each operational active module gives one polygon.
			if(t._2 is ActiveModuleData && t._2.isOperationnal()) {
				radarPolygons.Add(getRadarPolygon((AngularModule)t._1, (AngularModuleData)t._2));
			}
		}
	}

	private RadarPolygon getRadarPolygon(AngularModule template, AngularModuleData data) {
		// Builds one coverage outline by sampling SAMPLE_RADAR_DISPLAY evenly spaced directions;
		// with 360 samples each step is one degree.
		ContourBuilder builder = new ContourBuilder();
		ContourBuilder minBuilder = null;

		// An inner contour is built only for a positive minimum range and is later subtracted.
		if (template.getMinRange() > 0) {
			minBuilder = new ContourBuilder ();
		}

		bool currentAngleIsBroken = false;
		// x and y are converted to game units, but z stays in meters.
		Vector3 origin = new Vector3 (Converter.metersToGameCoo(position.x()), Converter.metersToGameCoo(position.y()), position.z());
		float minDistance = Converter.metersToGameCoo(template.getMinRange());
		// Reach is the smaller of the module's maximum range and a square-root bound from
		// EARTH_RADIUS, the unit's altitude and the module's height, then converted to game units.
		float max = Converter.metersToGameCoo(Mathf.Min(template.getMaxRange(), Mathf.Sqrt(2 * Constants.EARTH_RADIUS * (((position.z() * 200f) + 1e6f + data.getPosition().z()) + 1))));

		// Bitmask selecting only layer 2 for the raycasts below.
		int mask = 1 << 2;

		for(int i = 0; i < Constants.SAMPLE_RADAR_DISPLAY; i++) {
			float currentAngle = i * 2 * Mathf.PI / Constants.SAMPLE_RADAR_DISPLAY;
			Vector3 currentVector = new Vector3 (Mathf.Cos (currentAngle), Mathf.Sin (currentAngle));


			if (minBuilder != null) {
				// The inner ring gets a vertex in every direction, allowed or not.
				minBuilder.addVertex (new GameVertex (origin.x + minDistance * currentVector.x, origin.y + minDistance * currentVector.y));
			}

			// A direction outside the module's allowed angles adds the origin vertex while
			// currentAngleIsBroken is unset, pulling the outline back to the center, and is then
			// skipped.
			if (!data.isAngleOk (currentAngle)) {
				if (!currentAngleIsBroken)
					builder.addVertex (new GameVertex (origin.x, origin.y));

				currentAngleIsBroken = true;
				continue;
			}

			RaycastHit hit;
			// Unless the module ignores obstacles, a hit shortens that direction to the hit point;
			// a hit with negative x is treated as no hit and uses full reach.
			if (!template.getDisplayIgnoreRaycast () && Physics.Raycast (origin, currentVector, out hit, max, mask)) {
				if (hit.point.x < 0) {
					builder.addVertex (new GameVertex (origin.x + max * currentVector.x, origin.y + max * currentVector.y));
				} else {
					builder.addVertex (new GameVertex (hit.point.x, hit.point.y));
				}
			} else {
				builder.addVertex (new GameVertex (origin.x + max * currentVector.x, origin.y + max * currentVector.y));
			}
		}

		Contour cont = builder.build ();

		Contour contmin = null;
		if (minBuilder != null) {
			contmin = minBuilder.build ();
		}

		// Subtracting the inner contour leaves the ring between minDistance and max.
		SlicedPolygon sp = new SlicedPolygon (cont);
		if (contmin != null) {
			sp = sp.difference (new SlicedPolygon (contmin));
		}

		return new RadarPolygon (sp, template.getName(), minDistance, max, origin, template.getDisplayColor());
	}

	public void updateShowMissileRange() {
		// The previous circle is removed on every call, so calling with rangeShown 0 just clears
		// it.
		if (missileRange != null) {
			missileRange.removeFromGame ();
			missileRange = null;
		}

		if (rangeShown == 0)
			return;

		// Red at 30% opacity, centered on the unit, radius converted from meters.
		missileRange = new RangePolygon (Converter.metersToGameCoo(position), Converter.metersToGameCoo(rangeShown), new Color (1f, 0f, 0f, 0.3f));
	}

//=========== ACTIONS ===========//	

	public string canFireMessage(Class missileClass, int number, DeployedUnit target) {
		// Checks run in this order and the first failure's text is returned; an empty string means
		// the launch is allowed, which canFire tests.
		if(!canBeCommanded())
			return "NO COMMAND";
		if(target == null && positionTarget == null)
			return "NO TARGET";
		if(target == null && positionTarget != null && !missileClass.hasGPSGuidance()) 
			return "CAN ONLY BE LAUNCHED AT A DIRECT TARGET";
		if(target != null && !missileClass.canHit(target.getClass().getClassType())) 
			return "CANNOT HIT TARGET";
		if(target != null && target.getClass().getCountry().getRelation(this.getClass().getCountry()) == Relation.Me)
			return "NO FRIENDLY FIRE";
		// A count of 0 is rejected as not enough ammo; 3 requested with 2 ready also fails.
		if(this.getNumberReadyToLaunch(missileClass) < number || number == 0)
			return "NOT ENOUGH AMMO";
		if(missileClass.needsMissileControl() && this.availableMissileControlSlots(target) < number) 
			return "NOT ENOUGH MISSILE CONTROL SLOTS";
		// Compares optimal range with the straight distance to the passed unit, or to the point
		// target when no unit is passed.
		if(missileClass.getOptimalRange() < this.position.distance(target == null ? this.positionTarget : target.position)) 
			return "NOT ENOUGH RANGE";
		return "";
	}

	public bool canFire(Class missileClass, int number, DeployedUnit target) {
		return canFireMessage (missileClass, number, target) == "";
	}

	public string canLaunchMessage(Class launchedClass, int number, Loadout loadout) {
		if(!canBeCommanded())
			return "NO COMMAND";
		// Each loadout entry is multiplied by the vehicle count: 2 vehicles carrying 4 of a
		// missile each need 8 idle ones.
		if(getNumberIdleStored (launchedClass) < number || number == 0)
			return "NOT ENOUGH VEHICLE";
		foreach(KeyValuePair<Class, int> ammo in loadout.getAmmo()) {
			if(getNumberIdleStored (ammo.Key) < number * ammo.Value) {
				return "NOT ENOUGH AMMO";
			}
		}
		// Unlike canPrepareMessage, launching also needs the launched class's path constraints to
		// accept the terrain under this unit.
		if(!launchedClass.getPathConstraints ().canGoThrough(GameController.getTerrainAt(Converter.metersToGameCoo(position)))) {
			return "CANNOT BE DEPLOYED HERE";
		}

		return "";
	}

	public bool canLaunch(Class launchedClass, int number, Loadout loadout) {
		return canLaunchMessage(launchedClass, number, loadout) == "";
	}

	public string canPrepareMessage(Class launchedClass, int number, Loadout loadout) {
		if(!canBeCommanded())
			return "NO COMMAND";
		if(getNumberIdleStored (launchedClass) < number || number == 0)
			return "NOT ENOUGH VEHICLE";
		foreach(KeyValuePair<Class, int> ammo in loadout.getAmmo()) {
			if(getNumberIdleStored (ammo.Key) < number * ammo.Value)
				return "NOT ENOUGH AMMO";
		}
		return "";
	}

	public bool canPrepare(Class launchedClass, int number, Loadout loadout) {
		return canPrepareMessage (launchedClass, number, loadout) == "";
	}

	public string canTakeOffMessage(StoredUnit stored) {
		// Only an idle stored unit can take off, and only from a launcher module, which gives the
		// final answer.
		if(stored.getLoadingState () != LoadingState.None) {
			return "UNIT NOT READY";
		}
		ContainerModuleData store = stored.getStore ();
		if(!(store is LauncherModuleData)) {
			return "NOT IN A LAUNCHER";
		}
		return ((LauncherModuleData)store).canLaunchMessage (stored);
	}

	public bool canTakeOff(StoredUnit stored) {
		return canTakeOffMessage (stored) == "";
	}

	public string canLandMessage() {
		if(!canBeCommanded())
			return "NO COMMAND";
		// motherShip is the landing target, so landing needs one set whose country has relation Me
		// to this unit's.
		if(motherShip == null)
			return "NO TARGET";
		if(!motherShip.canBeLandedOn(this))
			return "CANNOT LAND ON TARGET";
		if(motherShip.getClass().getCountry().getRelation(this.getClass().getCountry()) != Relation.Me)
			return "CAN ONLY LAND ON FRIENDLY UNIT";
		return "";
	}

	public bool canLand() {
		return canLandMessage () == "";
	}

	public bool canBeLandedOn(DeployedUnit unit) {
		return modules.canBeLandedOn (unit);
	}

	public bool hasAvailableIlluminatingSlots(DeployedUnit target) {
		return modules.hasAvailableIlluminatingSlots (target);
	}

	public int getNumberReadyToLaunch(Class unitClass) {
		return modules.getNumberReadyToLaunch (unitClass);
	}

	public int getNumberIdleStored(Class unitClass) {
		return modules.getNumberIdleStored (unitClass);
	}

	public int getNumberInStorage(Class unitClass) {
		return modules.getNumberInStorage (unitClass);
	}

	public List<StoredUnit> getUnitsOnDeck() {
		return modules.getUnitsOnDeck ();
	}

	public List<StoredUnit> getUnitsReady() {
		return modules.getUnitsReady ();
	}

	public bool isFiring(Class unitClass) {
		return modules.isFiring (unitClass);
	}

	public void fire(Class missileClass, int number, DeployedUnit missileTarget) {
		// Each missile is taken separately; a missing missile or control slot only logs a warning,
		// so fewer than number may be queued. canFire checks these beforehand.
		for (int i=0; i<number; i++) {
			StoredUnit missileStored = modules.getIdleReadyToLaunch(missileClass);

			if(missileStored != null) {

				if (!missileClass.needsMissileControl () || this.availableMissileControlSlots (missileTarget) > 0) {
					// Marked BeingFired before queuing; updateFireMissiles launches it later.
					Requests.setLoadingState(missileStored, LoadingState.BeingFired);
					if (missileClass.hasGPSGuidance ()) {
						// GPS-guided missiles are queued with a position and no unit; others keep
						// the unit and no position.
						toBeFired.Add(new Triple<StoredUnit, DeployedUnit, Vertex>(missileStored, null, target == null ? positionTarget : missileTarget.position));
					} else {
						toBeFired.Add (new Triple<StoredUnit, DeployedUnit, Vertex> (missileStored, missileTarget, null));
					}
					if (missileClass.needsMissileControl ()) {
						// Reserves a control slot per missile, which is why the slot check above
						// runs on every iteration.
						addControlledMissile(missileStored, missileTarget);
					}
				} else {
					Debug.LogWarning ("A missile control slot is missing");
				}
			} else {
				Debug.LogWarning ("A ready missile is missing");
			}
		}
	}

	public void cancelFire(int storedUnitID) {
		// Resets the missile to None and dequeues it; the break is required because removing from
		// toBeFired inside its own foreach would throw at the next step.
		foreach(Triple<StoredUnit, DeployedUnit, Vertex> t in toBeFired) {
			if(t._1.getID () == storedUnitID) {
				Requests.setLoadingState(t._1, LoadingState.None);
				toBeFired.Remove (t);
				break;
			}
		}
	}

	public bool canSafelyTurnOffMissileControl() {
		return modules.canSafelyTurnOffMissileControl ();
	}

	/// <summary>
	/// For each vehicle: set its loadout, queue a move to the loader as TransferringToLoader, then
	/// queue each ammunition piece as BeingLoaded into the vehicle's container. updateTransferts
	/// holds the ammo until the vehicle reaches its loader.
	/// </summary>
	public void prepare(Class vehicleClass, int number, Loadout loadout) {
		for(int i=0; i<number; i++) {
			StoredUnit planeStored = modules.getIdleInStorage(vehicleClass);
			if(planeStored != null) {
				Requests.setLoadout (planeStored, loadout);

				ContainerModuleData store = modules.getLoaderModule(planeStored.getClass ());
				if(store != null) {
					Requests.setLoadingState(planeStored, LoadingState.TransferringToLoader);
					Requests.addToTransferts (this, new Transfert (planeStored, store));

					foreach(KeyValuePair<Class, int> pair in loadout.getAmmo()) {
						Class ammoClass = pair.Key;
						for(int j=0; j<pair.Value; j++) {
							StoredUnit missileStored = modules.getIdleStored(ammoClass);
							ContainerModuleData store2 = planeStored.getContainerModule(ammoClass);
							if(missileStored != null && store2 != null) {
								Requests.setLoadingState(missileStored, LoadingState.BeingLoaded);
								Requests.addToTransferts(this, new Transfert(missileStored, store2));
							} else if (missileStored == null) {
								Debug.LogWarning ("Cannot find enough ammo : " + ammoClass.getUniqueName ());
							} else {
								Debug.LogWarning ("Cannot find container for " + ammoClass.getUniqueName ());
							}
						}
					}
				} else {
					Debug.LogWarning ("No loader");
				}
			} else {
				Debug.LogWarning ("Not enough stored");
			}
		}
	}

	public void addTransfert(Transfert transfert) {
		transferts.Add (transfert);
	}

	public void removeTransfert(int storedID) {
		// Removes every transfer of that stored unit, not just the first.
		transferts.RemoveAll (transfert => (transfert.toBeMoved.getID () == storedID));
	}

	public void takeOff(StoredUnit stored) {
		// The stored unit must sit in a launcher, as canTakeOffMessage checks; any other store
		// type makes this cast throw.
		LauncherModuleData module = (LauncherModuleData)stored.getStore ();
		module.launch (stored);
	}

	public void landOn(DeployedUnit unit) {
		Requests.landOn (this, unit);
		// Landing completes later, in checkLanding, once close to the mothership.
		isLanding = true;
	}

	public void illuminateTarget(DeployedUnit target) {
		modules.illuminateTarget (target);
	}

	public void destroy() {

		// Map overlays are removed before the Unity object that displays the unit.
		if (missileRange != null) {
			missileRange.removeFromGame ();
		}

		foreach(RadarPolygon p in radarPolygons) {
			p.removeFromGame ();
		}

		GameObject.Destroy (gameObject);
	}

	private GraphParams getGraphParams() {
		// distanceTarget stays float.MaxValue without a target unit, including when only a point
		// target is set.
		GraphParams res = new GraphParams();
		res.currentSpeed = currentSpeed;
		res.distanceTarget = float.MaxValue;
		if(target != null) {
			res.distanceTarget = target.position.distance (position);
		}
		return res;
	}

	public void move(float delta) {
		
		// A unit that cannot be steered loses its path on every step and falls into free movement.
		if(!canBeSteered()) {
			removePath ();
		}

		if(path == null) {

			float minSpeed = modules.getMinSpeed();
			// With no path, a unit with positive minimum speed keeps turning at a tenth of its
			// angular speed, circling.
			if(minSpeed > 0) {
				angle += modules.getAngularSpeed() / 10 * delta;
			}
			updateSpeed (delta);
			modules.consumeFuel (delta, getGraphParams ());
			// Free movement is horizontal: z is never changed here.
			position += new Vector (Mathf.Cos (angle), Mathf.Sin (angle), 0) * currentSpeed * delta;
		} else {
			modules.consumeFuel (delta, getGraphParams ());

			if(!modules.hasFuelLeft ()) {
				// When fuel runs out, the target speed drops to 0 and updateSpeed decelerates.
				userTargetSpeed = targetSpeed = 0 ;
			}

			Vertex nextWaypoint = path.getNextWaypoint ().getVertex ();
			Vector angularCheck = nextWaypoint - position;
			Vector currentOrientation = new Vector (Mathf.Cos (angle), Mathf.Sin (angle), 0);

			// Heading is left unchanged when the waypoint is straight above or below.
			if(angularCheck.x() != 0 || angularCheck.y() != 0) {
				float betweenAngle = angularCheck.angle (currentOrientation);
				float angularSpeed = modules.getAngularSpeed ();
				// If the remaining turn fits in one step, the heading snaps to the exact bearing:
				// acos of the normalized x, signed by y, an angle in -pi..pi. Otherwise it turns
				// by angularSpeed*delta. Mathf.Sign returns 1 for 0, so a waypoint along -x gives
				// pi.
				if(Mathf.Abs (betweenAngle) < angularSpeed * delta) {
					angle = Mathf.Acos (angularCheck.normalized ().x ()) * Mathf.Sign (angularCheck.normalized ().y ());
				} else if (betweenAngle > 0) {
					angle -= angularSpeed * delta;
				} else {
					angle += angularSpeed * delta;
				}
			}

			float movementFactor = 1;
			if(angularCheck.z() != 0) {
				// Climb angle is rise over distance, clamped to the modules' range; climbing or
				// diving slows progress by half the sine, so 30 degrees gives a factor of 0.75.
				float currentAngle = Mathf.Asin(angularCheck.z() / (nextWaypoint - position).norm());
				verticalAngle = Mathf.Clamp(currentAngle, -modules.getVerticalAngleRange(), modules.getVerticalAngleRange());
				movementFactor = movementFactor - Mathf.Sin (verticalAngle) * Mathf.Sign(verticalAngle) / 2;
			}else {
				verticalAngle = 0;
			}

			updateSpeed (delta);
			float incr = currentSpeed * delta * movementFactor;
			// Arrival: when one step scaled by TOLERANCE_DISTANCE_FACTOR covers the remaining
			// distance, the unit snaps to the waypoint, and it stops after the last one.
			if(incr * Constants.TOLERANCE_DISTANCE_FACTOR >= angularCheck.norm()) {
				path.removeFirstWaypoint ();
				position = nextWaypoint;
				if(path.size() == 0)
					stop ();
			} else {
				// Moves along heading and climb angle; the cos(verticalAngle) terms keep the step
				// length equal to incr.
				position += new Vector (Mathf.Cos (angle)*Mathf.Cos (verticalAngle), Mathf.Sin (angle)*Mathf.Cos(verticalAngle), Mathf.Sin (verticalAngle)) * incr;
			}

		}
	}

	/// <summary>
	/// Missiles always aim for their current max speed. Speed moves toward targetSpeed by at most
	/// acceleration*delta or deceleration*delta and snaps when within one step: 100 toward 200 with
	/// acceleration 30 and delta 1 gives 130.
	/// </summary>
	private void updateSpeed(float delta) {
		if(this.getClass ().getClassType() == ClassType.Missile) {
			targetSpeed = modules.getMaxSpeed (getGraphParams ());
		}
		
		if(currentSpeed < targetSpeed) {
			// ACCELERATE
			float acceleration = modules.getAcceleration();
			if(Mathf.Abs(currentSpeed - targetSpeed) <= acceleration * delta) {
				currentSpeed = targetSpeed;
			} else {
				currentSpeed += acceleration * delta;
			}
		} else {
			// DECELERATE
			float deceleration = modules.getDeceleration();
			if(Mathf.Abs(currentSpeed - targetSpeed) <= deceleration * delta) {
				currentSpeed = targetSpeed;
			} else {
				currentSpeed -= deceleration * delta;
			}
		}
	}

	public void updateFireMissiles() {
		List<Triple<StoredUnit, DeployedUnit, Vertex>> fired = new List<Triple<StoredUnit, DeployedUnit, Vertex>>();
		foreach(Triple<StoredUnit, DeployedUnit, Vertex> t in toBeFired) {
			// A target no longer found by ID frees the missile back to None.
			if(t._2 != null && GameController.fromID(t._2.getID()) == null) {
				// The target has went away...
				Requests.setLoadingState(t._1, LoadingState.None);
				fired.Add (t);
			} else if(((LauncherModuleData)t._1.getStore ()).tryToFire(t._1, t._2, t._2 != null ? t._2.getPosition() : t._3)) {
				fired.Add (t);
			}
		}

		// Removal happens after the loop because changing toBeFired during its foreach would
		// throw.
		foreach(Triple<StoredUnit, DeployedUnit, Vertex> t in fired) {
			toBeFired.Remove (t);
		}
	}

	public void updateTransferts() {
		if (transferts.Count == 0 && preparingUnits.Count == 0)
			return;
		
		List<Transfert> transfereds = new List<Transfert>();

		foreach(Transfert transfert in transferts) {
			// Ammo waits until the vehicle it goes into is no longer being moved to its loader;
			// see canLoadOn.
			if(transfert.toBeMoved.getLoadingState () == LoadingState.BeingLoaded && !canLoadOn(transfert.destination.getParent ())) {
				// too soon to load ammo
				continue;
			}

			if(transfert.destination.tryToTransfert(transfert.toBeMoved)) {
				// Transfert done
				if(transfert.toBeMoved.getLoadingState () == LoadingState.TransferringToLoader) {
					// A vehicle arriving at its loader becomes BeingPrepared and is tracked until
					// its ammo is in; other finished transfers return to None.
					Requests.setLoadingState(transfert.toBeMoved, LoadingState.BeingPrepared);
					preparingUnits.Add (transfert.toBeMoved);
				} else {
					Requests.setLoadingState(transfert.toBeMoved, LoadingState.None);
				}
				transfereds.Add (transfert);
			}
		}
		foreach(Transfert transfert in transfereds) {
			// Finished transfers are dropped through Requests after the loop, not from the list
			// while it is iterated.
			Requests.removeFromTransferts (this, transfert);
		}

		// Prepared units
		foreach(StoredUnit stored in preparingUnits) {
			// A preparing vehicle with no transfer aimed at its containers is fully loaded and
			// released; the RemoveAll then drops every unit back in None.
			if(!hasCurrentTransfert (stored.getID ())) {
				Requests.setLoadingState(stored, LoadingState.None);
			}
		}
		preparingUnits.RemoveAll (stored => stored.getLoadingState () == LoadingState.None);
	}

	/// <summary>
	/// False while the vehicle itself is still in transferts in any state but BeingPrepared, that
	/// is, still heading to the loader.
	/// </summary>
	private bool canLoadOn(int unitID) {
		foreach(Transfert t in transferts) {
			if(t.toBeMoved.getID () == unitID && t.toBeMoved.getLoadingState () != LoadingState.BeingPrepared) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Matches on the destination container's parent ID, meaning something is still on its way into
	/// that unit.
	/// </summary>
	private bool hasCurrentTransfert(int unitID) {
		foreach(Transfert t in transferts) {
			if(t.destination.getParent () == unitID) {
				return true;
			}
		}
		return false;
	}

	public void checkPathOutdated() {
		if(path == null)
			return;

		// Outdated paths are recomputed through Requests rather than here.
		if(path.isOutdated ()) {
			Requests.updatePath (this);
		}
	}

	/// <summary>
	/// Runs only for missiles with a live hull. Order: random failure, loss of a non-GPS target,
	/// EMCON switching with optional retarget, then the hit or illumination check; each destroying
	/// branch returns.
	/// </summary>
	public void checkMissile(float delta) {
		if(this.getClass ().getClassType() != ClassType.Missile || modules.isHullDead())
			return;

		// getFailProbability takes delta, so the chance per call depends on the step length.
		if(UnityEngine.Random.value <= modules.getFailProbability(delta)) {
			Requests.destroyUnit (this);
			NetworkManager.addToLog ("A " + this.getClass ().getName () + " has failed and crashed");
			return;
		}

		if(!isGPSGuided && target == null) {
			Requests.destroyUnit (this);
			NetworkManager.addToLog ("A " + this.getClass ().getName () + " lost its target and crashed");
			return;
		}

		if(path == null) {
			Debug.LogWarning ("Null path for missile");
			return;
		}

		// Requests a toggle whenever EMCON disagrees with being within getDistanceRadarOn of the
		// path destination.
		if(EMCON != (position.distance (path.getDestination ()) < getClass ().getDistanceRadarOn())) {
			Requests.setEMCON(this, !EMCON);
			// A GPS-guided missile picks the nearest unit it can hit whose country's relation to
			// its own isn't Me, then stops being GPS-guided whether or not one was found.
			if(isGPSGuided && EMCON) {
				// Smart missile can retarget the closest unit
				DeployedUnit newTarget = null;
				float minDist = float.MaxValue;
				foreach(DeployedUnit unit in GameController.getDeployedUnits()) {
					if(unit.getClass().getCountry().getRelation(getClass ().getCountry()) != Relation.Me && getClass ().canHit(unit.getClass().getClassType ()) && minDist > position.distance (unit.position)) {
						minDist = position.distance (unit.position);
						newTarget = unit;
					}
				}
				if(newTarget != null) {
					Requests.changeTarget (this, newTarget);
					Requests.missileMovement (this, newTarget, newTarget.position, LaunchingTechnique.None);
				}
				isGPSGuided = false;
			}
		}

		// GPS-guided or targetless missiles fly to their point and skip the hit test.
		if(isGPSGuided || target == null)
			return;

		// Hit radius is twice one step times TOLERANCE_DISTANCE_FACTOR: at 300 m/s, delta 0.1 and
		// factor 1.5 that is 90 m.
		if((position - target.position).norm() < currentSpeed*delta* Constants.TOLERANCE_DISTANCE_FACTOR*2) {
			Requests.destroyUnit (this);
			target.addDamage (modules.getDamage ());
			NetworkManager.addToLog ("A " + this.getClass ().getName () + " hit a " + target.getClass ().getName ());
		} else {
			// Illumination is requested once time to closure, distance over summed speeds, drops
			// below ILLUMINATION_TIME; without a free slot the missile is destroyed.
			if (getClass ().needsIlluminatedTarget () && !target.illuminated && position.distance(target.position)/(currentSpeed + target.currentSpeed) < Constants.ILLUMINATION_TIME) {
				if (GameController.hasAvailableIlluminatingSlots (getClass ().getCountry (), target)) {
					GameController.illuminateTarget (getClass ().getCountry (), target);
				} else {
					// Cannot hit without illumination...
					Requests.destroyUnit (this);
					NetworkManager.addToLog ("A " + this.getClass ().getName () + " had no illuminated target and crashed");
				}
			}
		}
	}

	public void checkLanding(float delta) {
		if(!isLanding)
			return;

		// Landing completes within one step scaled by TOLERANCE_DISTANCE_FACTOR: the unit is
		// stored, removed from the mothership's birds, and placed in the launcher module that
		// takes its class.
		if((position - this.motherShip.position).norm() < currentSpeed*delta* Constants.TOLERANCE_DISTANCE_FACTOR) {
			Requests.storeUnit (this);
			Requests.removeBird (motherShip, this);
			LauncherModuleData planeLauncherModule = motherShip.modules.getLauncherModule (this.getClass ());
			Requests.setStore (GameController.storedFromID (getID ()), planeLauncherModule);
			NetworkManager.addToLog ("A " + this.getClass ().getName () + " has landed on a " + motherShip.getClass ().getName ());
		}
	}

	public void checkAutoDef(float delta) {
		// Automatic defense runs only for ships.
		if(this.getClass ().getClassType () != ClassType.Ship)
			return;

		modules.autoDef (delta);
	}

	public void checkHull() {
		if(modules.isHullDead ()) {
			Requests.destroyUnit (this);
			NetworkManager.addToLog ("A " + this.getClass ().getName () + " has been destroyed");
		}
	}

	public void addDamage(float amount) {
		modules.addDamage (amount);
	}

	public Visibility getNewVisibility(Country country) {
		return newVisibility [country];
	}

	public void setNewVisibility(Country country, Visibility newCountryVisibility) {
		newVisibility [country] = newCountryVisibility;
	}

	public void resetVisibility() {
		Country owner = getClass ().getCountry ();
		// A new dictionary is built instead of clearing, because after switchVisibility both
		// fields hold the same object and clearing would wipe the live map. Countries with
		// relation Me start Visible, others Invisible until detection writes more.
		newVisibility = new Dictionary<Country, Visibility> ();
		foreach(Country c in GameController.getCountries()) {
			if(owner.getRelation(c) == Relation.Me) {
				newVisibility.Add (c, Visibility.Visible);
			} else {
				newVisibility.Add (c, Visibility.Invisible);
			}
		}
	}

	public void detectUnits() {
		modules.detectUnits ();
	}

	public void switchVisibility() {
		visibility = newVisibility;
		// Clears the hover flag when the unit becomes invisible to the player.
		if(visibility[GameController.getPlayerCountry()] == Visibility.Invisible) {
			setMouseOver (false);
		}
	}

	public Visibility getVisibility(Country country) {
		return visibility [country];
	}

	public void setMouseOver(bool val) {
		isMouseOver = val;
	}

	public bool hasAlreadyBeenTargeted(DeployedUnit missileTarget) {
		return alreadyTargeted.contains (missileTarget);
	}

	public void setTargeted(DeployedUnit missileTarget) {
		// Set membership, so marking the same unit twice has no effect.
		alreadyTargeted.add (missileTarget);
	}

	public bool isIlluminated() {
		return illuminated;
	}

	public void setIlluminated(bool value) {
		illuminated = value;
	}

	public bool isEMCON() {
		return EMCON;
	}

	public void setEMCON(bool value) {
		// Kept locally for isEMCON and forwarded to the modules.
		EMCON = value;
		modules.setEMCON (value);
	}

	public bool isDisplayingRadar() {
		return displayRadar;
	}

	public void setDisplayRadar(bool val) {
		displayRadar = val;
	}

	public void setAntimissileSalvo(Class antimissile, int num) {
		antimissileSalvo[antimissile] = num;
	}

	public int getAntimissileSalvo(Class antimissile) {
		// Units without a salvo set for that antimissile class get 1.
		if(antimissileSalvo.ContainsKey(antimissile)) {
			return antimissileSalvo[antimissile];
		}
		return 1;
	}

	public void showRange(float range) {
		// Any nonzero range turns the circle on at the next updateShowMissileRange.
		this.rangeShown = range;
	}

	public void unshowRange() {
		this.rangeShown = 0;
	}

	public void setGPSGuided() {
		isGPSGuided = true;
	}

	public void addBird(DeployedUnit bird) {
		birds.Add (bird);
	}

	public void removeBird(int birdID) {
		// Removes by ID, dropping every match.
		birds.RemoveAll (x => x.getID () == birdID);
	}

	public List<DeployedUnit> getBirds() {
		return birds;
	}

	public void setMotherShip(DeployedUnit newMotherShip) {
		motherShip = newMotherShip;
	}

	public DeployedUnit getMotherShip() {
		return motherShip;
	}
}
