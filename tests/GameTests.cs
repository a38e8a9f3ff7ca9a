/*
 * Each test starts from a fresh MainMenu, drives the game with the same command lines the host
 * reads, plus Host.Collide for collisions, and then checks the scene through FindObjectOfType,
 * PlayerPrefs and the stubs' counters. Static state that outlives a scene load is reset in the
 * constructor before Host.Start loads scene 0. Frames advance by Engine.Step, 1/32 second, so a
 * force F held for one frame changes the velocity by F × Step at the stub's unit mass.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The stand-ins hold static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    public GameTests()
    {
        // As a fresh run of the program.
        PlayerPrefs.saved.Clear();
        Input.held.Clear();
        Time.timeScale = 1f;
        Advertisement.shown = 0;
        // These are static fields of the game scripts, so a scene reload keeps them and only this
        // reset clears them between tests.
        boll.ball_number = 0;
        GamePlayManager.startGame = false;
        Host.Start();
    }

    /// <summary>
    /// These look the object up on each use, so after a reload they find the new scene's objects; a
    /// reference kept from before a reload points to a dropped object.
    /// </summary>
    static GamePlayManager Manager => Object.FindObjectOfType<GamePlayManager>();
    static boll Ball => Object.FindObjectOfType<boll>();
    static Rigidbody Body => Ball.GetComponent<Rigidbody>();
    static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Unlike Main, nothing catches here, so a failing command fails the test.
    /// </summary>
    static void Run(params string[] lines) => Array.ForEach(lines, Host.Run);

    /// <summary>
    /// Gives the indexes of the active objects; with only levels[2] active it gives { 2 }.
    /// </summary>
    static int[] Shown(GameObject[] objects) => Enumerable.Range(0, objects.Length).Where(i => objects[i].activeSelf).ToArray();

    /// <summary>
    /// Unlike FindObjectOfType, this also counts components on inactive objects.
    /// </summary>
    static T[] All<T>() => Engine.objects.SelectMany(o => o.components).OfType<T>().ToArray();

    [Fact]
    public void MainMenuStartLoadsGamePlay()
    {
        Run("StartGame");
        Assert.Equal("GamePlay", Scene);
        Assert.NotNull(Manager);
    }

    [Fact]
    public void StartUpWritesTheKeysOnFirstRunThenRestoresThem()
    {
        Run("StartGame");
        Assert.Equal("balls=0 currentlevel=0 levelunlocked=1 Music=on totalCoins=0",
            string.Join(" ", PlayerPrefs.saved.Select(p => p.Key + "=" + p.Value)));
        PlayerPrefs.SetInt("currentlevel", 2);
        PlayerPrefs.SetInt("levelunlocked", 3);
        PlayerPrefs.SetString("Music", "off");
        PlayerPrefs.SetInt("totalCoins", 7);
        PlayerPrefs.SetInt("balls", 1);
        Run("load GamePlay");
        // After the reload the saved values show: currentlevel 2 gives "3" and levels[2];
        // levelunlocked 3 enables buttons 0 to 2 and shows lockImg[2] and [3], the locks of levels
        // 4 and 5.
        Assert.Equal("3", Manager.Levels_Bar.text);
        Assert.Equal(new[] { 2 }, Shown(Manager.levels));
        Assert.Equal(new[] { true, true, true, false, false }, Manager.levelBtn.Select(b => b.enabled));
        Assert.Equal(new[] { 2, 3 }, Shown(Manager.lockImg.Select(i => i.gameObject).ToArray()));
        Assert.True(Object.FindObjectOfType<AudioSource>().mute);
        Assert.Equal(7, Ball.cointsValue);
        Assert.Equal(new[] { 1 }, Shown(Ball.balls));
    }

    [Fact]
    public void StartButtonRunsTimeAndGivesOneOpeningPush()
    {
        // Time is stopped first so the test sees StartBtnFunc set it back to 1; at 0 a frame's dt
        // is 0 and nothing moves.
        Time.timeScale = 0f;
        Run("StartGame", "StartBtnFunc", "frames 1");
        Assert.False(Manager.startPanel.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(RigidbodyConstraints.None, Body.constraints);
        Assert.Equal(-500f * Engine.Step, Body.velocity.x);
        Run("frames 3");
        // The velocity is unchanged three frames later, so the push came once and no other force
        // acts.
        Assert.Equal(-500f * Engine.Step, Body.velocity.x);
    }

    [Fact]
    public void SteeringPushesTheBallOnlyOnceStartedAndGreenObstacleDriftsItLeft()
    {
        Run("StartGame", "press right", "frames 2");
        Assert.Equal(new Vector3(0f, 9.901f, -316.97f), Ball.transform.position);
        Assert.Equal(new Vector3(), Body.velocity);
        Run("StartBtnFunc", "frames 2");
        // The expected numbers add up per frame: the −500 push and +500 right give 0, then +500
        // gives 500 × Step; two frames of left bring it to −500 × Step.
        Assert.Equal(500f * Engine.Step, Body.velocity.x);
        Run("release right", "press left", "frames 2");
        Assert.Equal(-500f * Engine.Step, Body.velocity.x);
        Run("release left", "hit obstacle_green", "frames 2");
        // The green obstacle then drifts the ball left by obsForce, 100 from the host, in each of
        // the two frames.
        Assert.Equal(-500f * Engine.Step - 2 * 100f * Engine.Step, Body.velocity.x);
    }

    [Fact]
    public void LevelChoiceShowsAndSavesTheLevel()
    {
        PlayerPrefs.SetInt("levelunlocked", 2);
        Run("StartGame", "ChooseLevelFunc");
        Assert.True(Manager.levelPanal.gameObject.activeSelf);
        Run("levelSelected 1");
        Assert.Equal("2", Manager.Levels_Bar.text);
        Assert.Equal(new[] { 1 }, Shown(Manager.levels));
        Assert.Equal(1, PlayerPrefs.GetInt("currentlevel"));
    }

    [Fact]
    public void LockedLevelButtonDoesNothing()
    {
        // With no saved unlock only button 0 is enabled, so Host.Run returns before levelSelected
        // 3 is called.
        Run("StartGame", "levelSelected 3");
        Assert.Equal("1", Manager.Levels_Bar.text);
        Assert.Equal(new[] { 0 }, Shown(Manager.levels));
        Assert.Equal(0, PlayerPrefs.GetInt("currentlevel"));
    }

    [Fact]
    public void BallChoiceShowsTheModelAndKeepsIt()
    {
        Run("StartGame", "ChooseBallFunc");
        Assert.True(Manager.Ball_Panel.gameObject.activeSelf);
        Run("Ball_Select 2");
        Assert.Equal(new[] { 2 }, Shown(Ball.balls));
        Run("RetryFunc");
        Assert.Equal(new[] { 2 }, Shown(Ball.balls));
    }

    [Fact]
    public void MusicButtonsMuteSwapAndKeepTheSetting()
    {
        Run("StartGame", "VolumeOffFunc", "RetryFunc");
        Assert.True(Object.FindObjectOfType<AudioSource>().mute);
        Assert.True(Manager.volumeOnBtn.gameObject.activeSelf);
        Run("VolumeOnFunc");
        Assert.False(Object.FindObjectOfType<AudioSource>().mute);
        Assert.True(Manager.volumeOffBtn.gameObject.activeSelf);
        Assert.Equal("on", PlayerPrefs.GetString("Music"));
    }

    [Fact]
    public void RateUsOpensTheStorePage()
    {
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Run("StartGame", "RateUs");
        Assert.Contains("details?id=" + Application.identifier, output.ToString());
    }

    [Fact]
    public void RetryReloadsWithSavedStateAndTheRunNotStarted()
    {
        Run("StartGame", "StartBtnFunc", "frames 1", "hit coin", "hit wall");
        Run("RetryFunc");
        Assert.False(GamePlayManager.startGame);
        // The coin taken before the crash is read back after the retry, and the ball waits frozen
        // until the next start.
        Assert.Equal(1, Ball.cointsValue);
        Assert.Equal(RigidbodyConstraints.FreezeAll, Body.constraints);
        Assert.False(Manager.gameOverpanel.gameObject.activeSelf);
    }

    [Fact]
    public void PickupsScoreCountCoinsAndHideObstacles()
    {
        Run("StartGame", "StartBtnFunc", "frames 1");
        GameObject block = Host.Collide("block");
        GameObject coin = Host.Collide("coin");
        // The stub's Destroy takes a destroyed object out of Engine.objects at once.
        Assert.DoesNotContain(block, Engine.objects);
        Assert.DoesNotContain(coin, Engine.objects);
        Assert.Equal(1, PlayerPrefs.GetInt("totalCoins"));
        Assert.False(Ball.coins_Start.activeSelf);
        Assert.True(Ball.coins_end.activeSelf);
        Assert.False(Host.Collide("obstacle").activeSelf);
        Assert.False(Host.Collide("obstacle_green").GetComponent<BoxCollider>().enabled);
        Assert.True(Ball.GreenObs.activeSelf);
        Run("hit end");
        Assert.Equal("10", Ball.currentScoreText.text);
    }

    [Fact]
    public void CrashStopsTheRunThenOneBurstOneAdAndTimeStops()
    {
        Run("StartGame", "StartBtnFunc", "frames 1", "hit block", "hit wall");
        Assert.False(GamePlayManager.startGame);
        Assert.Equal(10, PlayerPrefs.GetInt("bestScore"));
        Assert.True(Manager.gameOverpanel.gameObject.activeSelf);
        Assert.Equal("COINS : 0", Ball.coinsValue.text);
        ParticleSystem particles = Object.FindObjectOfType<ParticleSystem>();
        Run("frames 16");
        Assert.True(particles.isPlaying);
        Assert.Equal(0, Advertisement.shown);
        Run("frames 16");
        Assert.False(particles.isPlaying);
        Assert.Equal(1, Advertisement.shown);
        Assert.Equal(0f, Time.timeScale);
        // With timeScale 0 each frame adds 0 to the engine's clock, so no waiting coroutine wakes
        // and the count stays at one.
        Run("frames 64");
        Assert.Equal(1, Advertisement.shown);
    }

    [Fact]
    public void CrashBelowTheBestScoreKeepsTheBest()
    {
        PlayerPrefs.SetInt("bestScore", 50);
        Run("StartGame", "StartBtnFunc", "frames 1", "hit block", "hit wall");
        Assert.Equal(50, PlayerPrefs.GetInt("bestScore"));
    }

    [Fact]
    public void FinishShowsScoresUnlocksTheNextLevelAndTheLastReturnsToTheMenu()
    {
        PlayerPrefs.SetInt("bestScore", 5);
        Run("StartGame", "StartBtnFunc", "frames 1", "hit block", "hit end");
        // The best-score text shows the old best of 5 while the saved best becomes 10; finishing
        // level 0 raises levelunlocked to 2.
        Assert.Equal(("10", "BEST SCORE: 5", 10),
            (Ball.currentScoreText.text, Ball.bestScoreText.text, PlayerPrefs.GetInt("bestScore")));
        Assert.Equal(2, PlayerPrefs.GetInt("levelunlocked"));
        // Level index 4 is the last of the five, so finishing it goes to MainMenu and unlocks
        // nothing more.
        PlayerPrefs.SetInt("currentlevel", 4);
        PlayerPrefs.SetInt("levelunlocked", 5);
        Run("RetryFunc", "hit end");
        Assert.Equal("MainMenu", Scene);
        Assert.Equal(5, PlayerPrefs.GetInt("levelunlocked"));
    }

    [Fact]
    public void FinishingAnEarlierLevelUnlocksNothing()
    {
        PlayerPrefs.SetInt("levelunlocked", 3);
        // Level 0 is below the last unlocked level, so finishing it changes neither the unlock
        // count nor the scene; hit end works here without StartBtnFunc.
        Run("StartGame", "hit end");
        Assert.Equal(3, PlayerPrefs.GetInt("levelunlocked"));
        Assert.Equal("GamePlay", Scene);
    }

    [Fact]
    public void CameraFollowsTheBallOnZAndParticlesRideOnIt()
    {
        Run("StartGame", "move 40", "frames 1");
        Transform camera = Object.FindObjectOfType<camera_controller>().transform;
        // Host places the camera 10 behind the ball on z, and the offset holds after the move; 3
        // digits of precision allow for float rounding.
        Assert.Equal(Ball.transform.position.z - 10f, camera.position.z, 3);
        Assert.Equal(0.98f, camera.position.x);
        Assert.Equal(12.42f, camera.position.y);
        Assert.Equal(Ball.transform.position, Object.FindObjectOfType<ParticleSystem>().transform.position);
    }

    [Fact]
    public void Benchmark03SpawnsTextMeshProOrTextMesh()
    {
        // bench stores the spawn type and count, then loads Benchmark03; spawn type 0 gives
        // TextMeshPro objects.
        Run("bench 0 3");
        TextMeshPro[] pro = All<TextMeshPro>();
        Assert.Equal(3, pro.Length);
        Assert.All(pro, t => Assert.Equal(("@", 96f, new Color32(255, 255, 0, 255), TextAlignmentOptions.Center),
            (t.text, t.fontSize, t.color, t.alignment)));
        // Loading again drops the first run's objects, so only the two TextMesh objects are found;
        // their Renderer is the one AddComponent adds with a TextMesh.
        Run("bench 1 2");
        Font font = Object.FindObjectOfType<Benchmark03>().TheFont;
        TextMesh[] meshes = All<TextMesh>();
        Assert.Equal(2, meshes.Length);
        Assert.All(meshes, t => Assert.Equal(("@", 96, font, font.material, TextAnchor.MiddleCenter),
            (t.text, t.fontSize, t.font, t.GetComponent<Renderer>().sharedMaterial, t.anchor)));
    }
}
