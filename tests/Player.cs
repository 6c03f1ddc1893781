using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

// Runs a program of the repository (the player, the master server) in a process of its own, with src/ as its working directory.
public class Player : IDisposable
{
    public const string MasterServer = "127.0.0.1:49610";
    private readonly Process process;
    private readonly StringBuilder output = new StringBuilder();

    public Player(string program = "UnityPlayer", string masterServer = MasterServer, string arguments = "")
    {
        string dll = System.IO.Path.Combine(AppContext.BaseDirectory, program + ".dll");
        ProcessStartInfo start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", "\"" + dll + "\" " + arguments);
        start.WorkingDirectory = sourceDirectory();
        start.Environment["MASTER_SERVER"] = masterServer;
        start.RedirectStandardInput = true;
        start.RedirectStandardOutput = true;
        start.UseShellExecute = false;
        process = Process.Start(start);
        process.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
        process.BeginOutputReadLine();
    }

    // Plays the lines and returns all that the player printed until it ended
    public static string play(params string[] lines)
    {
        using (Player player = new Player())
        {
            player.send(lines);
            player.end();
            return player.getOutput();
        }
    }

    public void send(params string[] lines)
    {
        foreach (string line in lines) process.StandardInput.WriteLine(line);
        process.StandardInput.Flush();
    }

    public void end()
    {
        process.StandardInput.Close();
        if (!process.WaitForExit(300000)) process.Kill();
        process.WaitForExit();
    }

    // Waits until the output holds the text, and answers whether it came
    public bool waitFor(string text, int seconds = 120)
    {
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

    private static string sourceDirectory()
    {
        DirectoryInfo directory = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(System.IO.Path.Combine(directory.FullName, "NavalGame.slnx"))) directory = directory.Parent;
        return System.IO.Path.Combine(directory.FullName, "src");
    }
}
