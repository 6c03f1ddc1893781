/*
 * Drives the game through Player with scripted commands and checks its printed output. One test
 * starts a server, dumps the screen, drags the mouse and opens the strike tab. It then expects the
 * own ship shown, the enemy at (640, 576) hidden and unit details printed. The other runs without
 * a height map and expects the start to go on with that enemy visible.
 */
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void ServerStartsWithItsOwnShipShownAndTheEnemyBehindTheIslandHidden()
    {
        string output = Player.play("click Canvas/Server", "wait 1", "show",
            "mouse 620 124", "press mouse0", "wait 1", "mouse 660 164", "wait 1", "release mouse0", "wait 1",
            "click Canvas/GUI/Fire/Tabs/Strike", "wait 1", "show", "quit");
        Assert.DoesNotContain("Error", output);
        Assert.DoesNotContain("Exception", output);
        // Only the first screen dump, taken before the drag, is searched for the hidden enemy. The
        // later checks search the whole output.
        string first = output.Substring(0, output.IndexOf("== end of screen"));
        Assert.DoesNotContain("at (640, 576)", first);
        Assert.Contains("Unit Sprites/Units/Navy/player at (640, 144)", first);
        Assert.Contains("Canvas/GUI/Statuses/Status/UnitClass : Luyang", output);
        Assert.Contains("Canvas/GUI/Fire/Strike/Strike(Clone)/Left/Text : LEFT : 14", output);
    }

    [Fact]
    public void ServerStartsOnOpenSeaWhenTheHeightMapIsMissing()
    {
        // The working directory holds only the linked Data folder, so the game cannot find a
        // height map.
        DirectoryInfo directory = Directory.CreateTempSubdirectory();
        Directory.CreateDirectory(directory.FullName + "/Assets/Resources");
        Directory.CreateSymbolicLink(directory.FullName + "/Assets/Resources/Data", Player.sourceDirectory() + "/Assets/Resources/Data");
        using (Player player = new Player(workingDirectory: directory.FullName))
        {
            player.send("click Canvas/Server", "wait 1", "show", "quit");
            player.end();
            string output = player.getOutput();
            Assert.Contains("Height map does not exist", output);
            Assert.DoesNotContain("Exception", output);
            // no island hides the USA
            Assert.Contains("Unit Sprites/Units/Navy/ennemy at (640, 576)", output);
        }
        // The directory is removed recursively only after the player has been disposed.
        directory.Delete(true);
    }
}
