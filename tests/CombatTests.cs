using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Strikes, missile rules, self-defence, detection, EMCON and the displays, played as China (the server player). The enemy is seen over the island by the Z-9 the Luyang launches;
// an enemy that attacks the Luyang is the Arleigh Burke, selected with a rectangle and given its orders as the code allows.
public class CombatTests
{
    private const string status = "Canvas/GUI/Statuses/Status/";
    private const string strike = "Canvas/GUI/Fire/Strike/Strike(Clone)/";
    private const string toolTip = "Text Canvas/ToolTip(Clone)/Text";
    private const string info = "Text Unit(Clone)/Info/Canvas/Text(Clone) : ";
    private const string vls = "Text Canvas/GUI/ModulesStates/Weapons/Template1/List1/Weapon(Clone)/";
    private const string ciwsAmmo = "Text Canvas/GUI/ModulesStates/Weapons/Template2/Text1 : ";
    private const string japan = "Sprites/Units/Navy/{0} at (1144, 360)";
    private const string usa = "Unit Sprites/Units/Navy/ennemy at (640, 576)";

    [Fact]
    public void StrikeMissilesLeaveOneByOneFlyToTheEnemyShipHitAndSinkIt()
    {
        string output = Player.play(start(), "show",
            "click Canvas/GUI/Fire/Tabs/Strike", "enter " + strike + "FireButton", "wait 11", "show",
            "click " + strike + "FireButton",
            ctrlRightClick(700, 100), "wait 1", "show",
            Player.rightClick(1144, 360), "wait 1", "show",
            Player.rightClick(640, 144), "wait 1", "show",
            launchHelicopter(),
            Player.rightClick(640, 576), "wait 1", Player.repeat(13, "click " + strike + "Number/+"), "wait 1",
            Player.repeat(2, "click " + strike + "Number/-"), "wait 1", "show",
            "click " + strike + "FireButton", "wait 2", "show", "wait 12", "show",
            "click " + strike + "FireButton", "wait 3", "show",
            "wait 950", "show");
        // There are ten "show" lines above. This count must match them, or every index below
        // points at another screen.
        List<string> screens = checkedScreens(output, 10);
        // only the first tab's panel shown until the Strike tab is clicked
        Assert.Contains("Canvas/GUI/Fire/SAM/SAM(Clone)/Name : HQ-16", screens[0]);
        Assert.DoesNotContain(strike, screens[0]);
        Assert.DoesNotContain("Canvas/GUI/Fire/CIWS/", screens[0]);
        // Removing the first screen shifts every index below by one, so screens[0] from here on is
        // the screen shown after "wait 11".
        screens.RemoveAt(0);
        // each refusal of canFireMessage in the fire button's tooltip, and the button disabled
        Assert.Contains(strike + "Left/Text : LEFT : 14", screens[0]);
        Assert.Contains(toolTip + " : NO TARGET", screens[0]);
        // Show prints no such line, so this is looked for in the whole output, not in a screen.
        Assert.Contains("Player: " + strike + "FireButton is not interactable", output);
        Assert.Contains(toolTip + " : CAN ONLY BE LAUNCHED AT A DIRECT TARGET", screens[1]);
        Assert.Contains(toolTip + " : NOT ENOUGH RANGE", screens[2]);
        Assert.Contains(toolTip + " : NO FRIENDLY FIRE", screens[3]);
        // the enemy ship seen over the island as target: the fire button can fire the number chosen
        Assert.Contains(usa, screens[4]);
        Assert.DoesNotContain(toolTip, screens[4]);
        Assert.Contains(strike + "Number/Text : 12", screens[4]);
        Assert.Contains("Log message : The 12 YJ-83 will be fired ASAP !", output);
        // they leave the launcher one by one (a second each, a frame at x20)
        Assert.Contains(strike + "Left/Text : LEFT : 2", screens[5]);
        // The Z-9 is also a Planes/player sprite. Two frames after the fire click, at a second a
        // frame, about two YJ-83 have left.
        Assert.InRange(count(screens[5], "Unit Sprites/Units/Planes/player"), 2, 4);
        // 12 YJ-83 plus the Z-9 make 13.
        Assert.Equal(13, count(screens[6], "Unit Sprites/Units/Planes/player"));
        // The second fire click launches the last 2 of the 14.
        Assert.Contains(strike + "Left/Text : LEFT : 0", screens[7]);
        Assert.Contains(toolTip + " : NOT ENOUGH AMMO", screens[7]);
        // hits damage the ship: the second destroys its hull, and the ship
        string sinking = output.Substring(0, output.IndexOf("Log message : A Arleigh Burke has been destroyed"));
        // The text before the sinking is passed as the message, so a failure shows it.
        Assert.True(count(sinking, "Log message : A YJ-83 hit a Arleigh Burke") >= 2, sinking);
        Assert.DoesNotContain(usa, screens[8]);
        // the sunk ship's modules left the game with it
        Assert.DoesNotContain("Null parent for missile controller", output);
    }

