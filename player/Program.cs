using System;
using System.IO;
using Agenda.Scenes;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

/// <summary>
/// The start: registers the scenes, loads scene 0 and plays the commands read from standard input, or
/// from the file given as the first argument.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        SceneList.Register();
        SceneManager.LoadScene(0);
        Engine.Step();
        using (TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In)
        {
            CommandPlayer.Run(input);
        }
    }
}
