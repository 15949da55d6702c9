/*
 * Wraps one game launch for the tests. The constructor can wipe the device directory, sends
 * console output into a buffer, and builds a Host over an optional shared Server. Do then feeds
 * typed command lines to that host. Static helpers find scene objects by name. Dispose restores
 * the console and fails the test if Player counted any exceptions, listing the logged error lines
 * as the message.
 */
using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// 引擎替身是全局状态，测试逐个运行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A launch of the game through the start's scene, server stand-in and typed commands.</summary>
public sealed class Game : IDisposable
{
    public const string Phone = "/storage/emulated/0/Android/data/com.example.quickspot";
    public readonly Host host;
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    /// <summary>newDevice wipes what the phone keeps (PlayerPrefs, cached pictures).</summary>
    public Game(int loginType = 1, Server server = null, bool newDevice = true)
    {
        // Passing a Server with newDevice false keeps both the accounts and the phone data, which
        // is how tests model relaunching the same device.
        if (newDevice && Directory.Exists(Phone))
        {
            Directory.Delete(Phone, true);
        }
        // All printed output, toasts included, goes to log so tests can search Log; Dispose puts
        // the original writer back.
        Console.SetOut(log);
        host = new Host(loginType, server);
    }

    public Server server => host.server;
    /// <summary>
    /// This is the last account in the server list, so a test that adds accounts after logging in
    /// must read the logged-in user before adding them.
    /// </summary>
    public User user => server.Users.Last();
    public string Log => log.ToString();

    public void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            host.Do(line);
        }
    }

    public static GameObject Find(string name) => Host.Find(name);
    public static T Get<T>(string name) => Host.Find(name).GetComponent<T>();
    public static string Text(string name) => Get<Text>(name).text;
    public static bool Shown(string name) => Host.Find(name).activeInHierarchy;
    public static T Manager<T>() => Get<T>("GameManager");

    /// <summary>A new device logged in by its id (ToLogin), at home.</summary>
    public static Game LoggedIn()
    {
        Game game = new Game();
        game.Do("click ToLogin", "wait 1");
        return game;
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.True(Player.exceptions == 0, string.Join("\n", Log.Split('\n').Where(l => l.StartsWith("[error]"))));
    }
}