    [Fact]
    public void MissileCrashesWhenItLosesItsTargetAndGpsMissileRetargetsWhenItsRadarComesOnNearItsDestination()
    {
        string output = Player.play(start(), launchHelicopter(),
            Player.rightClick(640, 576), "wait 1", "click Canvas/GUI/Fire/Tabs/Strike", "click " + strike + "FireButton",
            // the Arleigh Burke fires a Harpoon (GPS) at a position 20 km south of the Luyang
            select(620, 556, 660, 596), "click Canvas/GUI/Fire/Tabs/Strike", ctrlRightClick(640, 130), "wait 1",
            "click " + strike + "FireButton", "wait 1",
            // the Luyang's radars off: China keeps its passive ESM only
            select(620, 124, 650, 164), "click " + status + "ButtonEMCON", "wait 300",
            // the Z-9's radar off: the enemy ship is no longer seen
            select(658, 140, 666, 148), "show", "click " + status + "ButtonEMCON", "wait 3", "show",
            Player.repeat(45, "wait 10", "show"));
        // Two screens before the repeat, then 45 from it.
        List<string> screens = checkedScreens(output, 47);
        Assert.Contains(status + "UnitClass : Z-9", screens[0]);
        Assert.Contains(usa, screens[0]);
        Assert.DoesNotContain(usa, screens[1]);
        // IndexOf gives -1 when the crash is never logged, so this also fails if it is missing.
        Assert.True(output.IndexOf("Log message : A YJ-83 lost its target and crashed") > output.IndexOf("UnitClass : Z-9"));
        // the Harpoon, radar off, is unseen until it turns its radar on within 50 km of its destination
        int seen = screens.FindIndex(2, s => s.Contains("Unit Sprites/Units/Planes/ennemy"));
        // Each screen from index 2 comes 10 frames after the one before.
        Assert.True(seen > 10, "seen at screen " + seen);
        // If the Harpoon is not drawn at x 640, the match fails and int.Parse throws on the empty
        // group.
        int y = int.Parse(Regex.Match(screens[seen], "Planes/ennemy at \\(640, (\\d+)\\)").Groups[1].Value);
        // The Z-9 at 30 km shows 22 px from the ship, so 50 km is about 37 px. Counted from the
        // destination at y 130, that is about y 167. The Harpoon is first seen between there and
        // the Luyang at y 144.
        Assert.InRange(y, 144, 166);
        // then takes the closest enemy as target: only so can it hit
        Assert.Contains("Log message : A Harpoon hit a Luyang", output);
        Assert.DoesNotContain("Log message : A Harpoon lost its target", output);
    }

