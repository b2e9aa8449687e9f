// The host's part that Unity's player and scenes would do: makes the scenes, runs the frames and hands
// typed clicks and keys to the scripts (click X Y, back, wait SECONDS), then shows what a player sees and hears.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

Engine.Reset("PlayerPrefs.txt");
Scenes.Register();
// LoadScene only marks the scene as pending. The Frame(0) that follows builds it, runs Awake and
// Start, and also loads any scene a script asks for meanwhile.
SceneManager.LoadScene(0);
Engine.Frame(0);
Show();
// The loop ends at the end of input or as soon as a script quits the game.
for (string line; !Engine.quit && (line = Console.ReadLine()) != null;)
{
    var word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    switch (word.FirstOrDefault())
    {
        // X and Y are world units. The click hits the first active object with an enabled collider
        // within 0.5 of both coordinates.
        case "click": Engine.Frame(0, new Vector3(float.Parse(word[1]), float.Parse(word[2]), 0)); break;
        case "back": Engine.Frame(0, keyDown: KeyCode.Escape); break;
        // Game time moves in 0.02 s frames, rounded up, so "wait 0.03" runs 2 frames.
        case "wait": for (var n = Math.Ceiling(double.Parse(word[1]) / 0.02); n-- > 0;) Engine.Frame(0.02f); break;
        // The continue skips Show, so an unknown command prints nothing but the help.
        default: Console.WriteLine("commands: click X Y, back, wait SECONDS"); continue;
    }
    Show();
}

static void Show()
{
    Console.WriteLine($"scene {SceneManager.GetActiveScene().name}{(Engine.quit ? ", the game quits" : "")}");
    foreach (var o in Engine.objects.Where(o => o.activeSelf && o.GetComponent<SpriteRenderer>()?.sprite != null))
        Console.WriteLine($"  {o.GetComponent<SpriteRenderer>().sprite.name} at {o.transform.position} scale {o.transform.localScale}");
    Console.WriteLine($"volume {AudioListener.volume}, camera aspect {Camera.main.aspect}, sleep timeout {Screen.sleepTimeout}");
    // Each clip played since the last Show is listed once and then forgotten.
    Engine.heard.ForEach(clip => Console.WriteLine("  plays " + clip));
    Engine.heard.Clear();
}

// The scenes in build order, made in code as the scripts expect them; art and sound are named blanks.
public static class Scenes
{
    public static void Register()
    {
        // The empty clip name still gives the SoundManager an AudioSource. It has no sprite, so it
        // can't be seen or clicked.
        Engine.scenes.Add(("0. Boot", () => Add<SoundManager>("SoundManager", 0, 0, null, "").ac = new[] { Clip("click") }));
        Engine.scenes.Add(("1. Main", () =>
        {
            Add<CameraAspect>("Main Camera", 0, 0).gameObject.AddComponent<Camera>();
            var sound = Add<AudioController>("Sound", 3, 3, "sound on");
            // The "on" sprite is the one the button starts with.
            sound.on = sound.GetComponent<SpriteRenderer>().sprite;
            sound.off = new Sprite { name = "sound off" };
            Add<OpenLevel>("Play", 0, 0, "play").levelName = "2. Game";
            // In the menu Back goes to "Quit". The tests show Escape there ends the game.
            Add<BackAndroid>("Back", 0, 0).ParentLeveleName = "Quit";
            Add<PlaySound>("Drum", -2, -2, "drum", "drum roll");
            Add<PlaySound>("Bell", 2, -2, "bell", "ding");
        }));
        Engine.scenes.Add(("2. Game", () =>
        {
            var game = Add<GameManager>("GameManager", 0, 0, null, "check");
            var card = Add<Card>("card", 0, 0, "card back", "");
            // The template card leaves the object list, so it is never shown, clicked, updated or
            // woken. It is only the source that copies are made from.
            Engine.objects.Remove(card.gameObject);
            game.card = card.gameObject;
            game.cardBg = card.GetComponent<SpriteRenderer>().sprite;
            var animals = new[] { "cat", "dog", "cow", "duck", "frog", "lion", "owl", "pig" };
            game.cardsSprites = animals.Select(a => new Sprite { name = a }).ToArray();
            game.cardsAudios = animals.Select(a => Clip(a + " sound")).ToArray();
            // This gives a 4 by 3 grid with x in -3, -1, 1, 3 and y in 2, 0, -2. For example, i =
            // 5 gives (-1, 0).
            game.cardsPos = Enumerable.Range(0, 12).Select(i => new Vector2(i % 4 * 2 - 3, 2 - i / 4 * 2)).ToArray();
            game.particles = Add<Transform>("particles", 0, 0, "particles", null).gameObject;
            game.particles.SetActive(false);
            Add<OpenLevel>("Home", -5, 3, "home").levelName = "1. Main";
            Add<BackAndroid>("Back", 0, 0).ParentLeveleName = "1. Main";
            Add<CameraAspect>("Main Camera", 0, 0).gameObject.AddComponent<Camera>();
        }));
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    // An object with the script T at (x, y); with a sprite it can be seen and clicked, with a clip it has an AudioSource.
    static T Add<T>(string name, float x, float y, string sprite = null, string clip = null) where T : Component, new()
    {
        var o = new GameObject(name);
        o.transform.position = new Vector3(x, y, 0);
        if (sprite != null)
        {
            o.AddComponent<SpriteRenderer>().sprite = new Sprite { name = sprite };
            o.AddComponent<Collider2D>();
        }
        if (clip != null) o.AddComponent<AudioSource>().clip = Clip(clip);
        // GetComponent comes first so that Add<Transform> returns the Transform every object
        // already has, rather than adding a second one.
        return o.GetComponent<T>() ?? o.AddComponent<T>();
    }
}
