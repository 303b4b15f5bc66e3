using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: registers the scenes and prefabs, loads scene 0 (or the scene named by the first
/// argument) and runs frames, doing each line of standard input as a typed command.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        SceneSetups.RegisterAll();
        if (args.Length > 0) SceneManager.LoadScene(args[0]); else SceneManager.LoadScene(0);
        Engine.Step();

        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        while (!Engine.QuitRequested && !lines.IsCompleted)
        {
            if (lines.TryTake(out string command, (int)(Engine.FrameTime * 1000)))
                Commands.Execute(command);
            else
                Engine.Step();
        }
        // The end of input is the window closing: the game quits as `quit` does.
        if (!Engine.QuitRequested) Application.Quit();
    }
}
