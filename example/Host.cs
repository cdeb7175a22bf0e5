/*
 * Runs the game without the engine, driven by typed commands. StartGame sets the screen size and a
 * fixed frame time, then has Engine load build index 1, the level. Main then reads console lines
 * until input ends or a quit is requested. Command parses each line and either holds an input
 * action through Hold for the given number of frames or presses an end-screen button, then returns
 * Show's text. BuildLevel and BuildEndScreen are build-list entries that Engine runs on every load
 * of their index, so each load gets fresh objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: lays out the scenes of the build list in code, turns typed commands into
/// the player's input, runs frames on the stand-in and prints what the screen would show.
/// </summary>
public static class Host
{
    // Art is blank, so the square colours only need to differ; they print as "colour 1" to "colour 8".
    private static readonly Color[] s_SquareColors =
    {
        new Color(1, 0.5f, 0), new Color(1, 1, 0), new Color(0, 1, 1), new Color(1, 0, 1),
        new Color(0.5f, 0, 1), new Color(1, 0.5f, 0.5f), new Color(0.5f, 0.5f, 0), new Color(0, 0.5f, 0.5f),
    };
    /// <summary>
    /// Grey is given to the victory flag icon and is one of the names Name can print.
    /// </summary>
    private static readonly Color s_Grey = new Color(0.5f, 0.5f, 0.5f);

    /// <summary>
    /// Each value goes into the Move action boxed as a Vector2, so a ReadValue&lt;Vector2&gt; on it
    /// unboxes; a boxed Vector3 would fail that cast.
    /// </summary>
    private static readonly Dictionary<string, Vector2> s_Directions = new Dictionary<string, Vector2>
    {
        ["right"] = new Vector2(1, 0), ["left"] = new Vector2(-1, 0), ["up"] = new Vector2(0, 1), ["down"] = new Vector2(0, -1),
    };

    // Build index 0 is the menu, which has no script.
    public static readonly List<Action> BuildList = new List<Action> { () => { }, BuildLevel, BuildEndScreen };

    public static void Main()
    {
        StartGame();
        string line;
        // The loop stops when console input ends or when Application.Quit has set
        // Engine.QuitRequested.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.Write(Command(line));
        }
    }

    public static void StartGame()
    {
        Screen.width = 800;
        Screen.height = 600;
        // Each frame adds this fixed 0.02 s of game time, so 50 frames make one second.
        Time.deltaTime = 0.02f;
        // Index 1 skips the empty menu entry. Engine.Start also clears the quit flag and the
        // clock, so StartGame can be called again to begin afresh.
        Engine.Start(BuildList, 1);
    }

    /// <summary>
    /// Carries out one typed command and returns what the screen shows after it.
    /// </summary>
    public static string Command(string line)
    {
        // Removing empty entries makes repeated spaces harmless. Command words are matched
        // case-sensitively.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames = 0;
        // Only exactly two words whose second parses as an int count, e.g. "up 5". So "up", "up x"
        // and "up 5 6" fall through to the unknown-command reply.
        bool counted = words.Length == 2 && int.TryParse(words[1], out frames);
        // An empty or all-space line gives no words and so ends up as unknown.
        string word = words.Length > 0 ? words[0] : "";

        if (counted && s_Directions.ContainsKey(word))
        {
            Hold("Move", s_Directions[word], frames);
        }
        else if (counted && word == "wait")
        {
            // A null value reads as not pressed, so wait runs frames with nothing held.
            Hold("Move", null, frames);
        }
        else if (words.Length == 1 && word == "reset")
        {
            // Reset is held for one frame, with a boxed float as its value.
            Hold("Reset", 1f, 1);
        }
        else if (words.Length == 1 && (word == "restart" || word == "quit"))
        {
            // Only the end-screen scene has an EndManager, so anywhere else the command is refused
            // without running a frame.
            EndManager endManager = GameObject.Find("EndManager")?.GetComponent<EndManager>();
            if (endManager == null)
            {
                return $"there is no {word} button here\n";
            }
            if (word == "restart")
            {
                endManager.RestartGame();
            }
            else
            {
                endManager.Quit();
            }
            // A frame is needed because Engine.Frame is where a scene asked for through
            // SceneManager.LoadScene actually loads.
            Engine.Frame();
        }
        else
        {
            // Unknown commands run no frame and show no screen.
            return $"unknown command: {line}\n";
        }
        return Show();
    }

    // Holds the action for each frame, on whatever scene is loaded at the time.
    private static void Hold(string action, object value, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            // Looked up anew every frame, because a frame may load another scene, which replaces
            // every object. On a scene without a GameManager, such as the end screen, frames still
            // run with nothing held.
            InputAction held = GameObject.Find("GameManager")?.GetComponent<PlayerInput>().actions[action];
            if (held != null)
            {
                // Set before the frame so Update sees it pressed, and cleared after it so nothing
                // stays held between commands.
                held.value = value;
            }
            Engine.Frame();
            if (held != null)
            {
                held.value = null;
            }
        }
    }

    private static void BuildLevel()
    {
        // A half-height of 6 on 600 px gives 600 / 12 = 50 px per unit, so the 800 px view spans
        // 16 units, x from -8 to 8 around the camera at the origin.
        new GameObject("Main Camera").AddComponent<Camera>().orthographicSize = 6;

        GameObject manager = new GameObject("GameManager");
        PlayerInput input = manager.AddComponent<PlayerInput>();
        input.actions["Move"] = new InputAction();
        input.actions["Reset"] = new InputAction();
        // The manager and the player script share this one PlayerInput, which Hold finds through
        // the GameManager name.
        manager.AddComponent<GameManager>().m_PlayerInput = input;

        // Built outside the scene, the prefab gets no Update or collisions and is never found by
        // Find or Show; only its Instantiate copies are.
        GameObject square = new GameObject("Square", false) { layer = 3 };
        square.AddComponent<SpriteRenderer>();
        square.AddComponent<BoxCollider2D>();
        // SpriteCollider is what Show and the tests use to pick out square copies.
        square.AddComponent<SpriteCollider>();

        GameObject root = Place("Root", -6, -4, 0.2f);
        root.tag = "Player";
        root.AddComponent<Animator>();
        RootController controller = root.AddComponent<RootController>();
        controller.m_PlayerInput = input;
        controller.m_Speed = 5;
        controller.m_LevelPar = 3;
        controller.m_SquarePrefab = square;
        controller.m_BluePoint = new GameObject("BluePoint");
        controller.m_SquareCounterUI = new GameObject("SquareCounter").AddComponent<Image>();
        controller.m_SquareCounterText = new GameObject("SquareCounterText").AddComponent<TMP_Text>();
        controller.m_ParText = new GameObject("ParText").AddComponent<TMP_Text>();
        // Taken from s_SquareColors so that Name prints them as colour 1 to colour 8.
        controller.m_SquareColor01 = s_SquareColors[0];
        controller.m_SquareColor02 = s_SquareColors[1];
        controller.m_SquareColor03 = s_SquareColors[2];
        controller.m_SquareColor04 = s_SquareColors[3];
        controller.m_SquareColor05 = s_SquareColors[4];
        controller.m_SquareColor06 = s_SquareColors[5];
        controller.m_SquareColor07 = s_SquareColors[6];
        controller.m_SquareColor08 = s_SquareColors[7];

        GameObject button = Place("VictoryButton", 5, 4, 1);
        button.AddComponent<SpriteRenderer>();
        VictoryButton victoryButton = button.AddComponent<VictoryButton>();
        victoryButton.m_LevelTimer = 1;
        victoryButton.m_FinalStuff.Add(new GameObject("FinalStuff").AddComponent<SpriteRenderer>());
        new GameObject("VictoryFlagIcon").AddComponent<SpriteRenderer>().color = s_Grey;

        // This order is also the pieces' order in Engine.Objects, and so in Show and in the tests.
        foreach (Vector2 position in new[] { new Vector2(-4, -2), new Vector2(1, 1) })
        {
            GameObject piece = Place("Piece", position.x, position.y, 0.5f);
            piece.AddComponent<SpriteRenderer>();
            Bonus bonus = piece.AddComponent<Bonus>();
            bonus.m_Animator = piece.AddComponent<Animator>();
            victoryButton.m_Pieces.Add(bonus);
        }

        MusicManager music = new GameObject("MusicManager").AddComponent<MusicManager>();
        music.m_FadeInSpeed = 0.25f;
        // Sources are added in pairs, so index i of both lists belongs together. Show indexes
        // InstruMusics by ChipMusics' count, so both lists must stay the same length.
        for (int i = 0; i < 8; i++)
        {
            music.ChipMusics.Add(music.gameObject.AddComponent<AudioSource>());
            music.InstruMusics.Add(music.gameObject.AddComponent<AudioSource>());
        }
    }

    private static void BuildEndScreen()
    {
        new GameObject("EndManager").AddComponent<EndManager>();
    }

    private static GameObject Place(string name, float x, float y, float size)
    {
        GameObject placed = new GameObject(name);
        placed.transform.position = new Vector3(x, y, 0);
        // Size is the full side, centred on the position, e.g. size 1 at (5, 4) spans x 4.5 to
        // 5.5.
        placed.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        return placed;
    }

    private static string Show()
    {
        // The scene line is always printed; the rest only on a scene that has a Root.
        StringBuilder screen = new StringBuilder($"scene {SceneManager.GetActiveScene().buildIndex}\n");
        GameObject root = GameObject.Find("Root");
        if (root != null)
        {
            RootController controller = root.GetComponent<RootController>();
            screen.Append($"point {At(root.transform.position)}\n");
            screen.Append($"counter {controller.m_SquareCounterText.text} in {Name(controller.m_SquareCounterText.color)} on {Name(controller.m_SquareCounterUI.color)}, par text {Name(controller.m_ParText.color)}\n");
            // Engine.Objects keeps creation order, so squares print oldest first.
            foreach (GameObject placed in Engine.Objects)
            {
                SpriteRenderer renderer = placed.GetComponent<SpriteRenderer>();
                if (placed.GetComponent<SpriteCollider>() != null)
                {
                    screen.Append($"square at {At(placed.transform.position)} size {Number(renderer.size.x)} {Name(renderer.color)}\n");
                }
                else if (placed.GetComponent<Bonus>() != null)
                {
                    screen.Append($"piece at {At(placed.transform.position)} {(placed.GetComponent<Bonus>().isValidated ? "validated" : "not validated")} {Name(renderer.color)}\n");
                }
            }
            screen.Append($"button {Name(GameObject.Find("VictoryButton").GetComponent<SpriteRenderer>().color)}, flag {Name(GameObject.Find("VictoryFlagIcon").GetComponent<SpriteRenderer>().color)}, final stuff {(GameObject.Find("FinalStuff").GetComponent<SpriteRenderer>().enabled ? "shown" : "hidden")}\n");

            MusicManager music = GameObject.Find("MusicManager").GetComponent<MusicManager>();
            screen.Append("music (chip/instrument)");
            for (int i = 0; i < music.ChipMusics.Count; i++)
            {
                screen.Append($" {Number(music.ChipMusics[i].volume)}/{Number(music.InstruMusics[i].volume)}");
            }
            screen.Append('\n');

            foreach (GameObject placed in Engine.Objects)
            {
                Animator animator = placed.GetComponent<Animator>();
                if (animator != null && animator.triggers.Count > 0)
                {
                    screen.Append($"{placed.name} plays {string.Join(", ", animator.triggers)}\n");
                    // Clearing after printing shows each trigger once per command, even if it was
                    // set on several frames.
                    animator.triggers.Clear();
                }
            }
        }
        return screen.ToString();
    }

    private static string Number(float value)
    {
        // Two decimals in the invariant culture keep output the same on any locale: 0.8 prints
        // "0.80" and -4.1 prints "-4.10".
        return value.ToString("0.00", CultureInfo.InvariantCulture);
    }

    private static string At(Vector3 position)
    {
        return $"{Number(position.x)} {Number(position.y)}";
    }

    private static string Name(Color color)
    {
        // Colours compare exactly, field by field, so (1, 1, 0) is colour 2, but a slightly
        // different value or alpha matches nothing.
        int square = Array.IndexOf(s_SquareColors, color);
        if (square >= 0)
        {
            return $"colour {square + 1}";
        }
        string[] names = { "red", "green", "blue", "white", "black", "grey" };
        int named = Array.IndexOf(new[] { Color.red, Color.green, Color.blue, Color.white, Color.black, s_Grey }, color);
        // A colour matching none of the fourteen prints its four raw components.
        return named >= 0 ? names[named] : $"rgba({color.r}, {color.g}, {color.b}, {color.a})";
    }
}
