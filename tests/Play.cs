using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scenes as a player would: the stick, button taps and frames, with the
/// preferences in a file of the test's own and the printed lines kept.
/// </summary>
public abstract class Play : IDisposable
{
    protected readonly StringWriter output = new StringWriter();
    private readonly TextWriter console = Console.Out;

    protected Play()
    {
        Console.SetOut(output);
        Host.prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
        Scenes.Register();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(Host.prefsPath);
    }

    /// <summary>
    /// Starts the game on the scene, with only the given preferences saved if any are given, else
    /// with those saved before.
    /// </summary>
    protected static void Start(int scene, params (string key, int value)[] prefs)
    {
        if (prefs.Length > 0)
        {
            PlayerPrefs.DeleteAll();
            foreach ((string key, int value) in prefs)
            {
                PlayerPrefs.SetInt(key, value);
            }
            PlayerPrefs.Save();
        }
        Host.Start(scene);
    }

    /// <summary>
    /// The level, once the vampire has risen from its coffin.
    /// </summary>
    protected static void Level()
    {
        Start(1);
        Frames(80);
    }

    protected static void Frames(int count) => Host.RunFrames(count);

    protected static GameObject Named(string name) => Host.FindAny(name);

    protected static T Get<T>(string name) => Named(name).GetComponent<T>();

    protected static PlayerController Vampire => Get<PlayerController>("MainCharacter");

    protected static MinionController Minion => Get<MinionController>("Minion");

    protected static Vector2 At(string name) => Named(name).transform.position;

    protected static void Tap(string button) => Get<Button>(button).OnPointerClick(new PointerEventData());

    protected static void Stick(float dx)
    {
        Joystick joystick = Get<Joystick>("Joystick");
        ((IDragHandler)joystick).OnDrag(new PointerEventData { position = (Vector2)joystick.transform.position + new Vector2(dx, 0f) });
    }

    protected static void Release() => ((IPointerUpHandler)Get<Joystick>("Joystick")).OnPointerUp(new PointerEventData());

    /// <summary>
    /// Sets a body where a test needs it, at rest.
    /// </summary>
    protected static void Place(string name, float x, float y)
    {
        Rigidbody2D body = Get<Rigidbody2D>(name);
        body.position = new Vector2(x, y);
        body.velocity = Vector2.zero;
    }

    /// <summary>
    /// A piece of Ground-layer wall or ceiling.
    /// </summary>
    protected static GameObject Block(float x, float y, float width, float height)
    {
        GameObject block = new GameObject("Block");
        block.layer = LayerMask.NameToLayer("Ground");
        block.transform.position = new Vector3(x, y, 0f);
        block.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return block;
    }

    /// <summary>
    /// Walks the vampire into the minion until the bite has made it an ally, then lets go.
    /// </summary>
    protected static void Bite()
    {
        Stick(100f);
        for (int i = 0; i < 200 && !Minion.isAlly; i++)
        {
            Frames(1);
        }
        Release();
        Frames(20);
    }

    /// <summary>
    /// Makes the minion an ally, swaps to it and walks it up to Crate B.
    /// </summary>
    protected static void MinionAtCrate()
    {
        Bite();
        Tap("Button - Swap");
        Stick(100f);
        Frames(10);
        Release();
        Frames(5);
    }

    /// <summary>
    /// The pitch the sound last played at.
    /// </summary>
    protected float Pitch(string sound)
    {
        string all = output.ToString();
        int at = all.LastIndexOf("[sound] " + sound + " at pitch ") + sound.Length + 18;
        return float.Parse(all.Substring(at, 4), System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// How many times the game has printed the text, a sound's line for one.
    /// </summary>
    protected int Count(string text)
    {
        string all = output.ToString();
        int count = 0;
        for (int i = all.IndexOf(text); i >= 0; i = all.IndexOf(text, i + text.Length))
        {
            count++;
        }
        return count;
    }
}
