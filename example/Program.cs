using System;
using UnityEngine;

// The start: plays the engine's part for one small level built in code (tests/TestLevel.cs holds
// what the scene and the player's prefab would), runs the player right and jumping for a few
// seconds, and prints what the level counted and where the player and the camera are.
public static class Program
{
    public static void Main()
    {
        Manager manager = TestLevel.Start(new Vector3(0, 0.5f, 0));
        Camera.main.gameObject.AddComponent<CameraController>();
        for (int i = 0; i < 5; i++) Place<Coin>("coin", new Vector3(3 + 2 * i, 0.5f, 0));
        Place<Gem>("gem", new Vector3(14, 0.5f, 0));
        GameObject foe = new GameObject("enemy");
        foe.layer = LayerMask.NameToLayer("ennemy");
        foe.transform.position = new Vector3(-10, 0.5f, 0);
        foe.AddComponent<BoxCollider2D>();
        foe.AddComponent<enemy>();
        GameObject pit = new GameObject("pit");
        pit.tag = "DeathZone";
        pit.transform.position = new Vector3(40, 0.5f, 0);
        pit.AddComponent<BoxCollider2D>().isTrigger = true;

        TestLevel.Input.SetAxis("Horizontal", 1);
        for (int second = 1; second <= 4; second++)
        {
            TestLevel.Input.SetButton("Jump", second == 2);
            Host.RunSeconds(1);
            Print(manager, second);
        }
        Console.WriteLine("coins " + GameData.instance.tempLevel.collectedCoins + "/" + manager.coinTotal
            + ", gems " + GameData.instance.tempLevel.collectedGems + "/" + manager.gemsTotal
            + ", enemies " + manager.enemyTotal + ", engine errors " + Host.errors.Count);
        Environment.Exit(Host.errors.Count == 0 && GameData.instance.tempLevel.collectedCoins > 0 ? 0 : 1);
    }

    static void Place<T>(string name, Vector3 position) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        go.AddComponent<T>();
    }

    static void Print(Manager manager, int second)
    {
        Transform player = manager.player.transform;
        Console.WriteLine("t=" + second + "s player " + player.position + " grounded " + manager.player._states.grounded
            + " camera " + Camera.main.transform.position + " size " + Camera.main.orthographicSize);
    }
}
