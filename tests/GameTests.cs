/*
 * Checks the game's scripts end to end through the stub player loop. xUnit makes a new instance of
 * this class for each test, and its constructor boots scene 0; the first test shows that booting
 * ends in scene 1. Helpers play the part of a player: they click an object's position or run
 * 0.02-second frames. The tests then read back the sprites shown, the clips heard and the active
 * scene. The engine state is static, so the tests run one at a time.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test boots the scenes of the start from scene 0 on a fresh engine and PlayerPrefs file.
public class GameTests
{
    /// <summary>
    /// Each test gets its own temporary file, and that file is kept across the Boot calls inside
    /// the test, so a saved PlayerPrefs value survives a reboot.
    /// </summary>
    readonly string prefs = Path.GetTempFileName();

    public GameTests() => Boot();

    void Boot()
    {
        Engine.Reset(prefs);
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Frame(0);
    }

    static GameObject Find(string name) => Engine.objects.First(o => o.name == name);
    static void Click(GameObject o) => Engine.Frame(0, o.transform.position);
    /// <summary>
    /// Runs Round(seconds × 50) frames of 0.02 s each, so Wait(1.7) runs 85 frames.
    /// </summary>
    static void Wait(double seconds) { for (var i = System.Math.Round(seconds * 50); i-- > 0;) Engine.Frame(0.02f); }
    static string Shown(GameObject o) => o.GetComponent<SpriteRenderer>().sprite.name;
    /// <summary>
    /// The scene takes the card template out of Engine.objects, so only the dealt cards are
    /// counted.
    /// </summary>
    static GameObject[] Cards() => Engine.objects.Where(o => o.GetComponent<Card>() != null).ToArray();

    [Fact]
    public void BootKeepsTheSoundManagerAndOpensTheMenu()
    {
        Assert.Equal("1. Main", SceneManager.GetActiveScene().name);
        Assert.NotNull(Object.FindObjectOfType<SoundManager>());
    }

    [Fact]
    public void SoundButtonMutesAndUnmutesAndTheSettingIsKept()
    {
        Click(Find("Sound"));
        // At volume 0 the stub's AudioSource still records the clip, with a silent mark, so the
        // click sound shows up here.
        Assert.Equal((0f, "sound off", "click (silent)"), (AudioListener.volume, Shown(Find("Sound")), Engine.heard.Last()));
        Boot();
        Assert.Equal((0f, "sound off"), (AudioListener.volume, Shown(Find("Sound"))));
        Click(Find("Sound"));
        Assert.Equal((1f, "sound on", "click"), (AudioListener.volume, Shown(Find("Sound")), Engine.heard.Last()));
        Boot();
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void LevelButtonOpensItsLevelAtNormalSpeed()
    {
        // The scale is set to 0 first, so the assertion shows that opening a level puts it back to
        // 1.
        Time.timeScale = 0;
        Click(Find("Play"));
        Assert.Equal(("2. Game", 1f), (SceneManager.GetActiveScene().name, Time.timeScale));
    }

    [Fact]
    public void BackReturnsToTheParentLevelAndQuitsInTheMenu()
    {
        Click(Find("Play"));
        Engine.Frame(0, keyDown: KeyCode.Escape);
        Assert.Equal("1. Main", SceneManager.GetActiveScene().name);
        Assert.False(Engine.quit);
        Engine.Frame(0, keyDown: KeyCode.Escape);
        Assert.True(Engine.quit);
    }

    [Fact]
    public void CameraIsSixteenByTenAndTheScreenNeverSleeps() =>
        Assert.Equal((1.6f, SleepTimeout.NeverSleep), (Camera.main.aspect, Screen.sleepTimeout));

    [Fact]
    public void SoundItemPlaysItsOwnClip()
    {
        Click(Find("Bell"));
        Assert.Equal(new[] { "ding" }, Engine.heard);
    }

    [Fact]
    public void MatchedPairsGoAndAfterTheLastTheParticlesShowAndTheMenuIsBack()
    {
        Click(Find("Play"));
        Assert.Equal(12, Cards().Length);
        Assert.All(Cards(), c => Assert.Equal("card back", Shown(c)));
        // Cards that share an object name are taken as a pair. Each pair is clicked, checked face
        // up and heard, and then must be gone after 1.7 s.
        foreach (var pair in Cards().GroupBy(c => c.name).ToList())
        {
            Engine.heard.Clear();
            pair.ToList().ForEach(Click);
            Assert.All(pair, c => Assert.Equal(c.GetComponent<Card>().sp, c.GetComponent<SpriteRenderer>().sprite));
            Assert.Equal(pair.Select(c => c.GetComponent<AudioSource>().clip.name), Engine.heard);
            Wait(1.7);
            Assert.DoesNotContain(pair.First(), Engine.objects);
        }
        Assert.True(Find("particles").activeSelf);
        // 4.8 s after the last pair is not yet enough to leave the game, and 0.2 s more brings
        // back the menu.
        Wait(4.8);
        Assert.Equal("2. Game", SceneManager.GetActiveScene().name);
        Wait(0.2);
        Assert.Equal("1. Main", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DealOnMoreThanSixteenPositionsPutsEachDrawnSpriteWithItsAudioOnTwoPositions()
    {
        var game = Engine.scenes[2];
        // Wraps scene 2's build so that the manager gets 36 positions and 20 sprites before Load
        // calls Awake and the frame calls Start.
        Engine.scenes[2] = (game.name, () =>
        {
            game.build();
            var manager = Object.FindObjectOfType<GameManager>();
            manager.cardsPos = Enumerable.Range(0, 36).Select(i => new Vector2(i % 6, i / 6)).ToArray();
            manager.cardsSprites = Enumerable.Range(0, 20).Select(i => new Sprite { name = "s" + i }).ToArray();
            manager.cardsAudios = manager.cardsSprites.Select(s => new AudioClip { name = s.name }).ToArray();
        });
        Click(Find("Play"));
        var cards = Cards();
        Assert.Equal(36, cards.Select(c => (c.transform.position.x, c.transform.position.y)).Distinct().Count());
        // Each drawn sprite sits on exactly two cards, so 18 of the 20 sprites are used.
        Assert.All(cards.GroupBy(c => c.GetComponent<Card>().sp), pair => Assert.Equal(2, pair.Count()));
        Assert.All(cards, c => Assert.Equal(c.GetComponent<Card>().sp.name, c.GetComponent<AudioSource>().clip.name));
    }

    [Fact]
    public void UnmatchedPairTurnsBackAndAThirdClickWaits()
    {
        Click(Find("Play"));
        // Sorting by name puts each pair side by side. Cards 0 and 2 therefore differ, and card 4
        // is a third pick made while two cards are face up.
        var cards = Cards().OrderBy(c => c.name).ToArray();
        Click(cards[0]);
        Click(cards[2]);
        Click(cards[4]);
        Assert.Equal("card back", Shown(cards[4]));
        Wait(1.7);
        Assert.All(cards.Take(3), c => Assert.Equal("card back", Shown(c)));
        Click(cards[0]);
        Click(cards[1]);
        Assert.All(cards.Take(2), c => Assert.Equal(c.GetComponent<Card>().sp, c.GetComponent<SpriteRenderer>().sprite));
    }
}
