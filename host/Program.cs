using System;
using BrameTo;
using BrameToUtil;
using UnityEngine;

/// <summary>
/// The start: builds the scene that the game expects and hands over to the player.
/// </summary>
public static class Program
{
    public static void LoadScene()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<TTCameraSizeFitter>();

        GameObject game = new GameObject("GameManager");
        game.AddComponent<GameManager>();
        game.AddComponent<DoOnMainThread>();
        game.AddComponent<GameAnalyticsObject>();
        Engine.RunFrame();
    }

    public static void Main()
    {
        Console.InputEncoding = System.Text.Encoding.UTF8;
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        LoadScene();
        Player.Run(Console.In, Console.Out);
    }
}
