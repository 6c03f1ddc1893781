/*
 * Runs a master server and two players as separate processes, all pointed at a master address on a
 * free loopback port. It checks that a client finds the listed server game through the master,
 * joins it, receives its units, gets its own move back and is disconnected when the server quits.
 * Input reaches each process as lines on standard input, and a game only advances through the
 * frames it is told to wait. For that reason playUntil keeps both players stepping while it polls
 * the client's output.
 */
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Net.Sockets;
using Xunit;

public class MultiplayerTests
{
    [Fact]
    public void ClientJoinsTheListedServerAndItsMoveComesBack()
    {
        // freePort lets the system pick a loopback port, and each Player passes this address to
        // its process through MASTER_SERVER.
        string master = "127.0.0.1:" + freePort();
        using (Player masterServer = new Player("MasterServer", master))
        {
            Assert.True(masterServer.waitFor("Master server listening"));
            using (Player server = new Player("UnityPlayer", master))
            using (Player client = new Player("UnityPlayer", master))
            {
                server.send("click Canvas/Server");
                Assert.True(playUntil(server, "Connected to master server"));
                Assert.True(masterServer.waitFor("Game server at"));
                // the server's game has started (its map built) before the client asks to join
                server.send("wait 1", "show");
                Assert.True(server.waitFor("== end of screen"));
                // Passing the server as the other player keeps its game running frames while the
                // client connects.
                Assert.True(playUntil(client, "Connected to master server", 1, server));
                client.send("click Canvas/Client");
                Assert.True(playUntil(client, "Game server available at", 1, server));
                client.send("choose Canvas/Panel/List/ServerInfo(Clone)/Country 0", "click Canvas/Panel/List/ServerInfo(Clone)/Connect");
                Assert.True(playUntil(client, "Connected to server", 1, server));
                Assert.True(playUntil(client, "Stored units created", 1, server));
                client.send("wait 20", "mouse 620 556", "press mouse0", "wait 1", "mouse 660 596", "wait 1", "release mouse0", "wait 1",
                    "click Canvas/GUI/Fire/Tabs/Strike", "button Pause", "wait 1", "mouse 760 620", "press mouse1", "wait 1", "release mouse1");
                // Waits until the text has appeared four times in the client's whole output.
                Assert.True(playUntil(client, "New path & pos received", 4, server));
                client.send("wait 100", "show");
                Assert.True(client.waitFor("== end of screen"));
                string output = client.getOutput();
                Assert.Equal(3, Regex.Matches(output, "Deployed unit created").Count);
                Assert.Contains("UnitClass : Arleigh Burke", output);
                Assert.Contains("Strike(Clone)/Left/Text : LEFT : 14", output);
                Assert.Matches("Unit Sprites/Units/Navy/player at \\(640, 576\\)\\s+Line Direction .*\\s+Line Path ", output);
                Assert.Contains("Info/Canvas/Text(Clone) : Speed : ", output);
                // the server player quits: the client is disconnected and ends
                server.send("quit");
                // A long wait keeps the client running frames, so it is still playing when the
                // server leaves and can report the lost connection.
                client.send("wait 1000000");
                Assert.True(client.waitFor("Disconnected from server"));
                Assert.True(client.hasEnded(30));
            }
        }
    }

    // Plays a few frames on the player (and the other) again and again, as users wait watching the screen, until the text has come that many times
    private static bool playUntil(Player player, string text, int count = 1, Player other = null)
    {
        // At most 600 rounds, each of five frames and a 100 ms sleep, so roughly a minute passes
        // before it gives up with false.
        for (int i = 0; i < 600; i++)
        {
            player.send("wait 5");
            other?.send("wait 5");
            Thread.Sleep(100);
            // Counts matches over all output so far, including any from before the call;
            // Regex.Escape makes the text match literally.
            if (Regex.Matches(player.getOutput(), Regex.Escape(text)).Count >= count) return true;
        }
        return false;
    }

    private static int freePort()
    {
        using (UdpClient socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
        {
            return ((IPEndPoint)socket.Client.LocalEndPoint).Port;
        }
    }
}
