/*
 * Drives the game from standard input: Main registers the four scene builders and loads index 0,
 * then passes each input line to Run until ReadLine returns null. Run splits the line on spaces
 * and looks up its second and third words as active objects. It then turns the first word into a
 * SendMessage, a field change on a component, a run of fixed engine frames, or a printout of the
 * scene. A scene change that a script requests is carried out inside those frames, so later lines
 * find objects in whichever scene is loaded by then.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Invector;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: hands the engine its scenes, starts in Splash and plays typed commands, one a
/// line, until the input ends.
/// </summary>
public static class Game
{
    /// <summary>
    /// Length of each frame that "wait" runs: "wait 1.5" gives 1.5 / 0.02 = 75 frames, while "wait
    /// 0.01" gives exactly 0.5, which Math.Round takes to the even 0, so no frame runs.
    /// </summary>
    public const float FrameStep = 0.02f;

    public static void Main()
    {
        Start(0);
        for (string line; (line = Console.ReadLine()) != null;)
            Run(line);
    }

    public static void Start(int scene)
    {
        // List order fixes each scene's index: Splash 0, Main 1, LevelSelection 2, GamePlay 3.
        // Load takes an index and LoadSceneAsync looks a name up, both in this list, so the order
        // must match what the scripts ask for.
        Engine.buildList = new List<(string, Action)>
        {
            ("Splash", Scenes.BuildSplash), ("Main", Scenes.BuildMain),
            ("LevelSelection", Scenes.BuildLevelSelection), ("GamePlay", Scenes.BuildGamePlay),
        };
        Engine.Load(scene);
    }

    /// <summary>
    /// tap OBJECT METHOD [NUMBER], enter TRIGGER OBJECT, hit OBJECT OTHER, kill OBJECT,
    /// speed OBJECT KMH, wait SECONDS, show.
    /// </summary>
    public static void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Find skips inactive objects, so target and other are null for an inactive or unknown
        // name; the when clauses below then fail and the line falls through to default.
        var target = words.Length > 1 ? GameObject.Find(words[1]) : null;
        var other = words.Length > 2 ? GameObject.Find(words[2]) : null;
        try
        {
            switch (words.FirstOrDefault())
            {
                case null:
                    break;
                case "tap" when target && words.Length > 2:
                    // The number is boxed into the message argument, or null when the line has
                    // none. "tap X M 3" calls M(3) on every script of X, and a method without
                    // parameters ignores the value.
                    target.SendMessage(words[2], words.Length > 3 ? int.Parse(words[3]) : null);
                    break;
                case "enter" when target && other:
                    target.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
                    break;
                case "hit" when target && other:
                    target.SendMessage("OnCollisionEnter", new Collision(other));
                    break;
                case "kill" when target:
                    var character = target.GetComponent<vCharacter>();
                    // isDead is set before the listeners run, so each listener already sees the
                    // character as dead.
                    character.isDead = true;
                    character.onDead.Invoke(target);
                    break;
                case "speed" when target && words.Length > 2:
                    target.GetComponent<RCC_CarControllerV3>().speed = float.Parse(words[2], CultureInfo.InvariantCulture);
                    break;
                case "wait" when words.Length > 1:
                    for (int frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / FrameStep); frames > 0; frames--)
                        Engine.Step(FrameStep);
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("Unknown command or object: " + line);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is NullReferenceException)
        {
            Console.WriteLine("Cannot do: " + line);
        }
    }

    static void Show()
    {
        Console.WriteLine("Scene " + Engine.scene);
        // Objects inactive in the hierarchy, such as closed dialogs, are left out of the listing.
        foreach (var o in Engine.objects.Where(o => o.activeInHierarchy))
        {
            var text = o.GetComponent<Text>();
            var slider = o.GetComponent<Slider>();
            var button = o.GetComponent<Button>();
            Console.WriteLine("  " + o.name + (text ? ": " + text.text : "") + (slider ? ": " + slider.value : "")
                + (button ? (button.interactable ? " [button]" : " [button, locked]") : ""));
        }
        // A key that was never set prints as 0, the default of GetInt.
        Console.WriteLine("PlayerPrefs " + string.Join(", ", new[] { "CurrentLevel", "UnlockLevels", "RemoveAds" }
            .Select(key => key + " " + PlayerPrefs.GetInt(key))));
    }
}
