using System;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part. It registers the scenes, loads the first one, then turns
/// each line of standard input into input (see Player) and runs frames; at the end of the input
/// it runs on until the game waits for the player.
/// </summary>
public static class Program {

    public static void Main() {
        Engine.Reset();
        Scenes.Register();
        Engine.LoadScene(Scenes.First);
        string line;
        while ((line = Console.In.ReadLine()) != null) {
            Player.Run(line);
        }
        Player.RunUntilIdle();
    }
}

/// <summary>
/// The game's scenes, as code that builds what each scene file would hold.
/// </summary>
public static class Scenes {

    public const string Welcome = "欢迎界面";
    public const string Loading = "loading";
    public const string Main = "主场景";
    public const string First = Welcome;

    public static void Register() {
        Engine.RegisterScene(Welcome, WelcomeScene.Build);
        Engine.RegisterScene(Loading, WelcomeScene.BuildLoading);
        Engine.RegisterScene(Main, MainScene.Build);
    }
}
