// Stand-in for the Unity player's scenes Menu, ClientStart and Game: the objects that the scripts reach by name,
// by path or through public fields, and the handlers that the scenes wire. No scene or prefab file is read.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the named scene's objects in code, with the names and nesting that the scripts look up,
/// and wires their handlers as persistent listeners by method name. Menu gets client and server
/// buttons aimed at an Immortal, and ClientStart gets one server row. Game gets an orthographic
/// camera, an inactive Prefabs holder, the canvas with its tab panels, the templates, and a
/// GameController whose public fields receive these objects. buildGame sets the static inputs and
/// toolTipTemplate fields early, and the onOff, toolTip, range, number and button helpers read them
/// afterwards.
/// </summary>
public class Scenes
{
    private static GameObject toolTipTemplate;
    private static GUIInputs inputs;

    public static void build(string name)
    {
        if (name == "Menu") buildMenu();
        else if (name == "ClientStart") buildClientStart();
        else if (name == "Game") buildGame();
        else Debug.LogError("Scene " + name + " does not exist");
    }

    private static void buildMenu()
    {
        Immortal immortal = new GameObject("Immortal").AddComponent<Immortal>();
        GameObject canvas = ui(null, "Canvas");
        button(canvas, "Client", immortal, "startClient");
        button(canvas, "Server", immortal, "startServer");
    }

    private static void buildClientStart()
    {
        ClientStartController controller = new GameObject("ClientStartController").AddComponent<ClientStartController>();
        GameObject row = ui(ui(ui(ui(null, "Canvas"), "Panel"), "List"), "ServerInfo");
        row.AddComponent<ServerInfo>();
        text(row, "IP");
        text(row, "Port");
        Dropdown country = ui(row, "Country").AddComponent<Dropdown>();
        foreach (string c in new string[] { "USA", "China", "Japan" }) country.options.Add(new Dropdown.OptionData(c));
        button(row, "Connect", controller, "buttonConnectToServer", true);
    }

    private static void buildGame()
    {
        GameObject cameraObject = new GameObject("Main Camera");
        Camera camera = cameraObject.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 500;
        cameraObject.transform.position = new Vector3(500, -500, -100);

        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        toolTipTemplate = ui(prefabs, "ToolTip");
        toolTipTemplate.AddComponent<Image>();
        text(toolTipTemplate, "Text");
        toolTipTemplate.SetActive(false);

        GameObject unit = child(prefabs, "Unit");
        unit.AddComponent<UnitBehavior>();
        unit.AddComponent<SpriteRenderer>();
        unit.AddComponent<BoxCollider>().size = new Vector3(20, 20, 2);
        unit.layer = 10;
        GameObject info = child(unit, "Info");
        GameObject infoCanvas = ui(info, "Canvas");
        text(infoCanvas, "Text").gameObject.SetActive(false);
        text(infoCanvas, "RedText").gameObject.SetActive(false);
        info.SetActive(false);
        foreach (string line in new string[] { "Direction", "Target", "Path" }) child(unit, line).AddComponent<LineRenderer>();
        GameObject gridPoint = child(prefabs, "GridPoint");
        gridPoint.AddComponent<SpriteRenderer>();

        GameObject canvas = ui(null, "Canvas");
        GameObject map = ui(canvas, "Map");
        GameObject gui = ui(canvas, "GUI");
        inputs = gui.AddComponent<GUIInputs>();
        GameObject selectionRectangle = ui(canvas, "SelectionRectangle");
        selectionRectangle.AddComponent<Image>();
        selectionRectangle.SetActive(false);
        Text gameSpeed = text(canvas, "GameSpeed", "x 1");
        Text pause = text(canvas, "Pause", "PAUSE");
        pause.gameObject.SetActive(false);
        GameObject menu = ui(canvas, "Menu");
        GameObject popUp = ui(canvas, "PopUp");
        text(popUp, "Message", "Missiles under control will be lost. Switch off the radars?");

        GameObject status = ui(ui(gui, "Statuses"), "Status");
        text(status, "UnitClass");
        GameObject speeds = ui(status, "SpeedList");
        OnOffGroup speedGroup = speeds.AddComponent<OnOffGroup>();
        onOff(speeds, "OneThird", speedGroup, null, false, "buttonClickOneThird");
        onOff(speeds, "TwoThird", speedGroup, null, false, "buttonClickTwoThird");
        onOff(speeds, "Full", speedGroup, null, false, "buttonClickFull");
        onOff(speeds, "Flank", speedGroup, null, true, "buttonClickFlank");
        ui(status, "ModulesStatus").GetComponent<RectTransform>().sizeDelta = new Vector2(200, 100);
        toolTip(onOff(status, "ButtonEMCON", null, null, true, "buttonClickEMCON").gameObject, "Radars on / off (EMCON)");
        toolTip(onOff(status, "ButtonDisplayRadar", null, null, false, "buttonClickDisplayRadar").gameObject, "Show the radar coverage");
        toolTip(onOff(status, "ButtonStop", null, null, true, "buttonClickStop").gameObject, "Stop");
        text(ui(ui(status, "SpeedIndicator"), "SpeedValue"), "SpeedValueText");
        text(ui(ui(status, "RangeIndicator"), "RangeUnit"), "RangeUnitText");

        tabs(ui(gui, "ModulesStates"), new string[] { "Weapons", "Sensors", "Ship&Prop", "Command" }, new Vector2(400, 200));
        tabs(ui(gui, "Fire"), new string[] { "SAM", "Strike", "CIWS" }, new Vector2(300, 200));
        GameObject launch = ui(gui, "Launch&Command");
        tabs(launch, new string[] { "InFlight", "Ready", "Deck", "Storage", "Command" }, new Vector2(300, 200));
        launch.transform.Find("InFlight").gameObject.AddComponent<DeployedListBehaviour>();
        launch.transform.Find("Ready").gameObject.AddComponent<UnitListBehaviour>();
        launch.transform.Find("Deck").gameObject.AddComponent<UnitListBehaviour>();

        buildTemplates();

        GameController controller = new GameObject("GameController").AddComponent<GameController>();
        controller.camera = camera;
        controller.nonStaticDefaultUnit = unit;
        controller.nonStaticGridObject = gridPoint;
        controller.nonStaticGUI = gui;
        controller.nonStaticSelectionRectangle = selectionRectangle;
        controller.nonStaticGameSpeedText = gameSpeed.gameObject;
        controller.nonStaticPauseText = pause.gameObject;
        controller.nonStaticMenuPanel = menu;
        controller.nonStaticPopUp = popUp;
        PointerHandlers mapHandlers = map.AddComponent<PointerHandlers>();
        mapHandlers.onDown.addPersistentListener(controller, "beginSelection");
        mapHandlers.onUp.addPersistentListener(controller, "endSelection");
        button(menu, "Exit", controller, "exitGame");
        menu.SetActive(false);
        button(popUp, "Yes", controller, "NSswitchEMCONSelectedUnit");
        button(popUp, "No", controller, "NShidePopUp");
        popUp.SetActive(false);
    }

