using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The scripts keep static singletons, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh engine with empty PlayerPrefs and the example's scene, driven as
/// a player would: the buttons' public methods, keys, tilt and frames.
/// </summary>
public abstract class Play
{
    protected Play()
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "game-tests-playerprefs.txt");
        File.Delete(PlayerPrefs.path);
        Scene.Build();
    }

    protected static GameManager Game => GameManager.instance;
    protected static ZombieSpawner Spawner => Game.gameElements[2].GetComponent<ZombieSpawner>();
    protected static PlayGamesPlatform PlayGames => PlayGamesPlatform.Instance;
    protected static void Wait(float seconds) => Scene.Wait(seconds);

    /// <summary>
    /// From the start to play with a single zombie, moved to x, y, and the first arrow seated.
    /// </summary>
    protected static GameObject StartWithOneZombie(float x, float y)
    {
        Wait(1.5f);
        Spawner.startDelay = Spawner.minDelay = 1000;
        Game.StartGame();
        Wait(0.1f);
        var zombie = Spawner.createdZombies.Single();
        zombie.transform.position = new Vector3(x, y);
        return zombie;
    }

    protected static Arrow Seated() => Arrows().Single(a => a.state == Arrow.ArrowState.OnBallista);

    /// <summary>Every arrow, out of play ones too.</summary>
    protected static Arrow[] Arrows() =>
        UnityEngine.Engine.objects.SelectMany(o => o.components.OfType<Arrow>()).Where(a => a.state != Arrow.ArrowState.NONE).ToArray();

    /// <summary>Shoots and waits out the reload.</summary>
    protected static Arrow Shoot()
    {
        var arrow = Seated();
        Ballista.instance.Release();
        Wait(Ballista.instance.reloadTime + 0.1f);
        return arrow;
    }

    protected static bool AtPlace(GameObject panel) =>
        Math.Abs(panel.transform.position.y - panel.transform.parent.position.y) < 0.001f;

    protected static string Output(Action action)
    {
        var before = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(before); }
        return output.ToString();
    }
}