    [Fact]
    public void SalvoButtonSetsTheAntiMissilesAnsweringEachIncomingMissileAndTheCiwsTakesTheRest()
    {
        string output = Player.play(start(),
            // a position target does not keep the anti-missiles from answering
            ctrlRightClick(700, 100), "click Canvas/GUI/Fire/Tabs/SAM", "click Canvas/GUI/Fire/SAM/SAM(Clone)/Numbers/2",
            launchHelicopter(),
            // the Arleigh Burke fires 4 Harpoons at the Luyang's position
            select(620, 556, 660, 596), "click Canvas/GUI/Fire/Tabs/Strike", ctrlRightClick(640, 130),
            Player.repeat(3, "click " + strike + "Number/+"), "wait 1", "click " + strike + "FireButton", "wait 1",
            select(620, 124, 650, 164), "click Canvas/GUI/ModulesStates/Tabs/Weapons", "click Canvas/GUI/Fire/Tabs/CIWS",
            "wait 580", "show", "wait 117",
            // the last Harpoon 20 km away: back to x1, where the CIWS rounds fly longer than a frame
            Player.repeat(19, "button SpeedDown", "wait 1"), Player.repeat(55, "wait 10", "show"));
        // One screen before the repeat, then 55.
        List<string> screens = checkedScreens(output, 56);
        Assert.Contains(vls + "Name : HQ-16", screens[0]);
        Assert.Contains(vls + "Num : 6", screens[0]);
        Assert.Contains(ciwsAmmo + "1500 / 1500", screens[0]);
        // two HQ-16 for each of 3 Harpoons: none left for the 4th
        Assert.Equal(6, count(output, "Log message : A HQ-16 "));
        Assert.DoesNotContain(vls + "Name : HQ-16", screens[55]);
        // Everything printed before the CIWS label first reads FIRING.
        string beforeCiws = output.Substring(0, output.IndexOf("Text Canvas/GUI/Fire/CIWS/CIWS(Clone)/Firing/Label : FIRING"));
        Assert.Equal(3, count(beforeCiws, "Log message : A Harpoon has been destroyed"));
        // the CIWS fires at the 4th, its ammunition falls, its rounds hit after their flight time and destroy it
        Assert.Contains(ciwsAmmo + "1500 / 1500", screens[1]);
        string firstHit = output.Substring(0, output.IndexOf("Log message : A CIWS round hit a Harpoon"));
        // 1[0-4]\d\d means 1000 to 1499: rounds were fired before the first hit.
        Assert.Matches(Regex.Escape(ciwsAmmo) + "1[0-4]\\d\\d / 1500", firstHit);
        Assert.Matches("Log message : A CIWS round hit a Harpoon(.|\\n)*Log message : A Harpoon has been destroyed", output);
        Assert.Matches(Regex.Escape(ciwsAmmo) + "1[0-4]\\d\\d / 1500", screens[55]);
        Assert.DoesNotContain("Log message : A Harpoon hit a Luyang", output);
    }

    [Fact]
    public void RadarsShowWhatTheyReachOverTheSeaAndWhatChinaCannotSeeIsHiddenUnselectedAndNoLongerATarget()
    {
        // No start() here, so the first screen shows the game before anything is selected.
        string output = Player.play("click Canvas/Server", "wait 1", "show",
            select(620, 124, 650, 164), Player.rightClick(1144, 360), select(620, 124, 1164, 380), "wait 1", "show",
            "click " + status + "ButtonEMCON", "wait 2", "show",
            "click " + status + "ButtonEMCON", "wait 2", "show",
            "click " + status + "ButtonEMCON", launchHelicopter(), "show",
            "mouse 1144 360", "wait 2", "show");
        List<string> screens = checkedScreens(output, 6);
        // the radar sees Japan; the island hides the USA
        Assert.Contains(string.Format(japan, "ennemy"), screens[0]);
        // Only the position is matched, so neither the sprite nor a line may reach it.
        Assert.DoesNotContain("at (640, 576)", screens[0]);
        // Japan targeted and selected with the own ship
        Assert.Contains("Line Target : (640, 144) -> (1144, 360)", screens[1]);
        Assert.Contains(info + "Kongo", screens[1]);
        // radars off: Japan unseen, hidden, unselected and no longer the target
        Assert.DoesNotContain("(1144, 360)", screens[2]);
        Assert.DoesNotContain(info + "Kongo", screens[2]);
        Assert.Contains(status + "UnitClass : Luyang", screens[2]);
        // radars on: seen again, but neither selected nor targeted any more
        Assert.Contains(string.Format(japan, "ennemy"), screens[3]);
        Assert.DoesNotContain(info + "Kongo", screens[3]);
        Assert.DoesNotContain("Line Target", screens[3]);
        // radars off, the Z-9's radar aloft: the USA seen over the island, Japan too far to be more than known
        Assert.Contains(usa, screens[4]);
        Assert.Contains(string.Format(japan, "unknown"), screens[4]);
        // The ???? info only appears once the mouse is over the unit, in the next screen.
        Assert.DoesNotContain(info + "????", screens[4]);
        Assert.Contains(info + "????", screens[5]);
    }