    private static void buildTemplates()
    {
        GameObject templates = new GameObject("Templates");
        ui(templates, "ModuleIcon").AddComponent<Image>().gameObject.AddComponent<ModuleBehavior>();
        ui(templates, "UnitSilhouette").AddComponent<Image>();

        GameObject fire = ui(templates, "Fire");
        GameObject sam = ui(fire, "SAM");
        SAMBehaviour samBehaviour = sam.AddComponent<SAMBehaviour>();
        text(sam, "Name");
        GameObject numbers = ui(sam, "Numbers");
        OnOffGroup numbersGroup = numbers.AddComponent<OnOffGroup>();
        for (int i = 1; i <= 4; i++) onOff(numbers, "" + i, numbersGroup, null, i == 1, "buttonClick" + i, true);
        firing(sam);

        GameObject strike = ui(fire, "Strike");
        MissileStrikeBehaviour strikeBehaviour = strike.AddComponent<MissileStrikeBehaviour>();
        text(strike, "Name");
        text(ui(strike, "Left"), "Text");
        number(strike, "Text", "buttonClickMinus", "buttonClickPlus");
        Button fireButton = button(strike, "FireButton", inputs, "buttonClickFire", true);
        text(fireButton.gameObject, "Label", "FIRE");
        range(toolTip(fireButton.gameObject, ""), "showMissileRange", strikeBehaviour, "unshowMissileRange");
        firing(strike);

        GameObject ciws = ui(fire, "CIWS");
        ciws.AddComponent<CIWSBehaviour>();
        text(ciws, "Name");
        firing(ciws);

        GameObject modulesUI = ui(templates, "ModulesUI");
        foreach (string name in new string[] { "Template1", "Template2", "Template3", "Template4" })
        {
            GameObject module = ui(modulesUI, name);
            module.AddComponent<Image>();
            toolTip(module, "");
            text(module, "Header");
            for (int i = 1; i <= 4; i++)
            {
                image(module, "Image" + i);
                text(module, "Text" + i);
            }
            GameObject weapon = ui(ui(module, "List1"), "Weapon");
            text(weapon, "Name");
            text(weapon, "Num");
            weapon.SetActive(false);
        }
        GameObject states = ui(templates, "ModuleStates");
        foreach (string name in new string[] { "Firing", "Offline", "Destroyed" }) image(states, name);

        GameObject launch = ui(templates, "Launch&Command");
        GameObject multiple = ui(launch, "Multiple");
        LaunchBehaviour launchBehaviour = multiple.AddComponent<LaunchBehaviour>();
        text(multiple, "Name");
        text(ui(multiple, "Left"), "Text");
        number(multiple, "Display/Text", "buttonClickMinusLaunch", "buttonClickPlusLaunch");
        Button stepUp = button(multiple, "Stepup", inputs, "buttonClickPrepare", true);
        text(stepUp.gameObject, "Label", "PREPARE");
        range(toolTip(stepUp.gameObject, ""), "showVehicleRange", launchBehaviour, "unshowVehicleRange");
        ui(multiple, "Loadout").AddComponent<Dropdown>();

        GameObject single = ui(launch, "Single");
        single.AddComponent<SingleLaunchBehaviour>();
        text(single, "Name");
        image(single, "Preparing");
        text(ui(single, "Loadout"), "Text");
        text(button(single, "Launch", inputs, "buttonClickTakeOff", true).gameObject, "Label", "LAUNCH");

        text(ui(launch, "InFlight"), "Name");
        text(button(launch, "Land", inputs, "buttonLand").gameObject, "Label", "LAND");
    }

