/*
 * These tests drive the game through Host.Start and Host.Run, which take typed commands, and read
 * back the screen text that Run returns, pulling values such as z, roll and fill out of it with a
 * regex. The static constructor points PLAYERPREFS at a deleted temp file, sends Console output
 * into one shared writer and starts the host once, keeping that first output as the launch text.
 * Each test's constructor restarts the host and clears the writer, so output checks see only that
 * test's lines. Play seeds UnityEngine.Random before loading Game, so a seed repeats the same
 * hurdles, and Frames steps a seeded run 0.01 s at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

// The engine's state is static and shared as in one app run, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example's scenes with the host's typed commands, as a player would.</summary>
public class GameTests
{
    /// <summary>
    /// Static, so every test writes into this one writer; the instance constructor empties it
    /// before each test.
    /// </summary>
    static readonly StringWriter output = new StringWriter();
    /// <summary>
    /// The only copy of what the first start printed, taken before any test clears the writer.
    /// </summary>
    static readonly string launch;

    static GameTests()
    {
        // The file is deleted before PLAYERPREFS is set and the host starts, so values saved in it
        // by an earlier test run are gone.
        var prefs = Path.Combine(Path.GetTempPath(), "piperunner-tests-prefs.txt");
        File.Delete(prefs);
        Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
        // Must come before Host.Start, or the launch lines would go to the real console and launch
        // would miss them.
        Console.SetOut(output);
        Host.Start();
        launch = output.ToString();
    }

    /// <summary>
    /// xUnit builds a new instance for each test, so this restarts the host once per test and then
    /// drops the lines that start printed.
    /// </summary>
    public GameTests()
    {
        Host.Start();
        output.GetStringBuilder().Clear();
    }

    /// <summary>
    /// Runs the commands in order and returns only the last screen; with no commands it returns an
    /// empty string.
    /// </summary>
    static string Run(params string[] commands)
    {
        var screen = "";
        foreach (var command in commands) screen = Host.Run(command);
        return screen;
    }

    // Seeds the hurdles, loads Game and waits out its countdown.
    static string Play(int seed)
    {
        Random.InitState(seed);
        // 5.1 s is just past the countdown, which starts the run once five one-second counts have
        // gone by.
        return Run("click play", "wait 5.1");
    }

    /// <summary>
    /// Takes the first match only, so "z=-12.5" gives -12.5; a name that is not on the screen
    /// leaves the group empty and float.Parse throws.
    /// </summary>
    static float Number(string screen, string name) =>
        float.Parse(Regex.Match(screen, $@"\b{name}=(-?[\d.]+)").Groups[1].Value);

    // Runs a seeded game frame by frame until it ends: each frame's level before, whether Pipe2
    // jumped ahead, and the level and timeScale after.
    static List<(int before, bool pipe2Passed, int after, float timeScale)> Frames(int seed)
    {
        Play(seed);
        var generator = Object.FindObjectOfType<HurdleGenerator>();
        // The second child of PipeTrans is taken as Pipe2.
        var pipe2 = Object.FindObjectOfType<GameScene>().PipeTrans.GetChild(1);
        var frames = new List<(int, bool, int, float)>();
        // Stops once timeScale drops to 0, when the run has ended, or after 3600 frames, 36 s of
        // waits.
        for (int frame = 0; frame < 3600 && Time.timeScale > 0; frame++)
        {
            // Read before the step, so each tuple pairs the level before a frame with the level
            // after it; a z that grows means Pipe2 jumped ahead.
            var (level, z) = (generator.difficultilevel, pipe2.position.z);
            Run("wait 0.01");
            frames.Add((level, pipe2.position.z > z, generator.difficultilevel, Time.timeScale));
        }
        return frames;
    }

    [Fact]
    public void Home_makes_the_ads_object_once_an_app_run_and_it_requests_an_interstitial()
    {
        Assert.Contains("Interstitial requested", launch);
        Run("click play", "key Escape", "wait 0.1");
        // After going to Game and back Home, there must still be just one Ads_Script object, not a
        // second one.
        Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), o => o.GetComponent<Ads_Script>() != null);
    }

    [Fact]
    public void Play_loads_Game()
    {
        Assert.StartsWith("Game ", Run("click play"));
    }

    [Fact]
    public void Rate_us_opens_the_store_page_of_the_bundle()
    {
        Run("click rate");
        Assert.Contains("Open URL https://play.google.com/store/apps/details?id=com.example.piperunner", output.ToString());
    }

    [Fact]
    public void Like_us_opens_the_Facebook_app_when_installed_else_the_web_page()
    {
        // Cleared again before the second click, so the two clicks take the two branches and their
        // URLs appear in that order.
        Environment.SetEnvironmentVariable("INSTALLED_PACKAGES", "com.facebook.katana");
        Run("click like");
        Environment.SetEnvironmentVariable("INSTALLED_PACKAGES", null);
        Run("click like");
        Assert.Equal(new[] { "Open URL fb://page/100000000000000", "Open URL https://www.facebook.com/Example-Studio-100000000000000/" },
            output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void Game_counts_down_from_5_a_second_apart_then_starts_the_run()
    {
        // Each later wait of 1 s should show the next count, 4 down to 1; the fifth removes
        // Countdown and starts the run.
        Run("click play", "wait 0.1");
        var counts = Enumerable.Range(0, 4).Select(_ => Regex.Match(Run("wait 1"), @"Countdown=(\d)").Groups[1].Value).ToArray();
        Assert.Equal(new[] { "4", "3", "2", "1" }, counts);
        Assert.False(GameScene.IsGameStarted);
        Assert.DoesNotContain("Countdown", Run("wait 1"));
        Assert.True(GameScene.IsGameStarted);
    }

    [Fact]
    public void The_pipe_speeds_up_to_its_top_speed_and_the_texts_show_distance_and_best()
    {
        PlayerPrefs.SetInt("Best", 77);
        // z is sampled every 0.4 s; a - b is the forward distance, positive because the pipe runs
        // toward negative z. A steady 12 per 0.4 s means a top speed of 30 per second.
        var z = new[] { Number(Play(22), "z") }.Concat(Enumerable.Range(0, 5).Select(_ => Number(Run("wait 0.4"), "z"))).ToArray();
        var moved = z.Zip(z.Skip(1), (a, b) => a - b).ToArray();
        Assert.True(moved[0] < moved[1] && moved[1] < moved[2]);
        Assert.Equal(12, moved[3], 0.15);
        Assert.Equal(12, moved[4], 0.15);
        // P twice pauses and resumes within one step, and the next 0.4 s still covers 12, so the
        // pause did not reset the speed.
        var paused = Number(Run("key P", "key P"), "z");
        Assert.Equal(12, paused - Number(Run("wait 0.4"), "z"), 0.15);
        var screen = Run("wait 0.01");
        // Distance is -z rounded, so z = -123.4 shows Distance=123M.
        Assert.Contains($"Distance={Mathf.RoundToInt(-Number(screen, "z"))}M Best=77M", screen);
    }

    [Fact]
    public void Tilt_turns_the_pipe_both_ways_the_bend_follows_and_looking_up_pitches_the_camera()
    {
        Play(22);
        var right = Number(Run("tilt 0.5", "wait 0.3"), "roll");
        var left = Number(Run("tilt -0.5", "wait 0.6"), "roll");
        var screen = Run("tilt 0", "wait 0.3");
        // A right tilt wraps below 360, about -10 to -60 degrees, while a left one gives 10 to 60;
        // tilt 0 then holds the roll.
        Assert.InRange(right, 300, 350);
        Assert.InRange(left, 10, 60);
        Assert.Equal(left, Number(screen, "roll"));
        var bend = Regex.Match(screen, @"bend=(\S+),(\S+)").Groups;
        // The bend follows the roll on a radius of 20: at roll 30 it is about (-17.32, -10).
        Assert.Equal(-20 * Mathf.Cos(left * Mathf.Deg2Rad), float.Parse(bend[1].Value), 0.1);
        Assert.Equal(-20 * Mathf.Sin(left * Mathf.Deg2Rad), float.Parse(bend[2].Value), 0.1);
        Assert.Equal(350, Number(Run("look 350"), "pitch"));
        // Pitch 350 is accepted, while 30 leaves the pitch at 0.
        Assert.Equal(0, Number(Run("look 30"), "pitch"));
    }

    [Fact]
    public void Hurdles_come_at_the_player_some_spin_and_return_to_their_pools_behind_the_camera()
    {
        Play(22);
        var piece = GameObject.FindGameObjectsWithTag("Hurdles")[0];
        var (hurdle, z) = (piece.transform.parent, piece.transform.position.z);
        // A new hurdle starts ahead of the camera, at positive z.
        Assert.True(z > 0);
        Assert.True(Number(Run("wait 0.2"), "hurdles") > 0);
        Assert.True(piece.transform.position.z < z);
        Run("wait 1");
        Assert.False(piece.activeSelf || hurdle.gameObject.activeSelf);
        // After 1.2 s the piece has passed behind the camera: it and its hurdle are inactive and
        // the piece has no parent, back in its pool.
        Assert.Null(piece.transform.parent);

        Transform spinning = null;
        for (int i = 0; i < 600 && spinning == null; i++, Run("wait 0.01"))
            spinning = GameObject.FindGameObjectsWithTag("Hurdles").Select(p => p.transform.parent)
                .FirstOrDefault(p => p && p.GetComponent<HurdleRotation>().isRotation);
        Assert.NotNull(spinning);
    }

    [Fact]
    public void Hurdles_built_a_frame_apart_are_whole_and_apart_and_a_pooled_parent_spins_only_on_its_own_roll()
    {
        Play(401);
        var generator = Object.FindObjectOfType<HurdleGenerator>();
        // Level 19, with two requests one frame apart, builds two hurdles in quick succession.
        generator.difficultilevel = 19;
        generator.generateHurdle = true;
        Run("wait 0.01");
        generator.generateHurdle = true;
        Run("wait 0.5");
        // Each hurdle is one mesh, its pieces evenly around the pipe's axis as the host lays them.
        Assert.All(GameObject.FindGameObjectsWithTag("Hurdles").GroupBy(p => p.transform.parent), hurdle =>
        {
            Assert.Single(hurdle.Select(p => p.GetComponent<MeshFilter>().mesh).Distinct());
            // Integer steps of 360 / n: four pieces give 0, 90, 180, 270, and % 360 turns a
            // rounded 360 back into 0.
            Assert.Equal(Enumerable.Range(0, hurdle.Count()).Select(k => 360 / hurdle.Count() * k),
                hurdle.Select(p => Mathf.RoundToInt(p.transform.localEulerAngles.z) % 360).OrderBy(a => a));
        });
        // At level -1, set again after each Pipe2 pass, no roll spins: once the spinning hurdles
        // have passed, no hurdle placed on their parents may spin.
        var spins = new List<bool>();
        for (int frame = 0; frame < 360; frame++, Run("wait 0.01"))
        {
            // Reset every frame, because each Pipe2 pass raises the level again.
            generator.difficultilevel = -1;
            // The first 60 frames are skipped so the hurdles built above can pass; parent.parent
            // keeps only hurdles whose parent is itself placed under another object.
            if (frame >= 60)
                spins.AddRange(GameObject.FindGameObjectsWithTag("Hurdles").Select(p => p.transform.parent)
                    .Where(parent => parent && parent.parent).Select(parent => parent.GetComponent<HurdleRotation>().isRotation));
        }
        Assert.NotEmpty(spins);
        Assert.DoesNotContain(true, spins);
    }

    [Fact]
    public void Each_pass_of_Pipe2_raises_difficulty_and_game_time_speeds_up_from_levels_4_and_8()
    {
        var frames = Frames(231);
        // Below 10 the level rises by exactly 1 on a frame where Pipe2 jumps ahead, and never on
        // any other frame.
        Assert.All(frames.Where(f => f.before < 10), f => Assert.Equal(f.before + (f.pipe2Passed ? 1 : 0), f.after));
        // Precision 1 compares both values rounded to one decimal place.
        Assert.Equal(1.5, frames.Where(f => f.after is >= 4 and < 8).Max(f => f.timeScale), 1);
        Assert.Equal(2, frames.Where(f => f.after >= 8).Max(f => f.timeScale), 1);
    }

    [Fact]
    public void Difficulty_stops_at_its_maximum()
    {
        // Seed 231 must reach level 10 and pass Pipe2 there within the 3600 frames, or the
        // NotEmpty check fails.
        var atMaximum = Frames(231).Where(f => f.before == 10 && f.pipe2Passed).ToList();
        Assert.NotEmpty(atMaximum);
        Assert.All(atMaximum, f => Assert.Equal(10, f.after));
    }

    [Fact]
    public void A_hit_ends_the_run_keeps_and_shows_a_new_best_and_an_interstitial()
    {
        // With Best at 0, any distance is a new best.
        PlayerPrefs.SetInt("Best", 0);
        Play(0);
        // Seed 0 with no tilt is expected to hit a hurdle within these 5 s.
        var screen = Run("wait 5");
        Assert.Contains("PauseTitle=Game Over", screen);
        Assert.Contains("RestartButton", screen);
        Assert.DoesNotContain("PlayButton", screen);
        var best = PlayerPrefs.GetInt("Best", 0);
        Assert.True(best > 0);
        Assert.Contains($"PauseDistance={best}M PauseBest={best}M", screen);
        // With timeScale at 0 the pipe stands still, so z is the same a second later.
        Assert.Equal(Number(screen, "z"), Number(Run("wait 1"), "z"));
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("Interstitial shown", output.ToString());
    }

    [Fact]
    public void A_shorter_run_than_the_best_leaves_the_best_alone()
    {
        PlayerPrefs.SetInt("Best", 100000);
        var screen = Play(0);
        screen = Run("wait 5");
        Assert.Contains("PauseTitle=Game Over", screen);
        Assert.Contains("PauseBest=100000M", screen);
        Assert.Equal(100000, PlayerPrefs.GetInt("Best", 0));
    }

    [Fact]
    public void Holding_the_gaze_a_second_clicks_pause_resume_restart_and_home()
    {
        Run("click play", "wait 0.1");
        // Half of the one-second hold gives a fill of 0.5; another 0.55 s passes the second and
        // pauses.
        Assert.Equal(0.5, Number(Run("gaze 0", "wait 0.5"), "fill"), 0.02);
        var screen = Run("wait 0.55");
        Assert.Contains("PauseTitle=Game Pause", screen);
        Assert.Equal(0, Time.timeScale);
        // Fill still grows while timeScale is 0, so the gaze timer does not stop with game time.
        Assert.InRange(Number(Run("gaze 1", "wait 0.5"), "fill"), 0.4, 0.5);
        Assert.DoesNotContain("PauseTitle", Run("wait 0.6"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, Number(Run("gaze off"), "fill"));
        Assert.Contains("Countdown=5", Run("gaze 2", "wait 1.1"));
        Assert.StartsWith("Home", Run("gaze 3", "wait 1.1"));
    }

    [Fact]
    public void Leaving_a_button_before_its_second_clicks_nothing_and_a_held_gaze_clicks_once()
    {
        Run("click play", "wait 0.1");
        // Leaving at 0.9 s resets the fill to 0 and clicks nothing.
        Assert.Contains("fill=0.00", Run("gaze 0", "wait 0.9", "gaze off", "wait 0.5"));
        Assert.Equal(1, Time.timeScale);
        // The timer restarts from 0 on return, so 0.5 s does not finish the old second.
        Run("gaze 0", "wait 0.5");
        Assert.Equal(1, Time.timeScale);
        // 2.5 s held in total clicks once: a second click would have resumed the game.
        Run("wait 2");
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void Key_P_stops_and_restarts_time_and_Escape_goes_Home_with_an_interstitial()
    {
        Run("click play", "wait 0.1");
        // The trailing space keeps "timeScale=0" from matching a value such as 0.5.
        Assert.Contains("timeScale=0 ", Run("key P"));
        Assert.Contains("timeScale=1 ", Run("key P"));
        Assert.StartsWith("Home", Run("key Escape", "wait 0.1"));
        Assert.Contains("Interstitial shown", output.ToString());
    }

    [Fact]
    public void Pause_button_shows_the_pause_panel_also_at_speed_1_5_and_again_resumes()
    {
        Play(22);
        // Waits up to 20 s for the speed-up to 1.5 before pressing pause.
        for (int i = 0; i < 200 && Time.timeScale < 1.5f; i++) Run("wait 0.1");
        var screen = Run("click pause");
        Assert.Contains("PauseTitle=Pause ", screen);
        Assert.Contains("PlayButton=Resume", screen);
        Assert.Equal(0, Time.timeScale);
        Assert.DoesNotContain("PauseTitle", Run("click pause"));
        Assert.True(Time.timeScale > 0);
    }

    [Fact]
    public void An_interstitial_asked_for_is_shown_also_while_time_stands_still_and_the_next_is_requested()
    {
        Run("click play", "wait 0.1", "key P", "key Escape", "wait 0.1");
        Assert.Equal(0, Time.timeScale);
        // "." does not match a newline, so the requested line must come directly after the line of
        // the shown one.
        Assert.Matches("Interstitial shown.*\nInterstitial requested", output.ToString());
    }

    [Fact]
    public void MainCart_entering_the_player_pauses_the_game_a_second_later()
    {
        Run("click play", "wait 0.1");
        // A bare object named MainCart with a Collider, placed at the player's position.
        var cart = new GameObject("MainCart");
        cart.AddComponent<Collider>();
        cart.transform.position = Object.FindObjectOfType<PlayerPhysics>().transform.position;
        Assert.DoesNotContain("PauseTitle", Run("wait 0.9"));
        // No pause at 0.9 s, a pause by 1.1 s.
        Assert.Contains("PauseTitle=Game Pause", Run("wait 0.2"));
    }

    [Fact]
    public void The_pools_grow_when_all_their_objects_are_in_use()
    {
        Run("click play", "wait 0.1");
        foreach (var type in new[] { 0, 1, 2, 3 })
        {
            // Each object is activated once claimed, so it cannot be handed out again; 25 distinct
            // objects per type means the pool grew when it had no free objects left.
            var claimed = Enumerable.Range(0, 25).Select(_ =>
            {
                var o = ObjectPoolerScript.current.GetPooledObject(type);
                o.SetActive(true);
                return o;
            }).ToList();
            Assert.Equal(25, claimed.Distinct().Count());
        }
    }
}