    [Fact]
    public void EmconTurnsTheRadarsOffAndOnAndAsksFirstWhenMissilesAreUnderControl()
    {
        string output = Player.play(start(), launchHelicopter(),
            select(620, 556, 660, 596), "click Canvas/GUI/Fire/Tabs/Strike", ctrlRightClick(640, 130),
            "click " + strike + "Number/+", "wait 1", "click " + strike + "FireButton", "wait 1",
            select(620, 124, 650, 164),
            "click " + status + "ButtonEMCON", "wait 2", "show",
            "click " + status + "ButtonEMCON", "wait 2", "show",
            // an HQ-16 in flight against the Harpoons
            "wait 614", "show",
            "click " + status + "ButtonEMCON", "show",
            "click Canvas/PopUp/No", "wait 1", "show",
            "click " + status + "ButtonEMCON", "click Canvas/PopUp/Yes", "wait 1", "show",
            "click " + status + "ButtonEMCON", "wait 2", "show");
        List<string> screens = checkedScreens(output, 7);
        const string popUp = "Text Canvas/PopUp/Message : ";
        // no missile under control: straight off (Japan then only known by the Z-9), and on
        Assert.DoesNotContain(popUp, screens[0]);
        Assert.Contains(string.Format(japan, "unknown"), screens[0]);
        Assert.Contains(string.Format(japan, "ennemy"), screens[1]);
        // an HQ-16 under control: the pop-up asks first
        Assert.True(count(screens[2], "Unit Sprites/Units/Planes/player") >= 2, screens[2]);
        Assert.Contains(popUp, screens[3]);
        Assert.Contains(string.Format(japan, "ennemy"), screens[3]);
        // No: nothing changes
        Assert.DoesNotContain(popUp, screens[4]);
        Assert.Contains(string.Format(japan, "ennemy"), screens[4]);
        // Only what came before screen 4 counts, since the Yes click later does log the loss.
        Assert.DoesNotContain("lost its guidance", beforeScreen(output, 4));
        // Yes: radars and missile control off, the HQ-16 crashes without its guidance
        Assert.DoesNotContain(popUp, screens[5]);
        Assert.Contains(string.Format(japan, "unknown"), screens[5]);
        Assert.Contains("Log message : A HQ-16 lost its guidance and crashed", output);
        // on again, without asking
        Assert.DoesNotContain(popUp, screens[6]);
        Assert.Contains(string.Format(japan, "ennemy"), screens[6]);
    }

