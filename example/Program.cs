using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part: loads the main menu, then plays the player's touches typed on standard input,
/// one a line, until the input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Host.Start(0);
        string line;
        while (!Host.hasQuit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line.Trim());
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        // The end of input closes the game, which saves its preferences as quitting does.
        Application.Quit();
    }

    /// <summary>
    /// One typed command; an exception that the game throws is printed, as Unity logs it.
    /// </summary>
    private static void Run(string line)
    {
        string[] words = line.Split(' ', 2);
        string argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "tap":
                Button button = Find(argument)?.GetComponent<Button>();
                if (button == null) Console.WriteLine("No button named " + argument);
                else button.OnPointerClick(new PointerEventData());
                break;
            case "stick":
            case "release":
                Joystick joystick = Find("Joystick")?.GetComponent<Joystick>();
                if (joystick == null) Console.WriteLine("No joystick in this scene");
                else if (words[0] == "release") ((IPointerUpHandler)joystick).OnPointerUp(new PointerEventData());
                else ((IDragHandler)joystick).OnDrag(new PointerEventData { position = (Vector2)joystick.transform.position + new Vector2(float.Parse(argument, CultureInfo.InvariantCulture), 0f) });
                break;
            case "wait":
                Host.RunFrames(int.Parse(argument, CultureInfo.InvariantCulture));
                break;
            case "show":
                Show(argument);
                break;
            case "":
                break;
            default:
                Console.WriteLine("Commands: tap NAME, stick DX, release, wait FRAMES, show NAME");
                break;
        }
    }

    private static GameObject Find(string name)
    {
        return Host.FindAny(name);
    }

    /// <summary>
    /// What a screen would show of an object: where it is, whether it is shown, its animation
    /// state and its picture.
    /// </summary>
    private static void Show(string name)
    {
        GameObject o = Find(name);
        if (o == null)
        {
            Console.WriteLine("Nothing named " + name);
            return;
        }
        List<string> bools = new List<string>();
        Animator animator = o.GetComponent<Animator>();
        if (animator != null)
        {
            foreach (KeyValuePair<string, bool> pair in animator.boolParameters)
            {
                if (pair.Value) bools.Add(pair.Key);
            }
        }
        SpriteRenderer spriteRenderer = o.GetComponent<SpriteRenderer>();
        Image image = o.GetComponent<Image>();
        Sprite sprite = spriteRenderer?.sprite ?? image?.sprite;
        bool shown = o.activeInHierarchy && (spriteRenderer?.enabled ?? true) && (image?.enabled ?? true);
        Console.WriteLine(name + ": at " + (Vector2)o.transform.position
            + (shown ? ", shown" : ", hidden")
            + (image != null && image.fillAmount < 1f ? FormattableString.Invariant($", filled {image.fillAmount:0.00}") : "")
            + (bools.Count > 0 ? ", " + string.Join(", ", bools) : "")
            + (sprite != null ? ", sprite " + sprite.name : ""));
    }
}
