/*
 * Runs the game scene. Start loads materials, countries, terrains, a square-tile map built from a
 * height-map image, module and class data files and unit sprites, then on the server creates three
 * preset ships. Update handles mouse and keyboard input each frame, moves and checks units with
 * delta time multiplied by gameSpeed, and recomputes visibility. It then merges units queued by
 * addDeployedUnit, removes units queued by destroyUnit, and rebuilds the distance grid. Shared
 * state is kept in static fields, which other code reaches through getters, ID and name lookups,
 * and queue methods. Orders, speed and pause changes are sent through Requests; gameSpeed and
 * pause themselves change only in setGameSpeed and setPause.
 */
using System;
using System.Xml;
using System.Linq;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    //temporary lists

	//old stuff
	private static List<MapPolygon> map = new List<MapPolygon>();
	/// <summary>
	/// Filled in a fixed order by createCountries, and Start picks the player's entry by index, so
	/// that order is part of the contract with Immortal.getCountry().
	/// </summary>
	private static List<Country> countries = new List<Country>();
    /// <summary>
    /// Index 0 is the fallback terrain used by getTerrainAt, parseMap and genMap2 for water. Index
    /// 2 is the terrain genMap2 gives to land squares, so the order set in initTerrains matters.
    /// </summary>
    private static List<DTerrain> terrains = new List<DTerrain>();
    //map terrains
    private static Set<TerrainVertex> terrainVertices = new Set<TerrainVertex>();
    /// <summary>
    /// Together with the vertex and triangle sets, filled by MapPolygon.triangulate as each map
    /// polygon is added, so all polygons share one terrain mesh.
    /// </summary>
    private static Set<TerrainSegment> terrainSegments = new Set<TerrainSegment>();
    private static Set<TerrainTriangle> terrainTriangles = new Set<TerrainTriangle>();
    
    //sprite selection rectangle first vertex
    private static Vector3 cornerSelection;
    /// <summary>
    /// Normalised corners of the drag rectangle in world space. Update recomputes them each frame
    /// while isSelecting is true, and endSelection reads them when the button is released.
    /// </summary>
    private static Vector3 minSelection;
    private static Vector3 maxSelection;
    /// <summary>
    /// Set by beginSelection and cleared by endSelection; while true, Update resizes the rectangle
    /// to follow the mouse.
    /// </summary>
    private static bool isSelecting = false;
    //map limits
    public static float minX = float.MaxValue, maxX = float.MinValue, minY = float.MaxValue, maxY = float.MinValue;

    //materials
    public static Material defaultMaterial;
    public static Material fadeMaterial;

    //useful objects
    public Camera camera;
    /// <summary>
    /// Each nonStatic field is assigned in the inspector and copied into the static field with the
    /// matching name during Start, so static methods can use the object.
    /// </summary>
    public GameObject nonStaticDefaultUnit;
    public static GameObject defaultUnit;
    public GameObject nonStaticGridObject;
    public static GameObject gridObject;
    public GameObject nonStaticGUI;
    public static GameObject GUI;
    public GameObject nonStaticSelectionRectangle;
    public static GameObject selectionRectangle;
	public GameObject nonStaticGameSpeedText;
	public static GameObject gameSpeedText;
    public GameObject nonStaticPauseText;
    public static GameObject pauseText;
    public GameObject nonStaticMenuPanel;
    public static GameObject menuPanel;
    public GameObject nonStaticPopUp;
    public static GameObject popUp;

    //loaded data
    private static List<Module> modules;
    /// <summary>
    /// Filled by loadClasses; classFromUniqueName and classFromID search it linearly and return the
    /// first match.
    /// </summary>
    private static List<Class> classes;
    /// <summary>
    /// Index 0 is the stacked set, which also has a Multiple entry; index 1 is ships and index 2 is
    /// planes. getSprite uses num directly as the index.
    /// </summary>
    private static List<Dictionary<Relation, Sprite>> sprites;
    /// <summary>
    /// Index 0 is navy and index 1 is planes. getSelection indexes with num - 1, so the same num
    /// selects matching entries in sprites and selections.
    /// </summary>
    private static List<Dictionary<Relation, Sprite>> selections;
    /// <summary>
    /// Has keys only for Player, Ennemy and Unknown; getRelationMaterial throws
    /// KeyNotFoundException for any other relation.
    /// </summary>
    private static Dictionary<Relation, Material> relationMaterials;

    //game objects
	private static List<DeployedUnit> units;
	/// <summary>
	/// Units queued by addDeployedUnit. They are merged into units near the end of Update so that
	/// units is never changed while a foreach over it runs.
	/// </summary>
	private static List<DeployedUnit> newUnits;
    /// <summary>
    /// Units queued by destroyUnit. They are processed and cleared in the same Update pass, after
    /// all per-unit logic for that frame.
    /// </summary>
    private static List<DeployedUnit> destroyedUnits;
    private static List<StoredUnit> storedUnits;
    private static List<ModuleData> moduleDatas;
    /// <summary>
    /// Bullets that Update checks for arrival each frame on the server; arrived ones are collected
    /// in destroyedBullets and removed after the loop.
    /// </summary>
    private static List<Bullets> bulletsList;
    private static List<Bullets> destroyedBullets;
    /// <summary>
    /// Units selected by click or drag; every entry also has setSelected(true).
    /// updateAfterSelectionChange keeps infoSelectedUnit as one of these or null.
    /// </summary>
    private static List<DeployedUnit> selectedUnits;
    //information window
    private static DeployedUnit infoSelectedUnit;
	/// <summary>
	/// Used as the viewpoint for relation, visibility and ownership checks throughout Update and
	/// the click handlers.
	/// </summary>
	private static Country playerCountry;
    //camera
    private Vector3 oldMousePosition;
    /// <summary>
    /// Product of all zoom factors applied so far, starting at 1. Grid spacing, grid point size and
    /// the drag-selection tolerance are multiplied by it. For example, two zoom steps of 0.9 give
    /// 0.81.
    /// </summary>
    private static float currentScale = 1;
    //game properties
    private static float gameSpeed = 1;
    /// <summary>
    /// Changed only by setPause. While true, unit movement, server checks, visibility passes and
    /// module timers stop, but per-unit display updates keep running.
    /// </summary>
    private static bool pause = false;
    private static bool menuShown = false;

    // Algorithm
    private void Start()
    {
        // Resources.Load returns null when no asset exists at the path, and the as cast then
        // leaves the field null.
        defaultMaterial = (Resources.Load("Materials/Default", typeof(Material)) as Material);
        fadeMaterial = (Resources.Load("Materials/Fade", typeof(Material)) as Material);

        //get useful objects (MonoBehaviour limitation)
        defaultUnit = nonStaticDefaultUnit;
        gridObject = nonStaticGridObject;
        GUI = nonStaticGUI;
        selectionRectangle = nonStaticSelectionRectangle;

        // The four panel managers are initialised once here. Later, updateAfterSelectionChange
        // calls their construct methods and Update calls their update methods.
        StatusManagement.init();
        GridManagement.init();
        FireManagement.init();
        LaunchManagement.init();


        //get useful objects (MonoBehaviour limitation)
		gameSpeedText = nonStaticGameSpeedText;
        pauseText = nonStaticPauseText;
        menuPanel = nonStaticMenuPanel;
        popUp = nonStaticPopUp;

        // The order is required: countries and terrains must exist before map generation reads
        // terrains[0] and terrains[2]; modules must load before classes; classes must be loaded
        // before updateClasses and classFromUniqueName run.
        createCountries();
		initTerrains();
        // genMap2 replaces the map bounds that isOutsideMap and addGridPoints rely on.
        genMap2();
        new VolumeTerrain();
        loadModules();
        loadClasses();
        loadSprites();
        // Runs only after both modules and classes are loaded, so each module can see every class.
        foreach (Module m in modules)
        {
            m.updateClasses();
        }
        // Immortal.getCountry() must return an index from 0 to 2 into the three countries created
        // above.
        playerCountry = countries[Immortal.getCountry()];
		// These lists are created here rather than at declaration, so the static accessors return
		// null until Start has run.
		units = new List<DeployedUnit>();
		newUnits = new List<DeployedUnit>();
        destroyedUnits = new List<DeployedUnit>();
        storedUnits = new List<StoredUnit>();
        moduleDatas = new List<ModuleData>();
        bulletsList = new List<Bullets>();
        destroyedBullets = new List<Bullets>();

        // Only the server creates the starting units; clients do not run this block.
        if (NetworkManager.isServer())
        {
            // Positions are in meters, the space that endSelection converts with metersToGameCoo.
            // Each unit name must match a loaded class's unique name, or classFromUniqueName
            // returns null. This ship gets 14 "Harpoon" and 6 "USAntiMissile" ready to launch,
            // plus 2 "USChopper" and 8 "Harpoon" in storage.
            units.Add(new DeployedUnit(classFromUniqueName("Arleigh Burke"), new Vertex(5e5, -2e5, 0)));
            units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("Harpoon")));
            units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("Harpoon")));
            units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("Harpoon")));
            units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("Harpoon")));
            units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("Harpoon")));
            units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("Harpoon")));
            units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("Harpoon")));
            units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("Harpoon")));
            units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("Harpoon")));
            units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("Harpoon")));
            units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("Harpoon")));
            units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("Harpoon")));
            units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("Harpoon")));
            units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("Harpoon")));
            units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("USAntiMissile")));
            units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("USAntiMissile")));
            units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("USAntiMissile")));
            units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("USAntiMissile")));
            units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("USAntiMissile")));
            units[0].addReadyToLaunch(new StoredUnit(classFromUniqueName("USAntiMissile")));
            units[0].addToStorage(new StoredUnit(classFromUniqueName("USChopper")));
            units[0].addToStorage(new StoredUnit(classFromUniqueName("USChopper")));
            units[0].addToStorage(new StoredUnit(classFromUniqueName("Harpoon")));
            units[0].addToStorage(new StoredUnit(classFromUniqueName("Harpoon")));
            units[0].addToStorage(new StoredUnit(classFromUniqueName("Harpoon")));
            units[0].addToStorage(new StoredUnit(classFromUniqueName("Harpoon")));
            units[0].addToStorage(new StoredUnit(classFromUniqueName("Harpoon")));
            units[0].addToStorage(new StoredUnit(classFromUniqueName("Harpoon")));
            units[0].addToStorage(new StoredUnit(classFromUniqueName("Harpoon")));
            units[0].addToStorage(new StoredUnit(classFromUniqueName("Harpoon")));

            // Index 1 gets 14 "CNHarpoon" and 6 "AntiMissile" ready, plus 2 "Chopper", 2
            // "AntiMissile" and 8 "CNHarpoon" stored.
            units.Add(new DeployedUnit(classFromUniqueName("Luyang"), new Vertex(5e5, -8e5, 0)));
            units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("CNHarpoon")));
            units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("CNHarpoon")));
            units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("CNHarpoon")));
            units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("CNHarpoon")));
            units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("CNHarpoon")));
            units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("CNHarpoon")));
            units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("CNHarpoon")));
            units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("CNHarpoon")));
            units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("CNHarpoon")));
            units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("CNHarpoon")));
            units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("CNHarpoon")));
            units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("CNHarpoon")));
            units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("CNHarpoon")));
            units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("CNHarpoon")));
            units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("AntiMissile")));
            units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("AntiMissile")));
            units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("AntiMissile")));
            units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("AntiMissile")));
            units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("AntiMissile")));
            units[1].addReadyToLaunch(new StoredUnit(classFromUniqueName("AntiMissile")));
            units[1].addToStorage(new StoredUnit(classFromUniqueName("Chopper")));
            units[1].addToStorage(new StoredUnit(classFromUniqueName("Chopper")));
            units[1].addToStorage(new StoredUnit(classFromUniqueName("AntiMissile")));
            units[1].addToStorage(new StoredUnit(classFromUniqueName("AntiMissile")));
            units[1].addToStorage(new StoredUnit(classFromUniqueName("CNHarpoon")));
            units[1].addToStorage(new StoredUnit(classFromUniqueName("CNHarpoon")));
            units[1].addToStorage(new StoredUnit(classFromUniqueName("CNHarpoon")));
            units[1].addToStorage(new StoredUnit(classFromUniqueName("CNHarpoon")));
            units[1].addToStorage(new StoredUnit(classFromUniqueName("CNHarpoon")));
            units[1].addToStorage(new StoredUnit(classFromUniqueName("CNHarpoon")));
            units[1].addToStorage(new StoredUnit(classFromUniqueName("CNHarpoon")));
            units[1].addToStorage(new StoredUnit(classFromUniqueName("CNHarpoon")));

            // Index 2 gets 14 "JHarpoon" and 6 "JAntiMissile" ready, plus 2 "JChopper" and 8
            // "JHarpoon" stored.
            units.Add(new DeployedUnit(classFromUniqueName("JapanBoat"), new Vertex(12e5, -5e5, 0)));
            units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JHarpoon")));
            units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JHarpoon")));
            units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JHarpoon")));
            units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JHarpoon")));
            units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JHarpoon")));
            units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JHarpoon")));
            units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JHarpoon")));
            units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JHarpoon")));
            units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JHarpoon")));
            units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JHarpoon")));
            units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JHarpoon")));
            units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JHarpoon")));
            units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JHarpoon")));
            units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JHarpoon")));
            units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JAntiMissile")));
            units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JAntiMissile")));
            units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JAntiMissile")));
            units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JAntiMissile")));
            units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JAntiMissile")));
            units[2].addReadyToLaunch(new StoredUnit(classFromUniqueName("JAntiMissile")));
            units[2].addToStorage(new StoredUnit(classFromUniqueName("JChopper")));
            units[2].addToStorage(new StoredUnit(classFromUniqueName("JChopper")));
            units[2].addToStorage(new StoredUnit(classFromUniqueName("JHarpoon")));
            units[2].addToStorage(new StoredUnit(classFromUniqueName("JHarpoon")));
            units[2].addToStorage(new StoredUnit(classFromUniqueName("JHarpoon")));
            units[2].addToStorage(new StoredUnit(classFromUniqueName("JHarpoon")));
            units[2].addToStorage(new StoredUnit(classFromUniqueName("JHarpoon")));
            units[2].addToStorage(new StoredUnit(classFromUniqueName("JHarpoon")));
            units[2].addToStorage(new StoredUnit(classFromUniqueName("JHarpoon")));
            units[2].addToStorage(new StoredUnit(classFromUniqueName("JHarpoon")));
        }

        // Created last, so leftClick, endSelection and Update depend on Start having completed.
        selectedUnits = new List<DeployedUnit>();
    }

    private void Update()
    {
        //update sprite selection rectangle
        if (isSelecting)
        {
            // Min and max are taken per axis, so dragging in any direction gives a positive width
            // and height. For example, a drag from (5,2) to (1,4) gives min (1,2), max (5,4) and
            // size (4,2).
            minSelection = new Vector3();
            maxSelection = new Vector3();
            Vector3 currentCorner = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            minSelection.x = Mathf.Min(cornerSelection.x, currentCorner.x);
            minSelection.y = Mathf.Min(cornerSelection.y, currentCorner.y);
            maxSelection.x = Mathf.Max(cornerSelection.x, currentCorner.x);
            maxSelection.y = Mathf.Max(cornerSelection.y, currentCorner.y);

            selectionRectangle.GetComponent<RectTransform>().position = minSelection;
            selectionRectangle.GetComponent<RectTransform>().sizeDelta = new Vector2(maxSelection.x - minSelection.x, maxSelection.y - minSelection.y);
        }

        //update order
        if (Input.GetMouseButtonDown(1))
        {
            // With LeftControl held, a right click sets a position target for every selected unit
            // that can be commanded, instead of moving them.
            if (Input.GetKey(KeyCode.LeftControl))
            {
                Vector2 v = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                GameVertex clickedPoint = new GameVertex(v);
                foreach (DeployedUnit d in selectedUnits)
                {
                    if (d.canBeCommanded())
                    {
                        // The clicked point is converted from game coordinates to meters with a
                        // height of 0 before it is sent.
                        Requests.setPositionTarget(d, Converter.gameCooToMeters(clickedPoint, 0));
                    }
                }
            }
            else
            {
                RaycastHit hit;
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                // The mask 2^10 = 1024 limits the ray to layer 10. Units on that layer handle
                // their own right click through rightClick, so a move order is issued only when
                // the ray misses.
                if (!(Physics.Raycast(ray, out hit, float.MaxValue, (int)Mathf.Pow(2, 10)))) //if we didnt click on an unit
                {
                    Vector2 v = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    GameVertex clickedPoint = new GameVertex(v);
                    foreach (DeployedUnit d in selectedUnits)
                    {
                        if (d.canBeCommanded())
                        {
                            // The third argument passes whether LeftShift is held when the order
                            // is issued.
                            Requests.moveUnit(d, Converter.gameCooToMeters(clickedPoint, 0), Input.GetKey(KeyCode.LeftShift));
                        }
                    }
                }
            }
        }

        //move camera
        if (Input.GetMouseButton(2))
        {
            // oldMousePosition is last frame's world point under the cursor. Moving the camera by
            // the difference keeps the grabbed world point under the cursor while the middle
            // button is held.
            camera.transform.position -= Camera.main.ScreenToWorldPoint(Input.mousePosition) - oldMousePosition;
        }

        //zoom
        if (Input.GetAxis("Zoom") != 0)
        {
            // An axis value multiplied by ZOOM_SPEED gives the factor. For example, if the product
            // is 0.1, the factor is 0.9 and the orthographic size shrinks by 10%, which zooms in.
            float zoomFactor = 1 - Input.GetAxis("Zoom") * Constants.ZOOM_SPEED;
            camera.orthographicSize *= zoomFactor;
            // After resizing, the world point under the cursor has moved; shifting the camera by
            // that change keeps the point that was under the cursor fixed on screen.
            camera.transform.position -= Camera.main.ScreenToWorldPoint(Input.mousePosition) - oldMousePosition;
            // Unit sprites are scaled by the same factor as the orthographic size, so their size
            // on screen stays the same across zoom levels.
            DeployedUnit.staticScale(zoomFactor);
            //scale every object by this amount
            foreach (DeployedUnit d in units)
            {
                d.scaleSprite(zoomFactor);
            }
            //scale next grid units
            currentScale *= zoomFactor;
        }
        camera.transform.position += new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")) * Constants.CAMERA_SPEED;
        // Stored after every camera change this frame, so the next frame's pan and zoom offsets
        // are measured from the final camera position.
        oldMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        //update parameters
        if (Input.GetButtonDown("SpeedUp"))
        {
            // gameSpeed moves in whole steps from 1 to 20. Only a request is sent here; the value
            // changes when setGameSpeed is called.
            if (gameSpeed < 20) //20 max game speed
			{
			    Requests.changeGameSpeed(gameSpeed + 1);
			}
        }
        if (Input.GetButtonDown("SpeedDown"))
        {
            if (gameSpeed > 1) //can't be negative (-1 like time is possible though)
			{
                Requests.changeGameSpeed(gameSpeed - 1);
            }
        }
        if (Input.GetButtonDown("Pause"))
        {
            Requests.changePause(!pause);
        }

        //pause if someone joins
        if (NetworkManager.getPlayerJoining() > 0 && !pause)
        {
            Requests.changePause(true);
        }
        
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            //show menu
            menuShown = !menuShown;
            // The flag toggles and the panel follows it, so pressing Escape again hides the menu.
            menuPanel.SetActive(menuShown);
        }
		
		//update units
		if (!pause)
		{
			foreach (DeployedUnit d in units)
			{
				// Every timed step uses Time.deltaTime multiplied by gameSpeed. At speed 3 and
				// 0.02 s per frame, units advance 0.06 s of game time.
				d.move(Time.deltaTime * gameSpeed);
                // Movement runs on every peer, but missile firing, transfers, path checks,
                // landing, auto-defence and hull checks run only on the server.
                if (NetworkManager.isServer())
                {
                    d.updateFireMissiles();
                    d.updateTransferts();
                    d.checkPathOutdated();
                    d.checkMissile(Time.deltaTime * gameSpeed);
                    d.checkLanding(Time.deltaTime * gameSpeed);
                    d.checkAutoDef(Time.deltaTime * gameSpeed);
                    d.checkHull();
                }
			}
            if (NetworkManager.isServer())
            {
                foreach (Bullets b in bulletsList)
                {
                    //see for any CIWS
                    if (b.hasArrived(Time.deltaTime * gameSpeed))
                    {
                        b.dealDamage();
                        destroyedBullets.Add(b);
                    }
                }
            }

		    // Visibility runs in three separate passes: every unit is reset before any detection,
		    // and switching happens only after all detections. This way, no unit's result depends
		    // on its position in the list.
		    foreach (DeployedUnit d in units)
		    {
		        d.resetVisibility();
		    }
		    foreach (DeployedUnit d in units)
		    {
		        // A client runs detection only for units of its own side, while the server runs it
		        // for all units.
		        if (NetworkManager.isServer() || d.getClass().getCountry().getRelation(playerCountry) == Relation.Player)
		        {
		            d.detectUnits();
		        }
		    }
		    foreach (DeployedUnit d in units)
		    {
		        d.switchVisibility();
		    }
		}
	    // These display updates run even while paused, so lines, sprites and map information stay
	    // current as the camera moves.
	    foreach (DeployedUnit d in units)
	    {
	        d.updateVisibility();
            d.updatePathLine();
			d.updateDirectionLine();
			d.updateTargetLine();
			d.updateSprite();
            d.updateMapInfos();
            d.updateRadarDisplay();
            d.updateShowMissileRange();
        }

        //update navy window
        if (infoSelectedUnit != null)
        {
            StatusManagement.updateStatus(infoSelectedUnit);
            GridManagement.updateModules(infoSelectedUnit);
            FireManagement.updateFire(infoSelectedUnit);
            LaunchManagement.updateLaunchAndCommand(infoSelectedUnit);
        }

        if (NetworkManager.isServer())
        {
            foreach (ModuleData m in moduleDatas)
            {
                // Module timers advance only when not paused, but updateState still runs every
                // frame on the server.
                if (!pause)
                {
                    m.updateTime(Time.deltaTime * gameSpeed);
                }
                m.updateState();
            }
        }
        //do stuff with units in queue
        units.AddRange(newUnits);
        newUnits.Clear();
        if (NetworkManager.isServer())
        {
            // This pass runs only when something is being destroyed. It clears invalid paths on
            // surviving units, lets every module drop detections of destroyed units, and removes a
            // destroyed unit from its mother ship.
            if (destroyedUnits.Count > 0)
            {
                foreach (DeployedUnit u in units)
                {
                    if (!destroyedUnits.Contains(u) && u.getPath() != null && !u.getPath().isValid())
                    {
                        Requests.removePath(u);
                    }

                    //check if a module of this unit does not detect stuff and send a request to remove detection
                    foreach (Tuple<Module, ModuleData> t in u.getModules())
                    {
                        t._2.checkDestroyedUnits(destroyedUnits);
                    }

                    if (destroyedUnits.Contains(u))
                    {
                        if (u.getMotherShip() != null)
                        {
                            Requests.removeBird(u.getMotherShip(), u);
                        }
                    }
                }
            }
        }
        foreach (DeployedUnit u in destroyedUnits)
        {
            // Each destroyed unit is removed from units, its module data is removed from
            // moduleDatas, and any selection or info-panel reference to it is cleared, so no later
            // code in this frame reaches it.
            units.Remove(u);
            u.destroy();
            foreach (Tuple<Module, ModuleData> t in u.getModules())
            {
                removeModuleData(t._2);
            }
            //if it's a selected unit or an object in the info window, remove it
            if (selectedUnits.Contains(u))
            {
                selectedUnits.Remove(u);
                updateAfterSelectionChange();
            }
            if (infoSelectedUnit == u)
            {
                infoSelectedUnit = null;
            }
        }
        destroyedUnits.Clear();
        // Removed here, after the bullet loop has finished, for the same reason units are removed
        // outside their foreach.
        foreach (Bullets b in destroyedBullets)
        {
            bulletsList.Remove(b);
        }
        destroyedBullets.Clear();

        foreach (DeployedUnit u in units)
        {
            // Units that became invisible to the player are deselected and cleared from the info
            // panel, so orders cannot be given through units the player no longer sees.
            if (u.getVisibility(playerCountry) == Visibility.Invisible)
            {
                if (selectedUnits.Contains(u))
                {
                    selectedUnits.Remove(u);
                    u.setSelected(false);
                    updateAfterSelectionChange();
                }
                if (infoSelectedUnit == u)
                {
                    infoSelectedUnit = null;
                }
            }
        }
        //update targets
        if (NetworkManager.isServer())
        {
            foreach (DeployedUnit u in units)
            {
                // A target is cleared on the server if it is no longer in units or is invisible to
                // the country of the unit that holds it.
                if (u.getTarget() != null)
                if (!units.Contains(u.getTarget()) || u.getTarget().getVisibility(u.getClass().getCountry()) == Visibility.Invisible)
                {
                    Requests.setNullTarget(u);
                }
            }
        }

        //update grid
        updateGrid();
    }

    /// <summary>
    /// Rebuilds the grid every frame. The Destroy calls in deleteAllChildren take effect at the end
    /// of the frame, so the old points are gone by the time the new ones are drawn.
    /// </summary>
    private void updateGrid()
    {
        deleteAllChildren(transform);
        // Spacing is the power of ten at or below 5e6 * currentScale. At currentScale 1,
        // log10(5e6) ≈ 6.699, so the spacing is 1e6 and the fade is 0.699. The second layer uses
        // spacing 1e5 with alpha 0.301, and the two alphas shift smoothly as the zoom changes.
        float firstSize = (int)Mathf.Pow(10, (int)Mathf.Log10(5e6f * currentScale));
        float alphaOfMoreAccentedLines = Mathf.Log10(5e6f * currentScale) - (int)Mathf.Log10(5e6f * currentScale);
        addGridPoints(firstSize, alphaOfMoreAccentedLines);
        // The finer layer is drawn only when its spacing would be at least 1.
        if (firstSize >= 10)
        {
            addGridPoints(firstSize / 10, 1 - alphaOfMoreAccentedLines);
        }
    }

    private void addGridPoints(float size, float alpha)
    {
        // The visible width and height are measured in meters from the screen corners, so grid
        // points are placed at round meter values and then converted back to game coordinates.
        float screenWidth = Converter.gameCooToMeters((Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, 0)) - Camera.main.ScreenToWorldPoint(new Vector2(0, 0))).x);
        float screenHeight = Converter.gameCooToMeters((Camera.main.ScreenToWorldPoint(new Vector2(0, Screen.height)) - Camera.main.ScreenToWorldPoint(new Vector2(0, 0))).y);
        float bottomLeftX = Converter.gameCooToMeters(Camera.main.ScreenToWorldPoint(new Vector2(0, 0)).x);
        float bottomLeftY = Converter.gameCooToMeters(Camera.main.ScreenToWorldPoint(new Vector2(0, 0)).y);
        
        // Caps how many points and columns one call can create. At extreme zoom the loops stop
        // after about 10000 steps instead of instantiating a huge grid.
        int maxTries = 10000; //for security purposes (avoid freezes or giant grids)
        int currentTries = 0;
        // The start is snapped to a multiple of size by an int cast. For example, bottomLeftX
        // 3.4e5 with size 1e5 starts at 3e5. The cast rounds toward zero, so -2.5e5 starts at
        // -2e5.
        for (float x = ((int)(bottomLeftX / size)) * size; x < bottomLeftX + screenWidth; x += size)
        {
            if (currentTries > maxTries)
            {
                break;
            }
            for (float y = ((int)(bottomLeftY / size)) * size; y < bottomLeftY + screenHeight; y += size)
            {
                if (currentTries > maxTries)
                {
                    break;
                }
                
                GameVertex gameVertex = Converter.metersToGameCoo(new Vertex(x, y));
                // Points outside the map bounds are skipped without counting toward maxTries.
                if (isOutsideMap(gameVertex))
                {
                    continue;
                }
                
                GameObject point = Instantiate(gridObject, transform);
                point.transform.position = gameVertex.getVector();
                // Scaling by currentScale keeps every point the same size on screen, just as zoom
                // does for unit sprites.
                point.transform.localScale *= currentScale;
                // Only the alpha differs between the coarse and fine layers, which makes one layer
                // fade in as the other fades out.
                point.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, alpha);
                currentTries++;
            }
            currentTries++;
            if (currentTries > maxTries)
            {
                break;
            }
        }
    }

    private void initTerrains()
    {
        // Altitudes run from -100 to 200. The color strings are matched exactly against SVG fill
        // values in parseMap.
        terrains.Add(new DTerrain(-100, "#3b498b", Resources.Load("Materials/Terrains/Water", typeof(Material)) as Material));
        terrains.Add(new DTerrain(0, "#b7b42d", Resources.Load("Materials/Terrains/Water", typeof(Material)) as Material));
        terrains.Add(new DTerrain(100, "#2db78b", Resources.Load("Materials/Terrains/Grass", typeof(Material)) as Material));
        terrains.Add(new DTerrain(200, "#35a481", Resources.Load("Materials/Terrains/Mountains", typeof(Material)) as Material));
    }

    private void createCountries()
    {
        // The list index is the country number that Immortal.getCountry() returns.
        countries.Add(new Country("USA"));
        countries.Add(new Country("China"));
        countries.Add(new Country("Japan"));
    }

    /// <summary>
    /// Reads one SVG file and turns each child of the first g element into a MapPolygon. Its
    /// vertices come from the path's d attribute and its terrain from the style's fill color. It
    /// also widens the static map bounds to cover every vertex.
    /// </summary>
    public List<MapPolygon> parseMap()
    {
        List<MapPolygon> mapPolygons = new List<MapPolygon>();

        char[] cutSpace = { ' ' };
        char[] cutComa = { ',' };
        char[] cutColon = { ';' };
        
        XmlDocument XMLDoc = new XmlDocument();
        XMLDoc.Load("Assets/Resources/Maps/map2.svg");
        
        XmlNode root = XMLDoc.GetElementsByTagName("svg")[0];
        XmlNode group = root["g"];
        for (int c = 0; c < group.ChildNodes.Count; c++)
        {
            // The d attribute is split on spaces only, so coordinate pairs must be written as
            // "x,y" tokens, and the "L" command needs its x and y as separate tokens.
            string d = (group.ChildNodes[c].Attributes["d"]).InnerText;
            ContourBuilder builder = new ContourBuilder();
            string[] cutted = d.Split(cutSpace);
            float currentX = 0;
            float currentY = 0;
            bool isCurved = false;
            int removed = 0;
            for (int w = 0; w < cutted.Length; w++)
            {
                // Pairs are relative offsets added to the current point, with y negated to flip
                // the SVG's downward axis. For example, "10,20" from the origin gives (10,-20),
                // which is scaled by 1000 to (10000,-20000) meters before conversion.
                if (cutted[w].Contains(","))
                {
                    // After a "c" command, only every third pair is kept; the other two are
                    // skipped without moving the current point. For example, with three pairs
                    // after "c", the first two are skipped and the third moves the current point.
                    // isCurved stays set for the rest of the path, and each later "c" restarts the
                    // count.
                    if (isCurved)
                    {
                        removed++;
                        if (removed % 3 != 0)
                        {
                            continue;
                        }
                    }
                    string[] coordinates = cutted[w].Split(cutComa);
                    currentX += float.Parse(coordinates[0]);
                    currentY += -float.Parse(coordinates[1]);

                    builder.addVertex(Converter.metersToGameCoo(new Vertex(currentX * 1000, currentY * 1000)));
                }
                else if (cutted[w] == "L")
                {
                    // "L" takes absolute coordinates from the next two tokens and replaces the
                    // current point instead of adding to it.
                    currentX = float.Parse(cutted[++w]);
                    currentY = -float.Parse(cutted[++w]);
                    builder.addVertex(Converter.metersToGameCoo(new Vertex(currentX * 1000, currentY * 1000)));
                }
                else if (cutted[w] == "c")
                {
                    isCurved = true;
                    removed = 0;
                }
            }

            // minX, maxX, minY and maxY start at extreme values and only widen here, so each
            // parsed polygon can only enlarge the bounds.
            for (int w = 0; w < builder.count(); w++)
            {
                currentX = builder.pointAt(w).x();
                currentY = builder.pointAt(w).y();
                if (currentX < minX)
                {
                    minX = currentX;
                }
                if (currentX > maxX)
                {
                    maxX = currentX;
                }
                if (currentY < minY)
                {
                    minY = currentY;
                }
                if (currentY > maxY)
                {
                    maxY = currentY;
                }
            }
            string style = (group.ChildNodes[c].Attributes["style"]).InnerText;
            string[] styleEntries = style.Split(cutColon);
            MapPolygon polygon = null;
            for (int w = 0; w < styleEntries.Length; w++)
            {
                // The text after "fill:" is compared with each terrain color, and the last terrain
                // with a matching color is used. If no terrain matches, terrains[0] is used.
                if (styleEntries[w].StartsWith("fill:"))
                {
                    string s = styleEntries[w].Remove(0, "fill:".Length);
                    for (int z = 0; z < terrains.Count; z++)
                    {
                        if (terrains[z].getColor() == s)
                        {
                            polygon = new MapPolygon(builder.build(), terrains[z]);
                        }
                    }
                }
            }
            if (polygon == null)
            {
                polygon = new MapPolygon(builder.build(), terrains[0]);
            }
            mapPolygons.Add(polygon);
        }

        return mapPolygons;
    }

    /// <summary>
    /// Each module type reads every .damodule file in its own folder. The list order follows these
    /// calls, and moduleFromUniqueName and moduleFromID return the first match in that order.
    /// </summary>
    private void loadModules()
    {
        modules = new List<Module>();
        modules.AddRange(HullModule.loadModules(Directory.GetFiles("Assets/Resources/Data/Modules/Hulls", "*.damodule")));
        modules.AddRange(EngineModule.loadModules(Directory.GetFiles("Assets/Resources/Data/Modules/Engines", "*.damodule")));
        modules.AddRange(LauncherModule.loadModules(Directory.GetFiles("Assets/Resources/Data/Modules/Launchers", "*.damodule")));
        modules.AddRange(GuidanceModule.loadModules(Directory.GetFiles("Assets/Resources/Data/Modules/Guidance", "*.damodule")));
        modules.AddRange(WarheadModule.loadModules(Directory.GetFiles("Assets/Resources/Data/Modules/Warheads", "*.damodule")));
        modules.AddRange(CIWSModule.loadModules(Directory.GetFiles("Assets/Resources/Data/Modules/CIWS", "*.damodule")));
        modules.AddRange(FuelTankModule.loadModules(Directory.GetFiles("Assets/Resources/Data/Modules/FuelTanks", "*.damodule")));
        modules.AddRange(CommandModule.loadModules(Directory.GetFiles("Assets/Resources/Data/Modules/Commands", "*.damodule")));
        modules.AddRange(StorageModule.loadModules(Directory.GetFiles("Assets/Resources/Data/Modules/Storage", "*.damodule")));
        modules.AddRange(ActiveModule.loadModules(Directory.GetFiles("Assets/Resources/Data/Modules/Active", "*.damodule")));
        modules.AddRange(PasssiveModule.loadModules(Directory.GetFiles("Assets/Resources/Data/Modules/Passive", "*.damodule")));
        modules.AddRange(MissileControlModule.loadModules(Directory.GetFiles("Assets/Resources/Data/Modules/MissileControl", "*.damodule")));
        modules.AddRange(IlluminatorModule.loadModules(Directory.GetFiles("Assets/Resources/Data/Modules/Illuminators", "*.damodule")));
        modules.AddRange(PropellerModule.loadModules(Directory.GetFiles("Assets/Resources/Data/Modules/Propellers", "*.damodule")));
        modules.AddRange(RudderModule.loadModules(Directory.GetFiles("Assets/Resources/Data/Modules/Rudders", "*.damodule")));
    }

    /// <summary>
    /// The ClassType passed in comes from the folder, not from the file contents.
    /// </summary>
    private void loadClasses()
    {
        classes = new List<Class>();
        classes.AddRange(Class.loadClasses(Directory.GetFiles("Assets/Resources/Data/Classes/Missiles", "*.daclass"), ClassType.Missile));
        classes.AddRange(Class.loadClasses(Directory.GetFiles("Assets/Resources/Data/Classes/Helicopters", "*.daclass"), ClassType.Helicopter));
        classes.AddRange(Class.loadClasses(Directory.GetFiles("Assets/Resources/Data/Classes/Land", "*.daclass"), ClassType.Land));
        classes.AddRange(Class.loadClasses(Directory.GetFiles("Assets/Resources/Data/Classes/Ships", "*.daclass"), ClassType.Ship));
    }

    private void loadSprites()
    {
        // The order of Add calls fixes each set's index: 0 stacked, 1 ships, 2 planes. getSprite
        // relies on these indexes.
        sprites = new List<Dictionary<Relation, Sprite>>();
        
        //Stacked
        sprites.Add(new Dictionary<Relation, Sprite>());
        sprites[0].Add(Relation.Player, Resources.Load("Sprites/Units/Stack/player", typeof(Sprite)) as Sprite);
        sprites[0].Add(Relation.Ennemy, Resources.Load("Sprites/Units/Stack/ennemy", typeof(Sprite)) as Sprite);
        sprites[0].Add(Relation.Unknown, Resources.Load("Sprites/Units/Stack/unknown", typeof(Sprite)) as Sprite);
        sprites[0].Add(Relation.Multiple, Resources.Load("Sprites/Units/Stack/multiple", typeof(Sprite)) as Sprite);
        //Ships
        sprites.Add(new Dictionary<Relation, Sprite>());
        sprites[1].Add(Relation.Player, Resources.Load("Sprites/Units/Navy/player", typeof(Sprite)) as Sprite);
        sprites[1].Add(Relation.Ennemy, Resources.Load("Sprites/Units/Navy/ennemy", typeof(Sprite)) as Sprite);
        sprites[1].Add(Relation.Unknown, Resources.Load("Sprites/Units/Navy/unknown", typeof(Sprite)) as Sprite);
        //Planes
        sprites.Add(new Dictionary<Relation, Sprite>());
        sprites[2].Add(Relation.Player, Resources.Load("Sprites/Units/Planes/player", typeof(Sprite)) as Sprite);
        sprites[2].Add(Relation.Ennemy, Resources.Load("Sprites/Units/Planes/ennemy", typeof(Sprite)) as Sprite);
        sprites[2].Add(Relation.Unknown, Resources.Load("Sprites/Units/Planes/unknown", typeof(Sprite)) as Sprite);

        // Navy is index 0 and planes index 1, reached through num - 1 in getSelection.
        selections = new List<Dictionary<Relation, Sprite>>();
        //Navy
        selections.Add(new Dictionary<Relation, Sprite>());
        selections[0].Add(Relation.Player, Resources.Load("Sprites/Selections/Navy/player", typeof(Sprite)) as Sprite);
        selections[0].Add(Relation.Ennemy, Resources.Load("Sprites/Selections/Navy/ennemy", typeof(Sprite)) as Sprite);
        selections[0].Add(Relation.Unknown, Resources.Load("Sprites/Selections/Navy/unknown", typeof(Sprite)) as Sprite);
        //Planes
        selections.Add(new Dictionary<Relation, Sprite>());
        selections[1].Add(Relation.Player, Resources.Load("Sprites/Selections/Planes/player", typeof(Sprite)) as Sprite);
        selections[1].Add(Relation.Ennemy, Resources.Load("Sprites/Selections/Planes/ennemy", typeof(Sprite)) as Sprite);
        selections[1].Add(Relation.Unknown, Resources.Load("Sprites/Selections/Planes/unknown", typeof(Sprite)) as Sprite);
        
        //Relations Sprites
        relationMaterials = new Dictionary<Relation, Material>();
        relationMaterials.Add(Relation.Player, Resources.Load("Materials/RelationsMaterials/Player", typeof(Material)) as Material);
        relationMaterials.Add(Relation.Ennemy, Resources.Load("Materials/RelationsMaterials/Ennemy", typeof(Material)) as Material);
        relationMaterials.Add(Relation.Unknown, Resources.Load("Materials/RelationsMaterials/Unknown", typeof(Material)) as Material);
    }

    /// <summary>
    /// Builds the map from parsed polygons. Each polygon is sliced, entry i is replaced by its
    /// difference computed from index i + 1 with the list, long edges are cut, and the result is
    /// added to the game and triangulated into the shared terrain sets.
    /// </summary>
    public void genMap(List<MapPolygon> mapPolygons)
    {
        List<SlicedPolygon> slicedPolygons = new List<SlicedPolygon>(mapPolygons.Count);
        foreach (MapPolygon m in mapPolygons)
        {
            slicedPolygons.Add(m.getSlicedPolygon());
        }
        for (int i = 0; i < mapPolygons.Count; i++)
        {
            // Each result replaces entry i in place, so later iterations receive the list with the
            // earlier entries already replaced.
            slicedPolygons[i] = slicedPolygons[i].difference(i + 1, slicedPolygons);
        }
        for (int i = 0; i < mapPolygons.Count; i++)
        {
            MapPolygon m = new MapPolygon(slicedPolygons[i].cutLongEdges(), mapPolygons[i].getTerrain());
            m.addToGame();
            map.Add(m);
            m.triangulate(terrainVertices, terrainSegments, terrainTriangles);
        }
    }

    /// <summary>
    /// Builds a 300 by 300 grid of square polygons over x from 0 to 1000 and y from -1000 to 0.
    /// Each square's terrain is water or land, chosen from the height-map image.
    /// </summary>
    private void genMap2()
    {
        //initialize so that common constraints are valid
        minX = 0f;
        minY = -1000f;
        maxX = 1000f;
        maxY = 0f;
        int n = 300; //number of squares per line
        int m = 300; //n = Width (in px) / squareSize (in px)
        // 1000 / 300 gives squares about 3.333 game units wide. m is used for the j count, but the
        // same squareSize applies on both axes.
        float squareSize = (maxX - minX) / n;
        Texture2D heightMap = null;
        string pathImage = "Assets/Resources/Maps/heightmap2.png";
        byte[] fileData;
        if (File.Exists(pathImage))
        {
            fileData = File.ReadAllBytes(pathImage);
            // LoadImage replaces the texture's size with the image's size. Sampling uses
            // normalised coordinates, so any image resolution maps onto the 300 by 300 grid.
            heightMap = new Texture2D(n,m);
            heightMap.LoadImage(fileData);
        }
        else
        {
            // If the image is missing, heightMap stays null and every square falls back to
            // terrains[0].
            Debug.LogError("Height map does not exist");
        }
        for (float i = 0; i < n; i++)
        {
            for (float j = 0; j < m; j++)
            {
                DTerrain terrain = terrains[0];//blue
                // A grayscale value of 0.05 or more marks land. Square (i, j) samples at (i/300,
                // j/300), so i = 150 samples the image's horizontal midpoint.
                if (heightMap != null && heightMap.GetPixelBilinear(i / n, j / m).grayscale >= 0.05f)
                {
                    terrain = terrains[2];//green
                }
                // The square's corner is at (minX + i * squareSize, minY + j * squareSize); i = j
                // = 0 gives (0,-1000).
                MapPolygon polygon = new MapPolygon(new GameVertex(minX + i * squareSize, minY + j * squareSize), squareSize, terrain);
                map.Add(polygon);
                polygon.triangulate(terrainVertices, terrainSegments, terrainTriangles);
            }
        }
    }

    // Static methods
    public static List<DTerrain> getTerrains()
    {
        return terrains;
    }
    public static Set<TerrainTriangle> getTerrainTriangles()
    {
        return terrainTriangles;
    }
    
    public static List<MapPolygon> getMap()
    {
        return map;
    }
    /// <summary>
    /// Uses the bounds set by genMap2 or widened by parseMap; points on the boundary count as
    /// inside.
    /// </summary>
    public static bool isOutsideMap(GameVertex vertex)
    {
        return vertex.x() < minX || vertex.x() > maxX || vertex.y() < minY || vertex.y() > maxY;
    }
    /// <summary>
    /// Returns the terrain of the first polygon that contains p, or terrains[0] if none does.
    /// </summary>
    public static DTerrain getTerrainAt(GameVertex p)
    {
        foreach (MapPolygon m in map)
        {
            if (m.isPointInside(p))
            {
                return m.getTerrain();
            }
        }
        return terrains[0];
    }
    /// <summary>
    /// Unlike getTerrainAt, this keeps the last containing polygon in map order. It returns -100
    /// when no polygon contains p.
    /// </summary>
    public static float altitudeAt(GameVertex p)
    {
        MapPolygon good = null;
        foreach (MapPolygon m in map)
        {
            if (m.isPointInside(p))
            {
                good = m;
            }
        }
        if (good == null)
        {
            return -100;
        }
        else
        {
            return good.getTerrain().getAltitude();
        }
    }
    public static float altitudeAt(GameVertex p, PathConstraints constraints)
    {
        float alt = GameController.altitudeAt(p);
        // For example, a surface unit over water at -100 gets altitude 0. Units without the
        // surface constraint keep the negative value.
        if (alt < 0 && constraints.isSurface()) //if it's supposed to be on the surface but went too low, raise the unit
        {
            return 0;
        }
        else
        {
            return alt;
        }
    }
    public static Set<TerrainVertex> getTerrainVertices()
    {
        return terrainVertices;
    }

    /// <summary>
    /// Invisible gives null. Stacked icons use set 0, and show the Multiple sprite when the stack
    /// mixes relations. Unknown visibility shows the Unknown sprite of the chosen set. Otherwise
    /// the relation picks the sprite, so num 1 with Ennemy returns the ship sprite for Ennemy.
    /// </summary>
    public static Sprite getSprite(int num, Visibility visibility, Relation relation, bool isStacked, bool differentRelations)
    {
        if (visibility == Visibility.Invisible)
        {
            return null;
        }
        int spriteSet;
        if (!isStacked)
        {
            spriteSet = num;
        }
        else
        {
            spriteSet = 0;
            if (differentRelations)
            {
                return sprites[spriteSet][Relation.Multiple];
            }
        }
        if (visibility == Visibility.Unknown)
        {
            return sprites[spriteSet][Relation.Unknown];
        }
        return sprites[spriteSet][relation];
    }
    /// <summary>
    /// num is shifted down by one: num 1 reads navy and num 2 reads planes. Stacked icons have no
    /// selection set.
    /// </summary>
    public static Sprite getSelection(int num, Visibility visibility, Relation relation)
    {
        if (visibility == Visibility.Invisible)
        {
            return null;
        }
        if (visibility == Visibility.Unknown)
        {
            return selections[num - 1][Relation.Unknown];
        }
        return selections[num - 1][relation];
    }
    
    public static Material getRelationMaterial(Relation relation)
    {
        return relationMaterials[relation];
    }
    public static Country getPlayerCountry()
    {
        return playerCountry;
    }
    public static List<Country> getCountries()
    {
        return countries;
    }

    public static GameObject getDefaultUnit()
    {
        return defaultUnit;
    }

    public static List<DeployedUnit> getDeployedUnits()
    {
        return units;
    }
    public static List<StoredUnit> getStoredUnits()
    {
        return storedUnits;
    }
    public static List<ModuleData> getModuleDatas()
    {
        return moduleDatas;
    }
    public static List<Class> getClasses()
    {
        return classes;
    }
    /// <summary>
    /// Returns true as soon as any unit of the requesting country has a free slot for this target.
    /// </summary>
    public static bool hasAvailableIlluminatingSlots(Country requester, DeployedUnit target)
    {
        foreach (DeployedUnit u in units)
        {
            if (u.getClass().getCountry() == requester)
            {
                if (u.hasAvailableIlluminatingSlots(target))
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Uses the same scan as hasAvailableIlluminatingSlots and assigns the target to the first
    /// matching unit only.
    /// </summary>
    public static void illuminateTarget(Country requester, DeployedUnit target)
    {
        foreach (DeployedUnit u in units)
        {
            if (u.getClass().getCountry() == requester)
            {
                if (u.hasAvailableIlluminatingSlots(target))
                {
                    u.illuminateTarget(target);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Only the player's own units can be selected. Clicking a selected unit removes only that unit
    /// from the selection. Clicking an unselected unit replaces the whole selection with it.
    /// </summary>
    public static void leftClick(DeployedUnit unit)
    {
        if (unit.getOwner() != playerCountry)
        {
            return;
        }
        //get it out of the list if it was part of it
        if (selectedUnits.Contains(unit))
        {
            selectedUnits.Remove(unit);
            unit.setSelected(false);
        }
        else //else reset the list and put it inside
        {
            foreach (DeployedUnit u in selectedUnits)
            {
                u.setSelected(false);
            }
            selectedUnits.Clear();
            selectedUnits.Add(unit);
            unit.setSelected(true);
        }
        updateAfterSelectionChange();
    }

    /// <summary>
    /// Every selected unit that is not a missile and can be commanded gets the clicked unit as its
    /// target. The clicked unit's owner is not checked here.
    /// </summary>
    public static void rightClick(DeployedUnit unit)
    {
        //order selectedUnits set an enemy target
        foreach (DeployedUnit u in selectedUnits)
        {
            if (u.getClass().getClassType() != ClassType.Missile)
            {
                if (u.canBeCommanded())
                {
                    Requests.changeTarget(u, unit);
                }
            }
        }
    }
    
    /// <summary>
    /// Starts a drag only while the left button is held, recording the world point where the drag
    /// began.
    /// </summary>
    public void beginSelection()
    {
        if (Input.GetMouseButton(0))
        {
            isSelecting = true;
            selectionRectangle.SetActive(true);
            cornerSelection = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
    }

    public void endSelection()
    {
        // Acts only in the frame the left button is released. It uses the corners that Update
        // computed last, and the new selection replaces the previous one.
        if (!(Input.GetMouseButtonUp(0)))
        {
            return;
        }
        isSelecting = false;
        selectionRectangle.SetActive(false);
        //reset units in rectangle
        foreach (DeployedUnit u in selectedUnits)
        {
            u.setSelected(false);
        }
        selectedUnits.Clear();

        foreach (DeployedUnit u in units)
        {
            Vector2 v = Converter.metersToGameCoo(u.getPosition()).getVector();
            // The box is enlarged on every side by TOLERANCE_SELECTION * currentScale, so a unit
            // whose icon overlaps the edge is still caught. At currentScale 0.5, the margin is
            // half the constant.
            if (minSelection.x <= v.x + Constants.TOLERANCE_SELECTION * currentScale
                && minSelection.y <= v.y + Constants.TOLERANCE_SELECTION * currentScale
                && maxSelection.x >= v.x - Constants.TOLERANCE_SELECTION * currentScale
                && maxSelection.y >= v.y - Constants.TOLERANCE_SELECTION * currentScale)
            {
                selectedUnits.Add(u);
                u.setSelected(true);
            }
        }
        updateAfterSelectionChange();
    }

    /// <summary>
    /// Must run after any change to selectedUnits. It shows the GUI only when something is
    /// selected, keeps infoSelectedUnit if it is still selected or else picks the first entry, and
    /// rebuilds all four panels for that unit.
    /// </summary>
    private static void updateAfterSelectionChange()
    {
        // Enable GUI if there are more than 0 units selected
        GUI.SetActive(selectedUnits.Count > 0);
        
        if (selectedUnits.Count == 0)
        {
            infoSelectedUnit = null;
        }
        else
        {
            // If the selected unit in the info window isn't inside the list of the selected units or there is no selected unit, pick the first one
            if (infoSelectedUnit == null || !selectedUnits.Contains(infoSelectedUnit))
                if (selectedUnits.Count > 0)
                    infoSelectedUnit = selectedUnits[0];
            StatusManagement.constructStatus(infoSelectedUnit);
            GridManagement.constructGrid(infoSelectedUnit);
            FireManagement.constructFire(infoSelectedUnit);
            LaunchManagement.constructLaunchAndCommand(infoSelectedUnit);
        }
    }

    /// <summary>
    /// Queued rather than added directly, because this may be called while Update is iterating
    /// units.
    /// </summary>
    public static void addDeployedUnit(DeployedUnit deployed)
    {
        newUnits.Add(deployed);
    }
    
    /// <summary>
    /// Destruction is deferred to the cleanup step in Update, so the unit stays in units for the
    /// rest of the current frame.
    /// </summary>
    public static void destroyUnit(DeployedUnit unit)
    {
        destroyedUnits.Add(unit);
    }
    
    public static void addStoredUnit(StoredUnit stored)
    {
        storedUnits.Add(stored);
    }
    public static void removeStoredUnit(StoredUnit stored)
    {
        storedUnits.Remove(stored);
    }

    public static void addModuleData(ModuleData data)
    {
        moduleDatas.Add(data);
    }
    public static void removeModuleData(ModuleData data)
    {
        moduleDatas.Remove(data);
    }
    public static void addBullets(Bullets bullets)
    {
        bulletsList.Add(bullets);
    }
    
    //Game Speed methods
    public static void setGameSpeed(float newGameSpeed)
    {
        gameSpeed = newGameSpeed;
        // The label shows the speed truncated to an integer; 3.7 displays as "x 3".
        gameSpeedText.GetComponent<Text>().text = "x " + (int)gameSpeed;
    }

    public static void setPause(bool value)
    {
        pause = value;
        // The pause label is shown exactly when the game is paused.
        pauseText.SetActive(pause);
    }
    
    //Util methods
    public static void deleteAllChildren(Transform transform, bool saveInactive = false)
    {
        List<GameObject> destroy = new List<GameObject>();
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf || !saveInactive)
            {
                destroy.Add(child.gameObject);
            }
        }
        foreach (GameObject g in destroy)
        {
            Destroy(g);
        }
    }

    public static Class classFromUniqueName(string uniqueName)
    {
        foreach (Class c in classes)
        {
            if (c.getUniqueName() == uniqueName)
            {
                return c;
            }
        }
        return null;
    }
    public static Class classFromID(int ID)
    {
        foreach (Class c in classes)
        {
            if (c.getID() == ID)
            {
                return c;
            }
        }
        return null;
    }
    
    /// <summary>
    /// newUnits is searched too, so a unit queued this frame can be found before Update merges it.
    /// </summary>
    public static DeployedUnit fromID(int unitID)
    {
        foreach (DeployedUnit u in units)
        {
            if (u.getID() == unitID)
            {
                return u;
            }
        }
        foreach (DeployedUnit u in newUnits)
        {
            if (u.getID() == unitID)
            {
                return u;
            }
        }
        return null;
    }
    public static StoredUnit storedFromID(int unitID)
    {
        foreach (StoredUnit u in storedUnits)
        {
            if (u.getID() == unitID)
            {
                return u;
            }
        }
        return null;
    }
    /// <summary>
    /// Deployed units take priority; stored units are searched only when no deployed unit has the
    /// ID.
    /// </summary>
    public static Unit unitFromID(int unitID)
    {
        DeployedUnit deployed = fromID(unitID);
        if (deployed != null)
        {
            return deployed;
        }
        return storedFromID(unitID);
    }

    public static ModuleData moduleDataFromID(int moduleDataID)
    {
        foreach (ModuleData m in moduleDatas)
        {
            if (m.getID() == moduleDataID)
            {
                return m;
            }
        }
        return null;
    }

    public static Module moduleFromUniqueName(string uniqueName)
    {
        foreach (Module m in modules)
        {
            if (m.getUniqueName() == uniqueName)
            {
                return m;
            }
        }
        return null;
    }
    public static Module moduleFromID(int ID)
    {
        foreach (Module m in modules)
        {
            if (m.getID() == ID)
            {
                return m;
            }
        }
        return null;
    }

    public static DeployedUnit getInfoSelectedUnit()
    {
        return infoSelectedUnit;
    }

    // Buttons (no android support for static methods)
    public void NSswitchEMCONSelectedUnit()
    {
        switchEMCONSelectedUnit();
        hidePopUp();
    }
    //static methods
    public static void switchEMCONSelectedUnit()
    {
        if (infoSelectedUnit != null)
        {
            // Sends the opposite of the current EMCON state as a request; the state changes only
            // when that request is applied.
            Requests.setEMCON(infoSelectedUnit, !infoSelectedUnit.isEMCON());
        }
    }
    public static void switchDisplayRadarSelectedUnit()
    {
        if (infoSelectedUnit != null)
        {
            // Radar display is toggled locally on the unit, without a request.
            infoSelectedUnit.setDisplayRadar(!infoSelectedUnit.isDisplayingRadar());
        }
    }
    public static void stopSelectedUnit()
    {
        if (infoSelectedUnit != null)
        {
            Requests.removePath(infoSelectedUnit);
        }
    }
    public static void setTargetSpeedSelectedUnit(float speedFactor, int buttonIndex)
    {
        if (infoSelectedUnit != null)
        {
            // The target speed is a fraction of the unit's maximum. For example, factor 0.5 with a
            // maximum of 30 requests 15. buttonIndex is passed along unchanged.
            Requests.setTargetSpeed(infoSelectedUnit, infoSelectedUnit.getMaxSpeed() * speedFactor, buttonIndex);
        }
    }
    public static void fireMissilesSelectedUnit(Class missile, int number)
    {
        if (infoSelectedUnit != null)
        {
            // The order is sent as text, for example "fire 4 Harpoon" for number 4 and a class
            // with that unique name.
            Requests.unitOrder(infoSelectedUnit, "fire " + number + " " + missile.getUniqueName());
        }
    }
    public static void setAntimissileSalvoSelectedUnit(Class antimissile, int num)
    {
        if (infoSelectedUnit != null)
        {
            Requests.setAntimissileSalvo(infoSelectedUnit, antimissile, num);
        }
    }
    public static void showRangeSelected(float range)
    {
        if (infoSelectedUnit != null)
        {
            infoSelectedUnit.showRange(range);
        }
    }
    public static void unshowRangeSelected()
    {
        if (infoSelectedUnit != null)
        {
            infoSelectedUnit.unshowRange();
        }
    }

    public static void prepareSelectedUnit(Class launched, int number, Loadout loadout)
    {
        if (infoSelectedUnit != null)
        {
            // Produces text such as "prepare 2 Name with LoadoutName", built from the class unique
            // name and the loadout name.
            Requests.unitOrder(infoSelectedUnit, "prepare " + number + " " + launched.getUniqueName() + " with " + loadout.getName());
        }
    }
    public static void takeOffSelectedUnit(StoredUnit stored)
    {
        if (infoSelectedUnit != null)
        {
            // The stored unit is identified by its ID, for example "takeoff 17".
            Requests.unitOrder(infoSelectedUnit, "takeoff " + stored.getID());
        }
    }
    public static void landSelectedUnit()
    {
        if (infoSelectedUnit != null)
        {
            Requests.unitOrder(infoSelectedUnit, "land");
        }
    }

    /// <summary>
    /// The pop-up is shown here and hidden by hidePopUp, NShidePopUp or the EMCON button wrapper.
    /// </summary>
    public static void showPopUp()
    {
        popUp.SetActive(true);
    }
    public static void hidePopUp()
    {
        popUp.SetActive(false);
    }

    public void NShidePopUp()
    {
        hidePopUp();
    }
    public void exitGame()
    {
        // Application.Quit has no effect in the editor; in a built player it closes the
        // application.
        Application.Quit();
    }
}