    [Fact]
    public void RadarButtonShowsTheCoverageOfEachWorkingRadarAndEnteringAFireOrLaunchButtonItsRange()
    {
        string output = Player.play(start(),
            "click " + status + "ButtonDisplayRadar", "wait 1", "show",
            "click " + status + "ButtonEMCON", "wait 1", "show",
            "click " + status + "ButtonEMCON", "wait 1", "show",
            "click " + status + "ButtonDisplayRadar", "wait 1", "show",
            "click Canvas/GUI/Fire/Tabs/Strike", "enter " + strike + "FireButton", "wait 1", "show",
            "exit " + strike + "FireButton", "wait 1", "show",
            "click Canvas/GUI/Launch&Command/Tabs/Storage",
            "enter Canvas/GUI/Launch&Command/Storage/Multiple(Clone)/Stepup", "wait 1", "show",
            "exit Canvas/GUI/Launch&Command/Storage/Multiple(Clone)/Stepup", "wait 1", "show");
        List<string> screens = checkedScreens(output, 8);
        // the ship's one radar, while it works
        Assert.Equal(1, count(screens[0], "Mesh "));
        Assert.Contains("Mesh Search radar : ", screens[0]);
        Assert.DoesNotContain("Mesh ", screens[1]);
        Assert.Contains("Mesh Search radar : ", screens[2]);
        Assert.DoesNotContain("Mesh ", screens[3]);
        // the YJ-83's range, then the Z-9's
        Assert.Equal(1, count(screens[4], "Mesh "));
        Assert.DoesNotContain("Mesh ", screens[5]);
        Assert.Equal(1, count(screens[6], "Mesh "));
        Assert.DoesNotContain("Mesh ", screens[7]);
    }

    // The server game, the own ship selected
    private static string[] start()
    {
        return new[] { "click Canvas/Server", "wait 1" }.Concat(select(620, 124, 650, 164)).ToArray();
    }

    // Prepares and launches the own ship's Z-9 at x20: aloft, its radar sees over the island
    private static string[] launchHelicopter()
    {
        // 19 SpeedUp steps take the game from x1 to x20.
        return new[] { "click Canvas/GUI/Launch&Command/Tabs/Storage", "click Canvas/GUI/Launch&Command/Storage/Multiple(Clone)/Stepup" }
            .Concat(Player.repeat(19, "button SpeedUp", "wait 1"))
            .Concat(new[] { "wait 10", "click Canvas/GUI/Launch&Command/Tabs/Ready", "wait 1",
                "click Canvas/GUI/Launch&Command/Ready/Single(Clone)/Launch", "wait 40" }).ToArray();
    }

    private static string[] select(int x0, int y0, int x1, int y1)
    {
        // Each step of the drag gets a frame of its own.
        return new[] { "mouse " + x0 + " " + y0, "press mouse0", "wait 1", "mouse " + x1 + " " + y1, "wait 1", "release mouse0", "wait 1" };
    }

    private static string[] ctrlRightClick(int x, int y)
    {
        // Control is held only around the right click.
        return new[] { "press LeftControl" }.Concat(Player.rightClick(x, y)).Concat(new[] { "release LeftControl" }).ToArray();
    }

    // The screens shown, after checking that the game ran without error
    private static List<string> checkedScreens(string output, int expected)
    {
        // Any exception anywhere in the output fails the test, whatever the screens show.
        Assert.DoesNotContain("Exception", output);
        Assert.DoesNotContain("Player: cannot do", output);
        // With Singleline, . matches line ends. The lazy .*? stops each screen at its own end
        // line. \r? accepts Windows line ends.
        List<string> screens = Regex.Matches(output, "== screen, frame \\d+\\r?\\n(.*?)== end of screen", RegexOptions.Singleline)
            .Select(m => m.Groups[1].Value).ToList();
        Assert.Equal(expected, screens.Count);
        return screens;
    }

    // What the player printed before its n-th screen (from 0)
    private static string beforeScreen(string output, int n)
    {
        // Throws if fewer than n + 1 screens were printed.
        return output.Substring(0, Regex.Matches(output, "== screen, frame ")[n].Index);
    }

    private static int count(string text, string part)
    {
        // Escaped, so the parentheses and dots in paths match literally.
        return Regex.Matches(text, Regex.Escape(part)).Count;
    }
}