    // A panel of tabs: a panel for each name, and under Tabs its OnOffButton showing it
    private static void tabs(GameObject parent, string[] names, Vector2 size)
    {
        GameObject tabButtons = ui(parent, "Tabs");
        OnOffGroup group = tabButtons.AddComponent<OnOffGroup>();
        for (int i = 0; i < names.Length; i++)
        {
            GameObject panel = ui(parent, names[i]);
            panel.GetComponent<RectTransform>().sizeDelta = size;
            panel.SetActive(i == 0);
            onOff(tabButtons, names[i], group, panel, i == 0, null);
        }
    }

    private static OnOffButton onOff(GameObject parent, string name, OnOffGroup group, GameObject tab, bool state, string method, bool withSelf = false)
    {
        Button b = button(parent, name, method == null ? null : inputs, method, withSelf);
        OnOffButton onOff = b.gameObject.AddComponent<OnOffButton>();
        onOff.group = group;
        onOff.tab = tab;
        onOff.state = state;
        onOff.onColor = Color.white;
        onOff.offColor = new Color(0.5f, 0.5f, 0.5f, 1);
        b.onClick.addPersistentListener(onOff, "click");
        return onOff;
    }

    private static void number(GameObject row, string display, string minus, string plus)
    {
        GameObject number = ui(row, "Number");
        text(display.Contains("/") ? ui(number, "Display") : number, "Text");
        button(number, "-", inputs, minus, true);
        button(number, "+", inputs, plus, true);
    }

    // The firing indicator, shown by the fire panel while its row fires
    private static void firing(GameObject row)
    {
        GameObject indicator = image(row, "Firing").gameObject;
        text(indicator, "Label", "FIRING");
        indicator.SetActive(false);
    }

    private static ToolTip toolTip(GameObject o, string value)
    {
        ToolTip toolTip = o.AddComponent<ToolTip>();
        toolTip.template = toolTipTemplate;
        toolTip.text = value;
        toolTip.delay = 0.5f;
        PointerHandlers handlers = o.AddComponent<PointerHandlers>();
        handlers.onEnter.addPersistentListener(toolTip, "mouseEnter");
        handlers.onExit.addPersistentListener(toolTip, "mouseExit");
        return toolTip;
    }

    private static void range(ToolTip toolTip, string show, Object behaviour, string unshow)
    {
        PointerHandlers handlers = toolTip.GetComponent<PointerHandlers>();
        handlers.onEnter.addPersistentListener(inputs, show, behaviour);
        handlers.onExit.addPersistentListener(inputs, unshow);
    }

    private static GameObject child(GameObject parent, string name)
    {
        GameObject o = new GameObject(name);
        o.transform.SetParent(parent.transform, false);
        return o;
    }

    private static GameObject ui(GameObject parent, string name)
    {
        GameObject o = new GameObject(name, typeof(RectTransform));
        if (parent != null) o.transform.SetParent(parent.transform, false);
        return o;
    }

    private static Text text(GameObject parent, string name, string value = "")
    {
        Text t = ui(parent, name).AddComponent<Text>();
        t.text = value;
        return t;
    }

    private static Image image(GameObject parent, string name)
    {
        return ui(parent, name).AddComponent<Image>();
    }

    private static Button button(GameObject parent, string name, Object target, string method, bool withSelf = false)
    {
        GameObject o = ui(parent, name);
        o.AddComponent<Image>();
        Button b = o.AddComponent<Button>();
        if (target != null) b.onClick.addPersistentListener(target, method, withSelf ? b : null);
        return b;
    }
}
