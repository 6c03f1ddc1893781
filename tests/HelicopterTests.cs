/*
 * Plays one server game in a player process from a scripted list of input lines, then checks the
 * helicopter cycle in what the game prints. Player.play sends every line, closes the input and
 * returns the whole output. Each "show" prints a screen opening with "== screen", so the seven
 * shows in the script are the seven screens indexed below. The script selects the own ship,
 * prepares two Z-9 from storage and raises the game speed. It then launches from Ready, selects
 * and moves the helicopter, orders it to land and reselects the ship.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class HelicopterTests
{
    [Fact]
    public void HelicopterIsPreparedLaunchedMovedAndLandsBackOnItsShip()
    {
        const string launch = "Canvas/GUI/Launch&Command/";
        const string storage = launch + "Storage/Multiple(Clone)/";
        // Clicks Server, then drags a left-button rectangle from (620, 124) to (660, 164) to
        // select the own ship. It raises the loadout number to 2 with +, then clicks Stepup and
        // hovers it for twelve frames so that its tooltip is on the next screen.
        List<string> lines = new List<string> { "click Canvas/Server", "wait 1",
            "mouse 620 124", "press mouse0", "wait 1", "mouse 660 164", "wait 1", "release mouse0", "wait 1",
            "click " + launch + "Tabs/Storage", "wait 1", "choose " + storage + "Loadout 1", "click " + storage + "Number/+", "wait 1", "show",
            "click " + storage + "Stepup", "wait 2", "enter " + storage + "Stepup", "wait 12", "show", "exit " + storage + "Stepup",
            "click " + launch + "Tabs/Deck", "wait 1", "show" };
        // Nineteen SpeedUp presses, a frame apart, raise the game speed before the long waits that
        // follow.
        for (int i = 0; i < 19; i++) lines.AddRange(new[] { "button SpeedUp", "wait 1" });
        lines.AddRange(new[] { "wait 40", "click " + launch + "Tabs/Ready", "wait 1", "show",
            "click " + launch + "Ready/Single(Clone)/Launch", "wait 1", "click " + launch + "Tabs/InFlight", "wait 1", "show",
            // flies 30 km east of the ship (screen x 662), select it alone and move it
            "wait 400", "mouse 658 140", "press mouse0", "wait 1", "mouse 666 148", "wait 1", "release mouse0", "wait 1",
            "mouse 700 200", "press mouse1", "wait 1", "release mouse1", "wait 1", "show",
            "click " + launch + "Tabs/Command", "wait 1", "click " + launch + "Command/Land(Clone)", "wait 460",
            "mouse 620 124", "press mouse0", "wait 1", "mouse 660 164", "wait 1", "release mouse0", "wait 1",
            "click " + launch + "Tabs/Ready", "wait 1", "show", "quit" });
        string output = Player.play(lines.ToArray());
        Assert.DoesNotContain("Error", output);
        Assert.DoesNotContain("Exception", output);
        Assert.DoesNotContain("cannot do", output);
        // Skip(1) drops the text printed before the first screen, so screens[0] is the first show.
        string[] screens = output.Split("== screen").Skip(1).ToArray();
        Assert.Equal(7, screens.Length);

        Assert.Contains(storage + "Name : Z-9", screens[0]);
        Assert.Contains(storage + "Left/Text : LEFT : 2", screens[0]);
        Assert.Contains(storage + "Number/Display/Text : 2", screens[0]);
        Assert.Contains("The 2 Z-9 will be prepared ASAP !", output);
        Assert.Contains(storage + "Left/Text : LEFT : 0", screens[1]);
        Assert.Contains("Canvas/ToolTip(Clone)/Text : NOT ENOUGH VEHICLE", screens[1]);
        Assert.Equal(2, Regex.Matches(screens[2], "Deck/Single\\(Clone\\)/Loadout/Text : Light").Count);
        Assert.Equal(2, Regex.Matches(screens[3], "Ready/Single\\(Clone\\)/Loadout/Text : Light").Count);

        Assert.Contains("Taking off Sir !", output);
        Assert.Contains(launch + "InFlight/InFlight(Clone)/Name : Z-9", screens[4]);
        Assert.Contains("Unit Sprites/Units/Planes/player at (640, 144)", screens[4]);

        // the selected helicopter, its loaded missile and its new path
        Assert.Contains("Canvas/GUI/Statuses/Status/UnitClass : Z-9", screens[5]);
        // Carriage returns are removed so that the "\n" between the weapon's Name and Num lines
        // matches whatever line ending the process wrote.
        Assert.Contains("Weapon(Clone)/Name : YJ-83\nText Canvas/GUI/ModulesStates/Weapons/Template1/List1/Weapon(Clone)/Num : 1", screens[5].Replace("\r", ""));
        // The path starts at the helicopter's position and ends at the right-click point (700,
        // 200).
        Assert.Matches("Unit Sprites/Units/Planes/player at \\(662, 144\\)\\s+Line Direction : [^\\n]*\\s+Line Path : \\(662, 144\\) -> [^\\n]*-> \\(700, 200\\)", screens[5]);
        Assert.Contains(launch + "Command/Land(Clone)/Label : LAND", screens[5]);

        Assert.Contains("We will land ASAP Sir !", output);
        Assert.Contains("A Z-9 has landed on a Luyang", output);
        Assert.DoesNotContain("Units/Planes", screens[6]);
        Assert.Contains("Canvas/GUI/Statuses/Status/UnitClass : Luyang", screens[6]);
        Assert.Equal(2, Regex.Matches(screens[6], "Ready/Single\\(Clone\\)/Name : Z-9").Count);
    }
}
