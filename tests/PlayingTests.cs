/*
 * Tests game play in two ways. Most facts play a scripted server game in a player process and read
 * the screens it prints, while the inGame facts start that server game inside the test process and
 * call the game code directly. Each of the three Lazy scripts is played once and its output is
 * shared by the facts that read it, so those facts index the same screens. checkedScreens rejects
 * error output and splits the screens, and unitLine, line and points pull out a unit's sprite
 * line, the indented Line entries under it and their coordinates. gameInProcess builds the
 * in-process game once, and inGame sets the working directory around each use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayingTests
{
    private const string status = "Canvas/GUI/Statuses/Status/";
    private const string toolTip = "Text Canvas/ToolTip(Clone)/Text";
    private const string info = "Text Unit(Clone)/Info/Canvas/Text(Clone) : ";
    /// <summary>
    /// A left-button drag from (620, 124) to (660, 164), a frame per step, framing the own ship
    /// printed at (640, 144).
    /// </summary>
    private static readonly string[] selectOwnShip = { "mouse 620 124", "press mouse0", "wait 1", "mouse 660 164", "wait 1", "release mouse0", "wait 1" };

    // One player run each, shared by the tests of what it plays
    private static readonly Lazy<string> selectionRun = new Lazy<string>(() => play(
        selectOwnShip, "show", "click Canvas/GUI/ModulesStates/Tabs/Ship&Prop",
        Player.rightClick(650, 150), "wait 40", "show",
        "click Canvas/GUI/ModulesStates/Tabs/Sensors", "wait 1", "show",
        "enter " + status + "ButtonStop", "wait 5", "show", "wait 6", "show", "exit " + status + "ButtonStop", "wait 1",
        "click Canvas/GUI/Fire/Tabs/Strike", "wait 1",
        "enter Canvas/GUI/Fire/Strike/Strike(Clone)/FireButton", "wait 11", "show",
        "exit Canvas/GUI/Fire/Strike/Strike(Clone)/FireButton", "wait 1", "show",
        "mouse 300 600", "press mouse0", "wait 1", "mouse 340 640", "wait 1", "release mouse0", "wait 1", "show"));
    /// <summary>
    /// Prints seven screens: before and after selecting, hovering the enemy at (1144, 360), after
    /// right-clicking it, after a control right-click, under way after the speed-ups and a move,
    /// and after a rectangle over empty sea.
    /// </summary>
    private static readonly Lazy<string> targetRun = new Lazy<string>(() => play(
        "show", selectOwnShip, "show",
        "mouse 1144 360", "wait 2", "show",
        Player.rightClick(1144, 360), "wait 1", "show",
        "press LeftControl", Player.rightClick(700, 100), "release LeftControl", "wait 1", "show",
        buttons("SpeedUp", 19), Player.rightClick(760, 180), "wait 5", "show",
        "mouse 300 600", "press mouse0", "wait 1", "mouse 340 640", "wait 1", "release mouse0", "wait 1", "show"));
    /// <summary>
    /// Prints nine screens. The first click on Exit, made after Escape was pressed twice, is
    /// refused as "cannot do", and the last show is never printed because that final Exit ends the
    /// program.
    /// </summary>
    private static readonly Lazy<string> controlsRun = new Lazy<string>(() => play(
        "show", buttons("SpeedUp", 21), "show", selectOwnShip, Player.rightClick(760, 180), "wait 5",
        "button Pause", "wait 1", "show", "wait 20", "show", "button Pause", "wait 5", "show",
        buttons("SpeedDown", 21), "show",
        "press Escape", "wait 1", "release Escape", "press Escape", "wait 1", "release Escape", "wait 1", "click Canvas/Menu/Exit",
        "axis Horizontal 1", "wait 2", "axis Horizontal 0", "axis Vertical -1", "wait 1", "axis Vertical 0", "show",
        "mouse 1000 300", "wait 1", "press mouse2", "wait 1", "mouse 1100 350", "wait 1", "release mouse2", "wait 1", "show",
        "axis Zoom 0.5", "wait 1", "axis Zoom 0", "wait 1", "show",
        "press Escape", "wait 1", "release Escape", "click Canvas/Menu/Exit", "wait 1", "show"));

    [Fact]
    public void RectangleSelectsTheOwnShipAndOpensItsInfoWindowWhichFollowsIt()
    {
        string output = selectionRun.Value;
        // selectionRun has eight shows: the selection, forty frames under way, the Sensors tab,
        // hovering Stop at five and at eleven frames, hovering the fire button, after leaving it,
        // and after the empty-sea rectangle.
        string[] screens = checkedScreens(output, 8);
        Assert.Contains(status + "UnitClass : Luyang", screens[0]);
        Assert.Contains(status + "SpeedIndicator/SpeedValue/SpeedValueText : 0m/s", screens[0]);
        Assert.Contains("Canvas/GUI/ModulesStates/Weapons/Template1/Header : VLS", screens[0]);
        Assert.Contains("Canvas/GUI/ModulesStates/Weapons/Template1/List1/Weapon(Clone)/Name : YJ-83", screens[0]);
        Assert.Contains("Canvas/GUI/Fire/SAM/SAM(Clone)/Name : HQ-16", screens[0]);
        Assert.Contains("Canvas/GUI/Launch&Command/Storage/Multiple(Clone)/Name : Z-9", screens[0]);
        // kept up to date while the ship gets under way
        Assert.Contains(status + "SpeedIndicator/SpeedValue/SpeedValueText : 2m/s", screens[1]);
        Assert.Matches(status + "RangeIndicator/RangeUnit/RangeUnitText : \\d+ km", screens[1]);
        // The fuel pattern is a six-digit number starting with 1, so anything from 100000 to
        // 199999 out of 200000.
        Assert.Matches("Canvas/GUI/ModulesStates/Ship&Prop/Template1/Text1 : FUEL LEFT : 1\\d{5} / 200000", screens[1]);
        // a tab shows its own panel only
        Assert.Contains("Canvas/GUI/ModulesStates/Sensors/Template1/Header : Radar", screens[2]);
        Assert.DoesNotContain("Canvas/GUI/ModulesStates/Weapons/", screens[2]);
        // a rectangle over empty sea closes the window
        Assert.DoesNotContain("Canvas/GUI/", screens[7]);
        Assert.Contains("Unit Sprites/Units/Navy/player at (640, 144)", screens[7]);
    }

    [Fact]
    public void ButtonToolTipShowsAfterItsDelayAndHidesOnLeaving()
    {
        string[] screens = checkedScreens(selectionRun.Value, 8);
        // Five frames of hovering Stop show no tooltip and eleven frames do, so the delay lies
        // between the two.
        Assert.DoesNotContain(toolTip, screens[3]);
        Assert.Contains(toolTip + " : Stop", screens[4]);
        // the fire button tells why it cannot fire: no target yet
        Assert.Contains(toolTip + " : NO TARGET", screens[5]);
        // A Mesh entry is printed while the fire button is hovered and is gone once the pointer
        // leaves.
        Assert.Contains("Mesh ", screens[5]);
        Assert.DoesNotContain(toolTip, screens[6]);
        Assert.DoesNotContain("Mesh ", screens[6]);
    }

    [Fact]
    public void RightClickMovesTheShipAroundLandAndRefusesLandOrOutsideTheMap()
    {
        // After the first move, the clicks go to (640, 560) beyond the island, then to (640, 360)
        // and (1279, 360), which are refused, and finally to (700, 500) with LeftShift held.
        string output = play(selectOwnShip, buttons("SpeedUp", 19),
            Player.rightClick(640, 153), "wait 100", "show", "wait 570", "show",
            Player.rightClick(640, 560), "wait 1", "show",
            Player.rightClick(640, 360), "wait 1", Player.rightClick(1279, 360), "wait 1", "show",
            "press LeftShift", Player.rightClick(700, 500), "release LeftShift", "wait 1", "show");
        string[] screens = checkedScreens(output, 5);
        // a short move north (12 km): turns, runs at full speed, stops at its end
        int[] ship = points(unitLine(screens[0], "player"))[0];
        // points takes every (x, y) on a line: element 0 of the sprite line is the ship, and
        // element 1 of the Direction line is the far end of its heading.
        int[] heading = points(line(screens[0], "Direction"))[1];
        // North means the heading's end is within a pixel of the ship's x and at least 13 pixels
        // higher in y; the line itself serves as the failure message.
        Assert.True(Math.Abs(heading[0] - ship[0]) <= 1 && heading[1] - ship[1] >= 13, line(screens[0], "Direction"));
        Assert.EndsWith("-> (640, 153)", line(screens[0], "Path"));
        Assert.Contains(status + "SpeedIndicator/SpeedValue/SpeedValueText : 20m/s", screens[0]);
        Assert.Contains("Unit Sprites/Units/Navy/player at (640, 153)", screens[1]);
        // Reaching the end removes the path, so no Path line remains under the unit.
        Assert.Null(line(screens[1], "Path"));
        Assert.Contains(status + "SpeedIndicator/SpeedValue/SpeedValueText : 0m/s", screens[1]);
        // a long move north: around the island centred on the straight line
        List<int[]> path = points(line(screens[2], "Path"));
        Assert.Equal(new[] { 640, 560 }, path.Last());
        // Some point lies 30 pixels or more off x = 640, so the path bends around the island.
        Assert.Contains(path, p => Math.Abs(p[0] - 640) >= 30);
        // on land, outside the map: no path, the ship keeps its course
        Assert.Equal(2, Regex.Matches(output, "Log message : Unable to find path").Count);
        // The two refused clicks log that message twice in the whole output, while the earlier
        // path to (640, 560) stays.
        Assert.EndsWith("-> (640, 560)", line(screens[3], "Path"));
        // shift adds to the path
        Assert.Matches("-> \\(640, 560\\) -> .* -> \\(700, 500\\)$", line(screens[4], "Path"));
    }

    [Fact]
    public void RightClickOnAVisibleEnemyTargetsItAndControlRightClickTargetsThePosition()
    {
        string[] screens = checkedScreens(targetRun.Value, 7);
        // The target line runs from the own ship to the right-clicked enemy.
        Assert.Equal("Line Target : (640, 144) -> (1144, 360)", line(screens[3], "Target"));
        Assert.Equal("Line Target : (640, 144) -> (700, 100)", line(screens[4], "Target"));
    }

    [Fact]
    public void MapInfosShowBesideASelectedOrHoveredUnitWithItsLines()
    {
        string[] screens = checkedScreens(targetRun.Value, 7);
        // Before selection, the own ship has no info window but already has its Direction line.
        Assert.DoesNotContain(info, screens[0]);
        Assert.NotNull(line(screens[0], "Direction"));
        Assert.Contains(info + "Luyang", screens[1]);
        Assert.DoesNotContain(info + "Kongo", screens[1]);
        Assert.Null(line(screens[1], "Target"));
        // hovering the enemy
        Assert.Contains(info + "Kongo", screens[2]);
        // Under the enemy's sprite, the next line is its own Direction line starting at its
        // position.
        Assert.Matches("Unit Sprites/Units/Navy/ennemy at \\(1144, 360\\)\\s+Line Direction : \\(1144, 360\\) -> ", screens[2]);
        // under way: speed and path
        Assert.Matches(Regex.Escape(info) + "Speed : [1-9]\\d* m/s", screens[5]);
        // The path ends at this script's right-click point (760, 180).
        Assert.EndsWith("-> (760, 180)", line(screens[5], "Path"));
        // unselected: direction line only
        Assert.DoesNotContain(info, screens[6]);
        // After the empty-sea rectangle deselects the ship, its Path and Target lines are gone but
        // its Direction line stays.
        Assert.Null(line(screens[6], "Path"));
        Assert.Null(line(screens[6], "Target"));
        Assert.NotNull(line(screens[6], "Direction"));
    }

    [Fact]
    public void SpeedButtonsSetTheShareOfMaximumSpeedAndStopRemovesThePath()
    {
        // After nineteen speed-ups, the ship is selected and sent to (760, 180). Each speed button
        // is then held for thirty frames before its screen, and Stop is checked after five and
        // after thirty-five frames.
        string output = play(buttons("SpeedUp", 19), selectOwnShip, Player.rightClick(760, 180),
            "click " + status + "SpeedList/OneThird", "wait 30", "show",
            "click " + status + "SpeedList/TwoThird", "wait 30", "show",
            "click " + status + "SpeedList/Full", "wait 30", "show",
            "click " + status + "SpeedList/Flank", "wait 30", "show",
            "click " + status + "ButtonStop", "wait 5", "show", "wait 30", "show");
        string[] screens = checkedScreens(output, 6);
        string speed = status + "SpeedIndicator/SpeedValue/SpeedValueText : ";
        Assert.Contains(speed + "6m/s", screens[0]);
        Assert.Contains(speed + "13m/s", screens[1]);
        Assert.Contains(speed + "16m/s", screens[2]);
        Assert.Contains(speed + "20m/s", screens[3]);
        Assert.NotNull(line(screens[3], "Path"));
        // Five frames after Stop, the speed reads 15m/s but the path is already gone; thirty
        // frames later the speed reads 0m/s.
        Assert.Contains(speed + "15m/s", screens[4]);
        Assert.Null(line(screens[4], "Path"));
        Assert.Contains(speed + "0m/s", screens[5]);
    }

    [Fact]
    public void GameSpeedPauseMenuAndExit()
    {
        string output = controlsRun.Value;
        // Player complaints are allowed here because the script's first click on Exit is expected
        // to be refused.
        string[] screens = checkedScreens(output, 9, false);
        Assert.Contains("Text Canvas/GameSpeed : x 1", screens[0]);
        // After twenty-one SpeedUp presses, the game speed reads x 20.
        Assert.Contains("Text Canvas/GameSpeed : x 20", screens[1]);
        // paused: the ship under way keeps its speed
        Assert.Contains("Text Canvas/Pause : PAUSE", screens[2]);
        // The speed printed while paused is captured and must be unchanged twenty frames later,
        // and so must the fuel.
        string speed = Regex.Match(screens[2], "SpeedValueText : \\d+m/s").Value;
        Assert.Contains(speed, screens[3]);
        Assert.Equal(Regex.Match(screens[2], "FUEL LEFT : \\d+").Value, Regex.Match(screens[3], "FUEL LEFT : \\d+").Value);
        Assert.DoesNotContain("PAUSE", screens[4]);
        // Five frames after unpausing, the speed value differs from the paused one.
        Assert.DoesNotContain(speed, screens[4]);
        Assert.Contains("Text Canvas/GameSpeed : x 1", screens[5]);
        // Escape twice: the menu is hidden again; once more: Exit ends the program (no screen after it)
        Assert.Single(Regex.Matches(output, "Player: cannot do 'click Canvas/Menu/Exit'"));
        // Only nine screens end, so the show after the last Exit printed nothing.
        Assert.Equal(9, Regex.Matches(output, "== end of screen").Count);
    }

    [Fact]
    public void CameraPansDragsAndZoomsAndRedrawsTheGrid()
    {
        string[] screens = checkedScreens(controlsRun.Value, 9, false);
        Assert.Contains("Unit Sprites/Units/Navy/ennemy at (1144, 360)", screens[0]);
        // The starting grid has 112 points, and a later check compares the count after zooming.
        Assert.Contains("Grid : 112 points", screens[0]);
        // axes: the camera goes 20 km right and 10 km down
        Assert.Contains("Unit Sprites/Units/Navy/ennemy at (1130, 367)", screens[6]);
        // middle button drag: the map follows the pointer
        Assert.Contains("Unit Sprites/Units/Navy/ennemy at (1230, 417)", screens[7]);
        // zoom in about the pointer: the enemy moves away from it, lines keep their length on screen
        int[] zoomed = points(unitLine(screens[8], "ennemy"))[0];
        // The pointer rests at (1100, 350) after the drag, and distances from it are expected to
        // grow by 1 / 0.55: x = 1100 + 130 / 0.55 ≈ 1336.4 and y = 350 + 67 / 0.55 ≈ 471.8, each
        // with a pixel of slack.
        Assert.InRange(zoomed[0], 1100 + (1230 - 1100) / 0.55 - 1, 1100 + (1230 - 1100) / 0.55 + 1);
        Assert.InRange(zoomed[1], 350 + (417 - 350) / 0.55 - 1, 350 + (417 - 350) / 0.55 + 1);
        List<int[]> direction = points(line(screens[8], "Direction", "ennemy"));
        // The x extent of the enemy's Direction line stays within 13 to 15 pixels after the zoom.
        Assert.InRange(direction[1][0] - direction[0][0], 13, 15);
        // The grid point count differs from the screen before the zoom and is not zero.
        Assert.NotEqual(Regex.Match(screens[7], "Grid : \\d+").Value, Regex.Match(screens[8], "Grid : \\d+").Value);
        Assert.DoesNotContain("Grid : 0 points", screens[8]);
    }

    [Fact]
    public void OrdersNoScreenSendsAnswerAsTheDecoderIsWritten()
    {
        inGame(() =>
        {
            // Index 1 of the deployed units is the Luyang here, as the next assert checks.
            DeployedUnit luyang = GameController.getDeployedUnits()[1];
            Assert.Equal("Luyang", luyang.getClass().getName());
            string[] answers = logMessages(() =>
            {
                // Sixteen orders are sent in this order and the answers must match them one for
                // one, so adding an order needs its answer at the same place in the list below.
                foreach (string order in new[] { "set", "set course 10", "set speed", "set speed 30", "set altitude 100", "set altitude 0",
                    "launch 3 Chopper with Light", "launch 1 Chopper with Light",
                    "launch 1 Chopper", "launch 1 Nothing with Light", "prepare 1", "prepare 1 Nothing with Light", "takeoff",
                    "set speed fast", "set altitude high", "set speed 10" })
                    Requests.unitOrder(luyang, order);
                // The move and the thirty frames at game speed 20 log nothing, since the answers
                // hold only the sixteen order replies.
                Requests.moveUnit(luyang, new Vertex(5e5, -7e5, 0));
                GameController.setGameSpeed(20);
                for (int i = 0; i < 30; i++) Engine.runFrame();
            });
            Assert.Equal(new[] { "Unknown set command", "Unknown set command", "Invalid set speed command", "The new speed is invalid",
                "The new altitude is invalid", "New altitude set !", "FAIL", "The 1 Z-9 will be launched ASAP !",
                "Invalid launch command", "FAIL", "Invalid prepare command", "FAIL", "Invalid takeoff command",
                "The new speed is invalid", "The new altitude is invalid", "New speed set !" }, answers);
            // launch only answers; the set speed holds on the next path
            Assert.Equal(3, GameController.getDeployedUnits().Count);
            // The ordered speed of 10 is kept as the current speed while the speed button index
            // reads 0.
            Assert.Equal(0, luyang.getSpeedButtonIndex());
            Assert.Equal(10f, luyang.getcurrentSpeed());
        });
    }

    [Fact]
    public void MapInfosTellAnUnknownPresenceAndALostBridge()
    {
        inGame(() =>
        {
            // a hit would take minutes: the USA ship loses its bridge 200 km east of China's, Japan's ship is only known 1000 km east
            DeployedUnit burke = GameController.getDeployedUnits()[0], kongo = GameController.getDeployedUnits()[2];
            burke.setPosition(new Vertex(7e5, -8e5, 0));
            kongo.setPosition(new Vertex(15e5, -8e5, 0));
            foreach (Tuple<Module, ModuleData> module in burke.getModules())
                if (module._1 is CommandModule) Requests.setHealth(module._2, 0);
            // Both units are marked as hovered so that their info texts are built during the next
            // two frames.
            burke.setMouseOver(true);
            kongo.setMouseOver(true);
            for (int i = 0; i < 2; i++) Engine.runFrame();
            // Collects each active object whose grandparent is named Info as "name : text", in the
            // order the engine lists them.
            string[] infos = Engine.getObjects().Where(o => o.activeInHierarchy && o.transform.parent != null && o.transform.parent.parent != null
                && o.transform.parent.parent.name == "Info").Select(o => o.name + " : " + o.GetComponent<Text>().text).ToArray();
            // The Burke shows its name and two red warnings, while the far-off Kongo shows only
            // ????.
            Assert.Equal(new[] { "Text(Clone) : Arleigh Burke", "RedText(Clone) : NO COMMAND", "RedText(Clone) : NO BRIDGE", "Text(Clone) : ????" }, infos);
        });
    }

    [Fact]
    public void GpsMissileWithNoEnemyLeftToTakeAsTargetWhenItsRadarComesOnCrashes()
    {
        inGame(() =>
        {
            DeployedUnit harpoon = new DeployedUnit(GameController.classFromUniqueName("Harpoon"), new Vertex(5e5, -5e5, 10));
            harpoon.setGPSGuided();
            harpoon.setEMCON(false);
            // units is the game's live list, which is changed in place below; all is a copy used
            // to restore it.
            List<DeployedUnit> units = GameController.getDeployedUnits(), all = units.ToList();
            // Only units of the Harpoon's country remain, so the missile has no enemy to take.
            units.RemoveAll(u => u.getClass().getCountry() != harpoon.getClass().getCountry());
            units.Add(harpoon);
            try
            {
                // The path leads to a point 1e4 away in y.
                harpoon.setPath(PathFinding.findPath(harpoon, new Vertex(5e5, -5.1e5, 10)));
                Assert.Equal(new[] { "A Harpoon lost its target and crashed" }, logMessages(() =>
                {
                    // The crash message must be the only log from two missile steps of 0.05.
                    harpoon.checkMissile(0.05f);
                    harpoon.checkMissile(0.05f);
                }));
            }
            finally
            {
                // Restoring the list in finally keeps the full set of units for the other facts
                // that share this in-process game.
                units.Clear();
                units.AddRange(all);
            }
        });
    }

    [Fact]
    public void ShipWhosePropellersAreDestroyedBurnsNoFuelStandingStill()
    {
        inGame(() =>
        {
            DeployedUnit kongo = GameController.getDeployedUnits()[2];
            // The main-type fuel before the propellers are destroyed; two frames later the fuel
            // must be exactly equal.
            float fuel = kongo.getFuelLeft(kongo.getMainFuelType());
            foreach (Tuple<Module, ModuleData> module in kongo.getModules())
                if (module._1 is PropellerModule) Requests.setHealth(module._2, 0);
            for (int i = 0; i < 2; i++) Engine.runFrame();
            Assert.Equal(fuel, kongo.getFuelLeft(kongo.getMainFuelType()));
        });
    }

    [Fact]
    public void LandingWithNoPathToTheShipIsRefused()
    {
        inGame(() =>
        {
            DeployedUnit burke = GameController.getDeployedUnits()[0], luyang = GameController.getDeployedUnits()[1];
            // The Burke is moved to (-5e5, 5e5) for the landing order and put back in finally,
            // because the game is shared.
            Vertex position = burke.getPosition();
            burke.setPosition(new Vertex(-5e5, 5e5, 0));
            try
            {
                Assert.Equal(new[] { "Unable to find path" }, logMessages(() => Requests.landOn(burke, luyang)));
            }
            finally
            {
                burke.setPosition(position);
            }
        });
    }

    // The log messages that the action wrote
    private static string[] logMessages(Action action)
    {
        // Console output is redirected for the action only and restored in finally, even if the
        // action throws. Each "Log message : " line then gives one answer, with its line ending
        // trimmed.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return Regex.Matches(log.ToString(), "Log message : (.*)").Select(m => m.Groups[1].Value.TrimEnd()).ToArray();
    }

    /// <summary>
    /// Runs once per test process. It sets the master address, builds the Menu scene, runs a frame,
    /// invokes the Server button's click, ends the input event and runs one more frame, leaving a
    /// started server game for the inGame facts.
    /// </summary>
    private static readonly Lazy<bool> gameInProcess = new Lazy<bool>(() =>
    {
        Environment.SetEnvironmentVariable("MASTER_SERVER", Player.MasterServer);
        Engine.sceneBuilder = Scenes.build;
        Scenes.build("Menu");
        Engine.runFrame();
        GameObject.Find("Canvas/Server").GetComponent<Button>().onClick.Invoke();
        Engine.endInputEvent();
        Engine.runFrame();
        return true;
    });

    // Checks rules that no typed input reaches on the server game started in this process as the player starts it (src/ as working directory)
    private static void inGame(Action rules)
    {
        // The working directory is switched to src/ only while the rules run, and it is restored
        // afterwards even on failure.
        string previous = Directory.GetCurrentDirectory();
        try
        {
            Directory.SetCurrentDirectory(Player.sourceDirectory());
            Assert.True(gameInProcess.Value);
            rules();
        }
        finally
        {
            Directory.SetCurrentDirectory(previous);
        }
    }

    // Plays a server game: the lines after its start
    private static string play(params object[] lines)
    {
        // Every script played here starts by clicking Server and waiting one frame.
        return Player.play(new object[] { "click Canvas/Server", "wait 1" }.Concat(lines).ToArray());
    }

    // An input-manager button pressed that many times, a frame apart
    private static string[] buttons(string name, int times)
    {
        // For example, buttons("SpeedUp", 2) gives button SpeedUp, wait 1, button SpeedUp, wait 1.
        return Player.repeat(times, "button " + name, "wait 1");
    }

    /// <summary>
    /// Fails on any Error or Exception in the output, and on "cannot do" unless that is allowed. It
    /// then returns the screens with carriage returns removed, so that later splits on \n leave no
    /// \r behind.
    /// </summary>
    private static string[] checkedScreens(string output, int count, bool noPlayerComplaint = true)
    {
        Assert.DoesNotContain("Error", output);
        Assert.DoesNotContain("Exception", output);
        if (noPlayerComplaint) Assert.DoesNotContain("cannot do", output);
        string[] screens = output.Replace("\r", "").Split("== screen").Skip(1).ToArray();
        Assert.Equal(count, screens.Length);
        return screens;
    }

    // The unit's line "Unit <sprite> at (x, y)" (own ship: player, enemy: ennemy)
    private static string unitLine(string screen, string relation)
    {
        // Returns null when no sprite line has that prefix.
        return screen.Split('\n').FirstOrDefault(l => l.StartsWith("Unit Sprites/Units/Navy/" + relation + " "));
    }

    // The first line of that kind under the unit, null if it has none
    private static string line(string screen, string kind, string relation = "player")
    {
        // Scans only the lines indented by two spaces right after the unit's sprite line, stopping
        // at the first line that is not indented.
        string[] lines = screen.Split('\n');
        int unit = Array.IndexOf(lines, unitLine(screen, relation));
        for (int i = unit + 1; i < lines.Length && lines[i].StartsWith("  "); i++)
            if (lines[i].StartsWith("  Line " + kind + " ")) return lines[i].Trim();
        return null;
    }

    private static List<int[]> points(string text)
    {
        // Signed coordinates are accepted and returned in the order they appear.
        return Regex.Matches(text, "\\((-?\\d+), (-?\\d+)\\)").Select(m => new[] { int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value) }).ToList();
    }
}
