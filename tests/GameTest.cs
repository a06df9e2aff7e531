using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays a fresh scene of the console host, with its own save folder and a fixed seed;
/// what the game prints is kept in Log.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter Log = new StringWriter();
    private readonly TextWriter console = Console.Out;
    private readonly string folder = Directory.CreateTempSubdirectory("arena").FullName;

    protected GameTest()
    {
        Console.SetOut(Log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        EngineHost.Reset();
        Directory.Delete(folder, true);
    }

    protected string SavePath => Path.Combine(folder, "userdata");

    protected void NewScene(string scene = "game", bool debug = false)
    {
        EngineHost.Reset();
        Application.persistentDataPath = folder;
        UnityEngine.Random.InitState(3);
        if (scene == "lab")
            Scenes.BuildLab();
        else
            Scenes.BuildGame(debug);
    }

    protected void Run(params string[] commands)
    {
        foreach (var command in commands)
            Host.Execute(command, Log);
    }

    protected string Screen()
    {
        var screen = new StringWriter();
        Host.Execute("screen", screen);
        return screen.ToString();
    }

    protected static T Find<T>() => Object.FindObjectOfType<T>();

    protected static Bumper Player => Find<BumperManager>().PlayerBumper;

    protected static UserStateManager User => Find<UserStateManager>();

    protected static Bumper[] Bots => Find<BumperManager>().AliveBumpers.Where(b => b != Player).ToArray();

    protected static bool Showing<T>() where T : State => Find<StateManager>().GetComponentInChildren<T>().ui.activeSelf;

    /// <summary>Starts a game from the menu and waits out the countdown.</summary>
    protected void Play(string scene = "game")
    {
        NewScene(scene);
        Run("click Start", "wait 4.6");
        Assert.True(Showing<PlayState>());
    }

    /// <summary>Puts the bot in front of the player for a frame, so each is the other's last toucher.</summary>
    protected static void Touch(Bumper player, Bumper bot)
    {
        player.GetComponent<Vehicle>().ResetForce();
        bot.GetComponent<Vehicle>().ResetForce();
        bot.transform.position = player.transform.position + player.GetComponent<Vehicle>().Forward * 1.8f;
        EngineHost.Frame();
    }

    protected static Vector3 Velocity(Bumper bumper) => bumper.GetComponent<Rigidbody>().velocity;

    protected void WriteSave(UserState state)
        => File.WriteAllBytes(SavePath, CryptoUtils.EncryptStringToBytes(JsonUtility.ToJson(state)));

    protected UserState ReadSave()
        => JsonUtility.FromJson<UserState>(CryptoUtils.DecryptStringFromBytes(File.ReadAllBytes(SavePath)));
}
