using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

// Runs a program of the repository (the player, the master server) in a process of its own, with src/ as its working directory.
public class Player : IDisposable
{
    public const string MasterServer = "127.0.0.1:49610";
    private readonly Process process;
    private readonly StringBuilder output = new StringBuilder();

    public Player(string program = "UnityPlayer", string masterServer = MasterServer, string arguments = "", string workingDirectory = null)
    {
        string dll = System.IO.Path.Combine(AppContext.BaseDirectory, program + ".dll");
        // Falls back to dotnet on the PATH when DOTNET_HOST_PATH is not set.
        ProcessStartInfo start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", "\"" + dll + "\" " + arguments);
        start.WorkingDirectory = workingDirectory ?? sourceDirectory();
        // The master server address is handed to the program in MASTER_SERVER.
        start.Environment["MASTER_SERVER"] = masterServer;
        start.RedirectStandardInput = true;
        start.RedirectStandardOutput = true;
        start.UseShellExecute = false;
        process = Process.Start(start);
        // The handler runs on another thread, so output is locked. A null line marks the end of
        // the stream.
        process.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
        process.BeginOutputReadLine();
    }

    // Plays the lines (each part a line or an array of lines) and returns all that the player printed until it ended
    public static string play(params object[] parts)
    {
        using (Player player = new Player())
        {
            foreach (object part in parts)
            {
                // Parts must be a string or a string[]: anything else throws on the cast.
                if (part is string) player.send((string)part);
                else player.send((string[])part);
            }
            player.end();
            return player.getOutput();
        }
    }

    public static string[] rightClick(int x, int y)
    {
        return new[] { "mouse " + x + " " + y, "press mouse1", "wait 1", "release mouse1" };
    }

    public static string[] repeat(int times, params string[] lines)
    {
        return Enumerable.Repeat(lines, times).SelectMany(l => l).ToArray();
    }

    public void send(params string[] lines)
    {
        foreach (string line in lines) process.StandardInput.WriteLine(line);
        process.StandardInput.Flush();
    }

    public void end()
    {
        // Closing input ends the lines to play. After five minutes the process is killed.
        process.StandardInput.Close();
        if (!process.WaitForExit(300000)) process.Kill();
        // Without a timeout, this also waits until the redirected output has all been read.
        process.WaitForExit();
    }

    // Waits until the program has ended by itself, and answers whether it did
    public bool hasEnded(int seconds)
    {
        return process.WaitForExit(seconds * 1000);
    }

    // Waits until the output holds the text, and answers whether it came
    public bool waitFor(string text, int seconds = 120)
    {
        // Ten checks a second.
        for (int i = 0; i < seconds * 10; i++)
        {
            if (getOutput().Contains(text)) return true;
            Thread.Sleep(100);
        }
        return false;
    }

    public string getOutput()
    {
        lock (output) return output.ToString();
    }

    public void Dispose()
    {
        if (!process.HasExited) process.Kill();
        process.Dispose();
    }

    public static string sourceDirectory()
    {
        DirectoryInfo directory = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(System.IO.Path.Combine(directory.FullName, "NavalGame.slnx"))) directory = directory.Parent;
        return System.IO.Path.Combine(directory.FullName, "src");
    }
}
