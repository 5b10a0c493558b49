/*
 * Drives the game's pool, arrow container, game manager, zombie and achievement scripts through
 * the Play base, so each test begins on a fresh scene with empty PlayerPrefs. Each test waits, or
 * starts a game with one zombie, then calls public methods and asserts on states, active flags,
 * arrow counts or what the Play Games platform recorded in its steps and progress.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the game rests on.</summary>
public class RuleTests : Play
{
    [Fact]
    public void ObjectPool_KeepsOnePoolReusesAndGrowsOnlyWhenAsked()
    {
        Wait(1.5f);
        var pool = ObjectPool.instance;
        // Takes startingQuantity Blood objects at (1, 2); the next line checks that each is active
        // and placed there.
        var blood = Enumerable.Range(0, pool.startingQuantity).Select(_ => pool.GetObject("Blood", new Vector3(1, 2))).ToList();
        Assert.All(blood, b => Assert.True(b.activeSelf && b.transform.position.x == 1 && b.transform.position.y == 2));
        // A second CreatePool call must not free more Blood objects: the plain request returns
        // null, and only the request that passes true still gets one.
        pool.CreatePool(pool.prefabs[0], 10);
        Assert.Null(pool.GetObject("Blood", Vector3.zero));
        Assert.NotNull(pool.GetObject("Blood", Vector3.zero, true));
        // A pooled object is deactivated and is the very one the next request hands back.
        pool.PoolObject(blood[0]);
        Assert.False(blood[0].activeSelf);
        Assert.Same(blood[0], pool.GetObject("Blood", Vector3.zero));

        // The spawner makes its pool on every OnEnable and asks it to grow.
        Spawner.startDelay = Spawner.minDelay = 0.05f;
        // Start, menu, start enables the spawner twice; at 0.05 s delays, 0.7 s must yield more
        // than 10 zombies, each active.
        Game.StartGame();
        Game.GoToMenu();
        Game.StartGame();
        Wait(0.7f);
        Assert.True(Spawner.createdZombies.Count > 10);
        Assert.All(Spawner.createdZombies, z => Assert.True(z.activeSelf));
    }

    [Fact]
    public void ReturnBonusArrows_TakesMissedArrowsBeforeThoseStillOut()
    {
        // The first shot hits the zombie at x 0.3. The zombie then moves to x 2.5, so the next two
        // shots miss.
        var zombie = StartWithOneZombie(0.3f, 3);
        var stuck = Shoot();
        zombie.transform.position = new Vector3(2.5f, 3);
        var missed = new[] { Shoot(), Shoot() };
        Assert.Equal(4, ArrowContainer.instance.GetArrowCount());
        // Returning 2 arrows revives both missed ones while the stuck arrow stays Hit. Only a
        // further return of 1 brings it back.
        ArrowContainer.instance.ReturnBonusArrows(2);
        Assert.All(missed, a => Assert.True(a.gameObject.activeSelf && a.state == Arrow.ArrowState.Idle));
        Assert.Equal(Arrow.ArrowState.Hit, stuck.state);
        ArrowContainer.instance.ReturnBonusArrows(1);
        Assert.Equal(Arrow.ArrowState.Idle, stuck.state);
        Assert.Equal(6, ArrowContainer.instance.GetArrowCount());
    }

    [Fact]
    public void OutOfArrows_DismissingTheAdEndsTheGame()
    {
        // With the zombie at x 2.5, none of the six shots hits.
        StartWithOneZombie(2.5f, 3);
        for (int i = 0; i < 6; i++) Shoot();
        Game.DismissAd();
        Assert.Equal(GameManager.GameState.GameOver, Game.state);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void GetToTheGround_LandsDiesFromAFastFallOrIsIgnoredOnceDown()
    {
        var first = StartWithOneZombie(2.5f, 3).GetComponent<ZombieBehaviour>();
        var second = ObjectPool.instance.GetObject("Zombie", new Vector3(-2.5f, 3), true).GetComponent<ZombieBehaviour>();
        Wait(0.1f);
        var y = first.transform.position.y;
        // Dropping 10 lands the zombie, but the same call on an Attacking zombie leaves its state
        // alone.
        first.GetToTheGround(y - 10);
        Assert.Equal(ZombieBehaviour.ZombieState.Grounded, first.state);
        first.state = ZombieBehaviour.ZombieState.Attacking;
        first.GetToTheGround(y - 10);
        Assert.Equal(ZombieBehaviour.ZombieState.Attacking, first.state);

        second.state = ZombieBehaviour.ZombieState.DownFast;
        // For a DownFast zombie with a threshold of 5, a drop of 4.5 lands it and a drop of 5.5
        // deactivates it.
        second.GetToTheGround(second.transform.position.y - second.fallingKillThreshold + 0.5f);
        Assert.Equal(ZombieBehaviour.ZombieState.Grounded, second.state);
        second.state = ZombieBehaviour.ZombieState.DownFast;
        second.GetToTheGround(second.transform.position.y - second.fallingKillThreshold - 0.5f);
        Assert.False(second.gameObject.activeSelf);
    }

    [Fact]
    public void AchievementManager_IgnoresAZeroStepAndAnUnknownAlias()
    {
        Wait(0.5f);
        AchievementManager.instance.UnlockAchievement("KillingSpree20");
        AchievementManager.instance.UnlockAchievement("NoSuchAchievement", 5);
        // Neither call records any steps or progress.
        Assert.Empty(PlayGames.steps);
        Assert.Empty(PlayGames.progress);
    }

    [Fact]
    public void ArrowAchievements_ThreeParachutesParachuteAndKillAndRapidFire()
    {
        var zombie = StartWithOneZombie(2.5f, 3).GetComponent<ZombieBehaviour>();
        var arrow = Seated();
        arrow.Headshot();
        arrow.HitParachute();
        arrow.HitParachute();
        // Two parachutes and one headshot unlock nothing. A second headshot completes
        // ParachuteAndKill, and a third parachute completes ThreeParachutes.
        Assert.Empty(PlayGames.progress);
        arrow.Headshot();
        Assert.Equal(100, PlayGames.progress["achievement_ParachuteAndKill"]);
        arrow.HitParachute();
        Assert.Equal(100, PlayGames.progress["achievement_ThreeParachutes"]);
        Wait(0.1f);
        zombie.state = ZombieBehaviour.ZombieState.DownFast;
        // A head hit on a DownFast zombie completes RapidFire.
        zombie.ArrowToHead(zombie.headSprite.gameObject);
        Assert.Equal(100, PlayGames.progress["achievement_RapidFire"]);
    }
}
