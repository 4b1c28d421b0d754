using System;
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>
/// Tests that talk over IPC share this collection, so that no two of them serve a port at once.
/// </summary>
[CollectionDefinition("IPC", DisableParallelization = true)]
public class IpcCollection { }

/// <summary>
/// Runs a stand-in from stubs/ as a child process until disposed.
/// </summary>
sealed class StandIn : IDisposable
{
    readonly Process process;

    public StandIn(string name)
    {
        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".exe");
        ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\"");
        start.UseShellExecute = false;
        start.RedirectStandardOutput = true;
        process = Process.Start(start);
        string line = process.StandardOutput.ReadLine();
        Assert.True(line != null && line.Contains("listening"), name + " did not start: " + line);
    }

    public void Dispose()
    {
        process.Kill();
        process.WaitForExit();
    }
}
