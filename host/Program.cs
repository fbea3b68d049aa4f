// The start: does the engine's part and no more. It loads the boot scene "GameMobile" from the
// layout table, runs the frames at the application's frame rate, and takes the player's input on
// stdin, a command a line (see UnityEngine.EngineConsole); it ends on `quit` or at the end of input.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main() => Run(Console.In, Console.Out);

    public static int Run(TextReader input, TextWriter output)
    {
        var commands = new BlockingCollection<string>();
        new Thread(() =>
        {
            for (string line; (line = input.ReadLine()) != null;) commands.Add(line);
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();

        System.Reflection.Assembly.Load("Client"); // the game's scripts, as Unity loads Assembly-CSharp
        SceneManager.LoadScene("GameMobile");
        var waitUntil = 0.0;
        var clock = Stopwatch.StartNew();
        while (!Application.QuitRequested)
        {
            var frameStart = clock.Elapsed.TotalSeconds;
            EngineLoop.Frame();
            if (frameStart >= waitUntil && commands.TryTake(out var command))
            {
                output.WriteLine("> " + command);
                var wait = EngineConsole.Execute(command, output);
                if (wait < 0) break;
                waitUntil = clock.Elapsed.TotalSeconds + wait;
            }
            else if (frameStart >= waitUntil && commands.IsCompleted) break;
            var rest = 1.0 / Math.Max(1, Application.targetFrameRate) - (clock.Elapsed.TotalSeconds - frameStart);
            if (rest > 0) Thread.Sleep(TimeSpan.FromSeconds(rest));
        }
        output.Flush();
        return 0;
    }
}
