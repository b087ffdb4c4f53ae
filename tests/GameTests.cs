/*
 * Plays the game through whole scenarios. The constructor resets the shared engine state and
 * reloads scene 0 before each test. Run then feeds typed commands (wait, axis, key, mouse, down,
 * up, send, set, show) to Program.Run, and the asserts read the resulting scene through objects
 * found by name or path. Get, Children, Field and Price turn those lookups into components, child
 * snapshots, private fields and shop price labels. Many asserts expect one 0.02-second wait to
 * move things by exactly one 1/60-second step.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// One test for each thing the game does, driven by the typed commands of example/ through the
// scenes it builds. The engine's state is shared, so the tests of this one class run one at a time.
public class GameTests
{
    /// <summary>
    /// Static, so all tests in the process share one temporary home; SoundsAndSavedVolumes expects
    /// the prefs file at home/.playerprefs.
    /// </summary>
    static readonly string home = Directory.CreateTempSubdirectory().FullName;

    static GameTests()
    {
        // HOME is set before Program.Register, so registration already sees the temporary
        // directory.
        Environment.SetEnvironmentVariable("HOME", home);
        Program.Register();
    }

    /// <summary>
    /// xUnit builds a new instance for every test, so this runs before each one. It undoes what
    /// earlier tests leave behind: a time scale of 0 or 0.1 after game over or pause, the quitting
    /// flag set by exits, a held mouse button and axis values.
    /// </summary>
    public GameTests()
    {
        Time.timeScale = 1;
        Application.isQuitting = false;
        Input.mouseButton = false;
        Input.axes.Clear();
        SceneManager.LoadScene(0);
    }

    // Runs the commands and returns what they printed.
    static string Run(params string[] commands)
    {
        // Errors share the same writer, so "Sound Not Found" and the show output land in the
        // returned text; the redirect stays until the next Run or SetError replaces it.
        var output = new StringWriter();
        Console.SetOut(output);
        Console.SetError(output);
        // Commands are joined one per line and read from a StringReader.
        Program.Run(new StringReader(string.Join("\n", commands)));
        return output.ToString();
    }

    static T Get<T>(string name) where T : class
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    static Transform[] Children(string name)
    {
        // A Transform enumerates its direct children, so this is a snapshot that later counts are
        // compared against.
        return GameObject.Find(name).transform.ToArray();
    }

    static object Field(object target, string name)
    {
        // Reads a non-public instance field such as xSpawn or spawnTime; a wrong name makes
        // GetField return null and the call throw.
        return target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);
    }

    [Fact]
    public void DinoMovesAndFacesItsWay()
    {
        // Found by full path because the helmet sits two levels under Dino.
        var helmet = GameObject.Find("/Dino/DinoSprite/Helmet").transform;
        var start = GameObject.Find("Dino").transform.position.x;
        Run("axis -1", "wait 1");
        // One second of axis -1 moves Dino 10 units left.
        Assert.Equal(start - 10, GameObject.Find("Dino").transform.position.x, 3);
        Assert.False(Get<SpriteRenderer>("DinoSprite").flipX);
        Assert.Equal(new Vector3(-0.15f, 1.02f, 0), helmet.localPosition);
        Assert.Equal(Quaternion.Euler(0, 0, -42.84f), helmet.localRotation);
        // Axis 0 keeps the facing of the last move: after going right, releasing the axis still
        // leaves flipX true and the helmet mirrored.
        foreach (var axis in new[] { "1", "0" })
        {
            Run("axis " + axis, "wait 0.02");
            Assert.True(Get<SpriteRenderer>("DinoSprite").flipX);
            Assert.Equal(new Vector3(0.15f, 1.02f, 0), helmet.localPosition);
            Assert.Equal(Quaternion.Euler(0, 0, 42.84f), helmet.localRotation);
        }
    }

    [Fact]
    public void CoinsAddPointsAndLeave()
    {
        Run("send GameManager SpawnMeteor", "wait 0.02");
        // Called directly so coins exist without destroying the meteor first.
        Get<MeteorScript>("Meteor(Clone)").SpawnPoints();
        var coins = Children("PointsUncollected");
        foreach (var velocity in coins.Select(c => c.GetComponent<Rigidbody2D>().velocity))
        {
            Assert.InRange(velocity.x, -15, 14);
            Assert.InRange(velocity.y, 10, 14);
            // Every coin velocity is a whole number, x in -15..14 and y in 10..14.
            Assert.True(velocity.x % 1 == 0 && velocity.y % 1 == 0);
        }
        // Touching Ground removes no coin; touching Dino removes exactly one and adds one point to
        // the counter and its label.
        Run("send Collector OnTriggerEnter2D Ground", "wait 0.02");
        Assert.Equal(coins.Length, Children("PointsUncollected").Length);
        Run("send Collector OnTriggerEnter2D Dino", "wait 0.02");
        Assert.Equal(1, Get<Dino>("Dino").points);
        Assert.Equal("1", Get<TextMeshProUGUI>("Points").text);
        Assert.Equal(coins.Length - 1, Children("PointsUncollected").Length);
    }

    [Fact]
    public void MeteorsAppearMoveAndFallAway()
    {
        // The first timed meteor appears between 1.98 and 2.02 seconds.
        Run("wait 1.98");
        Assert.Empty(Children("Meteors"));
        Run("wait 0.04");
        var first = Children("Meteors").Length;
        Assert.NotEqual(0, first);
        Run(Enumerable.Repeat("send GameManager SpawnMeteor", 40).Append("wait 0.02").ToArray());
        // Skip(first) leaves out the timed meteors, so only the 40 forced spawns are checked.
        var meteors = Children("Meteors").Skip(first).Select(t => t.GetComponent<MeteorScript>()).ToArray();
        foreach (var meteor in meteors)
        {
            // A y rotation of 180 marks a meteor moving right; its spawn range is shifted left,
            // -10.73..5.05 against -2.4..12.85.
            var right = meteor.transform.rotation.eulerAngles.y == 180;
            var x = (float)Field(meteor, "xSpawn");
            Assert.InRange(x, right ? -10.73f : -2.4f, right ? 5.05f : 12.85f);
            Assert.InRange(meteor.speedX, 1, 3);
            Assert.InRange(meteor.speedY, 1, 2);
            // After one 1/60 s step, x moved by speedX/60 in its direction and y fell from 8.87 by
            // speedY/60; with speedX 3 moving right, x is xSpawn + 0.05.
            Assert.Equal(x + (right ? 1 : -1) * meteor.speedX / 60, meteor.transform.position.x, 4);
            Assert.Equal(8.87f - meteor.speedY / 60, meteor.transform.position.y, 4);
        }
        Assert.Contains(meteors, m => m.transform.rotation.eulerAngles.y == 180);
        Assert.Contains(meteors, m => m.transform.rotation.eulerAngles.y == 0);
        // Below the floor the meteor is destroyed within a step and drops no coins.
        meteors[0].transform.position = new Vector3(0, -9.99f);
        Run("wait 0.02");
        Assert.True(meteors[0] == null);
        Assert.Empty(Children("PointsUncollected"));
    }

    [Fact]
    public void ClockAndDifficulty()
    {
        var manager = Get<GameManagerScript>("GameManager");
        var cloud = GameObject.Find("Clouds1").transform;
        var x = cloud.position.x;
        // At 9.98 s difficulty is still at its start and changes by 10.02 s.
        Run("wait 9.98");
        Assert.Equal(0, manager.YSpeedMultiplier);
        Run("wait 0.04", "send GameManager SpawnMeteor", "wait 0.02");
        Assert.Equal("00:10", Get<TextMeshProUGUI>("Timer").text);
        Assert.Equal("00:10", GameManagerScript.scoreTime);
        // At 10 s YSpeedMultiplier becomes 0.5, timeMultiplier 2 and spawnTime 1.6 (the reset
        // values are 0, 1 and 2). At 20 s spawnTime is 1.28, so each step scales it by 0.8.
        Assert.Equal(0.5f, manager.YSpeedMultiplier);
        Assert.Equal(2, manager.timeMultiplier);
        Assert.Equal(1.6f, (float)Field(manager, "spawnTime"), 4);
        // A new meteor's speedY of 1..2 is raised by the 0.5 multiplier to 1.5..2.5.
        Assert.InRange(Children("Meteors").Last().GetComponent<MeteorScript>().speedY, 1.5f, 2.5f);
        // Background alpha falls linearly, 1 - t/60, reaching 0 after a minute.
        Assert.Equal(1 - Time.timeSinceLevelLoad / 60, manager.background.color.a, 4);
        Assert.Equal(x + 2 * Time.timeSinceLevelLoad, cloud.position.x, 3);
        // Clouds drift 2 units per second and wrap from past x 25 back to -25.
        cloud.position = new Vector3(24.99f, 6);
        Run("wait 0.02");
        Assert.Equal(-25, cloud.position.x);
        Run("wait 10");
        Assert.Equal(3, manager.timeMultiplier);
        Assert.Equal(1.28f, (float)Field(manager, "spawnTime"), 4);
    }

    [Fact]
    public void ClickingAMeteor()
    {
        // The first press sets the animator to "clicked" and plays Tap; the release as a button
        // turns it to "fly".
        Run("send GameManager SpawnMeteor", "wait 0.02", "send Meteor(Clone) OnMouseDown");
        var meteor = GameObject.Find("Meteor(Clone)");
        Assert.Equal("clicked", meteor.GetComponent<Animator>().state);
        Assert.Equal("Tap", SoundManager.Instance.sfxSource.clip.name);
        Run("send Meteor(Clone) OnMouseUpAsButton");
        Assert.Equal("fly", meteor.GetComponent<Animator>().state);
        // The meteor survives the second press and is gone after the third, leaving 2 to 4 coins
        // exactly where it was.
        Run("send Meteor(Clone) OnMouseDown", "wait 0.02");
        Assert.False(meteor == null);
        var place = meteor.transform.position;
        Run("send Meteor(Clone) OnMouseDown", "wait 0.02");
        Assert.True(meteor == null);
        Assert.InRange(Children("PointsUncollected").Length, 2, 4);
        Assert.All(Children("PointsUncollected"), coin => Assert.Equal(place, coin.position));
    }

    [Fact]
    public void MeteorHitsDino()
    {
        var dino = Get<Dino>("Dino");
        Run("send GameManager SpawnMeteor", "wait 0.02");
        // Forces the helmet on and its shop icon off so the hit can be seen taking the helmet
        // away.
        dino.helmet.enabled = true;
        dino.frameHelmet.enabled = false;
        var meteor = GameObject.Find("Meteor(Clone)");
        // With the helmet on, a hit only removes the helmet and the meteor; play continues at time
        // scale 1.
        Run("send Meteor(Clone) OnTriggerEnter2D Dino", "wait 0.02");
        Assert.False(dino.helmet.enabled);
        Assert.True(dino.frameHelmet.enabled);
        Assert.True(meteor == null);
        Assert.Equal(1, Time.timeScale);
        // A second hit without the helmet ends the game: time stops, both audio sources are
        // disabled and the GameOver canvas shows.
        Run("send GameManager SpawnMeteor", "wait 0.02", "send Meteor(Clone) OnTriggerEnter2D Dino");
        Assert.Equal(0, Time.timeScale);
        Assert.False(SoundManager.Instance.musicSource.enabled || SoundManager.Instance.sfxSource.enabled);
        Assert.True(Get<Canvas>("GameOver").enabled);
        var screen = Run("wait 1", "show");
        Assert.Contains("/Meteors/Meteor(Clone)", screen);
        // With time stopped, another second leaves the printed scene unchanged.
        Assert.Equal(screen, Run("wait 1", "show"));
    }

    [Fact]
    public void Pause()
    {
        // Escape toggles pause; pause slows time to 0.1 and the Pause object exists only while
        // paused.
        Run("key Escape", "wait 0.02");
        Assert.Equal(0.1f, Time.timeScale);
        Assert.NotNull(GameObject.Find("Pause"));
        Run("key Escape", "wait 0.02");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(GameObject.Find("Pause"));
        // PasueGame and Continuse are sent by name as they stand; together they end in the same
        // state as two Escapes.
        Run("send GameManager PasueGame", "wait 0.02", "send GameManager Continuse");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(GameObject.Find("Pause"));
        // After game over, pausing and unpausing leave time at 0.
        Run("send GameManager SpawnMeteor", "wait 0.02", "send Meteor(Clone) OnTriggerEnter2D Dino", "key Escape", "wait 0.02", "key Escape", "wait 0.02");
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void FramesPerSecond()
    {
        var fps = Get<TextMeshProUGUI>("FPS");
        Run("send GameManager FPS", "wait 3");
        Assert.True(fps.enabled);
        // Either 60 or 61 is accepted as the count over the 3 seconds.
        Assert.Contains(fps.text, new[] { "60 FPS", "61 FPS" });
        Run("send GameManager FPS", "wait 0.02");
        Assert.False(fps.enabled);
    }

    [Fact]
    public void RestartAndExit()
    {
        Get<Dino>("Dino").points = 3;
        // By 10.5 s a timed meteor exists to end the game; ResetTheGame then restores clock,
        // points, meteors, audio and difficulty.
        Run("wait 10.5", "send Meteor(Clone) OnTriggerEnter2D Dino", "send GameManager ResetTheGame", "wait 0.02");
        var manager = Get<GameManagerScript>("GameManager");
        Assert.Equal(1, Time.timeScale);
        Assert.True(SoundManager.Instance.musicSource.enabled && SoundManager.Instance.sfxSource.enabled);
        Assert.Equal("00:00", Get<TextMeshProUGUI>("Timer").text);
        Assert.Equal("0", Get<TextMeshProUGUI>("Points").text);
        Assert.Empty(Children("Meteors"));
        Assert.Equal((0f, 1f, 2f), (manager.YSpeedMultiplier, manager.timeMultiplier, (float)Field(manager, "spawnTime")));
        // After ExitTheGame the following show prints nothing.
        Assert.Empty(Run("send GameManager ExitTheGame", "show"));
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void SoundsAndSavedVolumes()
    {
        var prefs = Path.Combine(home, ".playerprefs");
        // Without a prefs file both sliders start at 1.
        File.Delete(prefs);
        Run("send GameManager ResetTheGame", "wait 0.02");
        var sound = SoundManager.Instance;
        Assert.Equal((1f, 1f), (sound.musicSlider.value, sound.sfxSlider.value));
        Assert.Equal("Background", sound.musicSource.clip.name);
        // A second SoundManager removes itself within a step, leaving the first as Instance.
        UnityEngine.Object.Instantiate(sound.gameObject, null);
        Run("wait 0.02");
        Assert.Null(GameObject.Find("SoundManager(Clone)"));
        Assert.Same(sound, SoundManager.Instance);
        sound.PlaySFX("Sword");
        var errors = new StringWriter();
        Console.SetError(errors);
        // An unknown name prints "Sound Not Found" to stderr and leaves the previous clip in
        // place.
        sound.PlaySFX("Nope");
        Assert.Equal("Sound Not Found", errors.ToString().Trim());
        Assert.Equal("Sword", sound.sfxSource.clip.name);
        // The sliders are set while paused; their values reach the sources and are written to the
        // prefs file.
        Run("key Escape", "wait 0.02", "set MusicSlider 0.3", "set SfxSlider 0.7", "wait 0.02");
        Assert.Equal((0.3f, 0.7f), (sound.musicSource.volume, sound.sfxSource.volume));
        Assert.Contains("musicVolume=0.3", File.ReadAllText(prefs));
        Run("send GameManager ResetTheGame", "wait 0.02");
        // A reset builds a new SoundManager, which reads the saved volumes back into its sliders.
        Assert.NotSame(sound, SoundManager.Instance);
        Assert.Equal((0.3f, 0.7f), (SoundManager.Instance.musicSlider.value, SoundManager.Instance.sfxSlider.value));
    }

    static TextMeshProUGUI Price(string slot)
    {
        // The slot's label is the first TextMeshProUGUI in the slot or its children.
        return GameObject.Find(slot).transform.GetComponentInChildren<TextMeshProUGUI>();
    }

    [Fact]
    public void Shop()
    {
        var dino = Get<Dino>("Dino");
        Run("wait 0.02");
        // Prices are 5, 10 and 20; a label turns green from white once points reach its price, so
        // 10 points light up both the 5 and the 10.
        Assert.Equal(new[] { "5", "10", "20" }, new[] { "FrameHelmet", "SwordIcon", "NapoIcon" }.Select(s => Price(s).text));
        Assert.Equal(new Color(1, 1, 1), Price("FrameHelmet").color);
        dino.points = 10;
        Run("wait 0.02");
        Assert.Equal(new Color(0, 1, 0), Price("FrameHelmet").color);
        Assert.Equal(new Color(0, 1, 0), Price("SwordIcon").color);
        Assert.Equal(new Color(1, 1, 1), Price("NapoIcon").color);
        // Without enough points the ending can't be bought: points, icon and scene stay as they
        // were.
        Run("send NapoIcon OnPointerDown");
        Assert.Equal(10, dino.points);
        Assert.True(Get<Image>("NapoIcon").enabled);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        // Buying costs the price, hides the icon and spawns the item at the mouse position.
        Run("mouse 2 3", "send FrameHelmet OnPointerDown");
        Assert.Equal(5, dino.points);
        Assert.False(Get<Image>("FrameHelmet").enabled);
        Assert.Equal(new Vector3(2, 3, 0), GameObject.Find("HelmetItem(Clone)").transform.position);
    }

    [Fact]
    public void CarryingAndWearingTheHelmet()
    {
        Get<Dino>("Dino").points = 5;
        // While the button is held, the bought helmet follows the cursor and stays kinematic.
        Run("wait 0.02", "mouse 2 3", "down", "send FrameHelmet OnPointerDown", "wait 0.02", "mouse 4 1", "wait 0.02");
        var helmet = GameObject.Find("HelmetItem(Clone)");
        var body = helmet.GetComponent<Rigidbody2D>();
        Assert.Equal(new Vector2(4, 1), body.position);
        Assert.True(body.isKinematic);
        Run("up", "wait 0.02");
        Assert.False(body.isKinematic);
        // After release it keeps its spot for about two seconds, then returns to the shop icon's
        // position as kinematic.
        Run("wait 1.9");
        Assert.Equal(new Vector2(4, 1), body.position);
        Run("wait 0.2");
        Assert.Equal(GameObject.Find("FrameHelmet").transform.position, helmet.transform.position);
        Assert.True(body.isKinematic);
        Run("mouse 1 1", "send HelmetItem(Clone) OnMouseDrag");
        Assert.Equal(new Vector2(1, 1), body.position);
        Run("send HelmetItem(Clone) OnMouseUp");
        Assert.False(body.isKinematic);
        // Ground leaves the item in place; touching Helmet destroys it and puts the helmet on
        // Dino.
        Run("send HelmetItem(Clone) OnTriggerEnter2D Ground", "wait 0.02");
        Assert.False(helmet == null);
        Run("send HelmetItem(Clone) OnTriggerEnter2D Helmet", "wait 0.02");
        Assert.True(helmet == null);
        Assert.True(Get<Dino>("Dino").helmet.enabled);
    }

    [Fact]
    public void SwingingTheSword()
    {
        Get<Dino>("Dino").points = 10;
        Run("wait 0.02", "send SwordIcon OnPointerDown", "wait 0.1");
        Assert.False(Get<Image>("SwordIcon").enabled);
        // These four cursor moves give exactly two Sword sounds.
        var output = Run("mouse 1 0", "wait 0.02", "mouse 2 0", "wait 0.02", "mouse 3 0", "wait 0.1", "mouse 4 0", "wait 0.05");
        Assert.Equal(2, output.Split("[sound] Sword").Length - 1);
        // A sword hit plays Tap and destroys the meteor on the next step, dropping 2 to 4 coins.
        Run("send GameManager SpawnMeteor", "wait 0.02", "send SwordItem(Clone) OnTriggerEnter2D Meteor(Clone)");
        Assert.Equal("Tap", SoundManager.Instance.sfxSource.clip.name);
        var meteor = GameObject.Find("Meteor(Clone)");
        Run("wait 0.02");
        Assert.True(meteor == null);
        Assert.InRange(Children("PointsUncollected").Length, 2, 4);
        // The sword lasts less than 10 seconds; then its shop icon comes back.
        Run("wait 10");
        Assert.Null(GameObject.Find("SwordItem(Clone)"));
        Assert.True(Get<Image>("SwordIcon").enabled);
    }

    [Fact]
    public void BuyingTheEnding()
    {
        Get<Dino>("Dino").points = 20;
        // The ending scene (index 1) is active 19.1 s after the purchase and shows the clock at
        // purchase time, 00:03.
        Run("wait 3", "send NapoIcon OnPointerDown", "wait 19.1");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal("Your time: 00:03", Get<TextMeshProUGUI>("ScoreText").text);
    }

    static string EndingScreen()
    {
        // Animator states of the six ending objects, with "-" where none is set, then Dino1's
        // image, whether the whole button is on, and the score text.
        var states = new[] { "Background1", "Dino1", "Dino2", "Background2", "Score", "ScoreText" }.Select(n => Get<Animator>(n).state ?? "-");
        var button = Get<Image>("Button").enabled && Get<Button>("Button").enabled && Get<TextMeshProUGUI>("/Button/Text").enabled;
        return string.Join(",", states) + $" {Get<Image>("Dino1").enabled} {button} {Get<TextMeshProUGUI>("ScoreText").text}";
    }

    [Fact]
    public void EndingScene()
    {
        // A null scoreTime leaves the score text at "Your time: " until the last step.
        GameManagerScript.scoreTime = null;
        SceneManager.LoadScene("Ending");
        var before = "-,-,-,-,-,- True False Your time: ";
        var now = 0f;
        foreach (var (time, screen) in new[]
        {
            (0f, "fadestart,-,-,-,-,- True False Your time: "),
            (3f, "fadestart,fadestart,-,-,-,- True False Your time: "),
            (6f, "fadestart,fadestart,fadestart,-,-,- True False Your time: "),
            (9f, "fadestart,fadestart,fadestart,-,-,- False False Your time: "),
            (11.5f, "fadeout,fadestart,fadeout,-,-,- False False Your time: "),
            (14.5f, "fadeout,fadestart,fadeout,fadestart,-,- False False Your time: "),
            (17f, "fadeout,fadestart,fadeout,fadestart,fadein,fadeintext False False Your time: "),
            (19f, "fadeout,fadestart,fadeout,fadestart,fadein,fadeintext False True Your time: 0"),
        })
        {
            // Each listed change is checked 0.1 s before and 0.1 s after its time; for the 3 s
            // step, now is 0.1, so this waits 2.8 to reach 2.9, then 0.2 to reach 3.1.
            Run($"wait {time - 0.1f - now}");
            Assert.Equal(before, EndingScreen());
            Run("wait 0.2");
            Assert.Equal(screen, EndingScreen());
            (before, now) = (screen, time + 0.1f);
        }
    }

    [Fact]
    public void GiveUp()
    {
        SceneManager.LoadScene("Ending");
        // GiveUp quits like ExitTheGame: the next show prints nothing.
        Assert.Empty(Run("send EndingGameManager GiveUp", "show"));
        Assert.True(Application.isQuitting);
    }
}
