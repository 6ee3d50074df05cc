// The host's part, which the Unity engine plays in the real game: builds the scenes in code as the scene
// files would hold them, runs the frames, feeds the keys, axes, contacts and button clicks read from
// standard input, and prints what changed after each command.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The shown map is the only instance state; the scene list, input, time and scene-manager fields
/// it writes are static in the stubs, so only one Host should be driven at a time.
/// </summary>
public class Host
{
    /// <summary>
    /// Returned for any unmatched command, including a known word with the wrong argument count or
    /// an unparsable number; no frame runs then.
    /// </summary>
    const string Usage = "commands: key e|c|escape, move X Y, wait SECONDS, touch A B, part A B, type TEXT, click pause|submit";

    /// <summary>
    /// The last description printed for each object, keyed by reference; Load empties it, so every
    /// object of a new scene reports as appeared.
    /// </summary>
    readonly Dictionary<GameObject, string> shown = new Dictionary<GameObject, string>();

    public static void Main()
    {
        Host host = new Host();
        Console.Write(host.Changes());
        string line;
        // The loop also stops once the menu scene, build index 0, is active, right after Do has
        // printed the menu's first state.
        while (SceneManager.active != 0 && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.Write(host.Do(line));
        }
    }

    public Host()
    {
        // Only Awake and Start run here, so the first Changes shows the game as Start left it,
        // before any frame.
        Load(1);
    }

    /// <summary>Applies one command, runs the frames after it, and returns what changed.</summary>
    public string Do(string line)
    {
        // The limit of two keeps everything after the first word intact, so type can set a name
        // that holds spaces.
        string[] words = line.Trim().Split(' ', 2);
        string[] args = words.Length > 1 ? words[1].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0];
        // Every command but wait runs exactly one frame after its input is applied.
        int frames = 1;
        switch (words[0])
        {
            case "key" when args.Length == 1:
                // Holds for one frame only, because Frame clears it after Update.
                Input.keyDown = args[0];
                break;
            // Axes stay held across commands until changed or a scene loads, so "move 0 0" is
            // needed to stop.
            case "move" when args.Length == 2 && float.TryParse(args[0], out float x) && float.TryParse(args[1], out float y):
                Input.axes["Horizontal"] = x;
                Input.axes["Vertical"] = y;
                break;
            case "wait" when args.Length == 1 && float.TryParse(args[0], out float seconds):
                // At 0.02 s a frame, "wait 1" runs 50 frames and "wait 0" none, which only lets a
                // pending scene request load.
                frames = (int)Math.Round(seconds / Time.frameLength);
                break;
            // The guard covers both words: both objects must exist, else the usage text is
            // returned.
            case "touch" or "part" when args.Length == 2 && Find(args[0]) != null && Find(args[1]) != null:
                Contact(Find(args[0]), Find(args[1]), words[0] == "touch" ? "Enter" : "Exit");
                break;
            case "type" when words.Length > 1:
                // The first input field in creation order gets the text; First throws if the scene
                // has none, as in the menu.
                GameObject.scene.Select(o => o.GetComponent<TMP_InputField>()).First(field => field != null).text = words[1];
                break;
            case "click" when words.Length > 1 && words[1] == "pause":
                // The click calls the controller through its static Instance, as the pause and
                // submit buttons would.
                GameController.Instance.TogglePauseGame();
                break;
            case "click" when words.Length > 1 && words[1] == "submit":
                GameController.Instance.SubmitPlayerNameAndScore();
                break;
            default:
                return Usage + "\n";
        }
        // Frames stop as soon as a script calls LoadScene, so the old scene runs no frames after
        // the request; the load itself waits until after the loop.
        for (int i = 0; i < frames && SceneManager.requested == null; i++)
        {
            Frame();
        }
        if (SceneManager.requested is int index)
        {
            Load(index);
        }
        return Changes();
    }

    /// <summary>Each object that appeared, changed or left since the last call.</summary>
    public string Changes()
    {
        string output = "";
        // ToList copies the gone keys first, since the loop removes them from shown.
        foreach (GameObject gone in shown.Keys.Except(GameObject.scene).ToList())
        {
            output += gone.name + " left\n";
            shown.Remove(gone);
        }
        foreach (GameObject o in GameObject.scene)
        {
            string now = Describe(o);
            if (!shown.TryGetValue(o, out string before) || before != now)
            {
                // A missing entry leaves before null, giving "appeared"; a multi-line text is
                // indented four spaces after each line break.
                output += o.name + (before == null ? " appeared: " : ": ") + now.Replace("\n", "\n    ") + "\n";
            }
            shown[o] = now;
        }
        return output;
    }

    /// <summary>What the player sees of the named object: a text's content, else whether it shows and where.</summary>
    public string Look(string name) => Describe(Find(name));

    static string Describe(GameObject o)
    {
        // A text component, even holding "", wins over position; the on-screen text comes before
        // the input field's.
        string text = o.GetComponent<TextMeshProUGUI>()?.text ?? o.GetComponent<TMP_InputField>()?.text;
        Vector3 p = o.transform.position;
        // "0.##" drops trailing zeros: 14.3 prints as 14.3, 12 as 12 and -1.04 as -1.04.
        return text ?? $"{(o.activeSelf ? "shown" : "hidden")} at ({p.x:0.##}, {p.y:0.##}, {p.z:0.##})";
    }

    /// <summary>
    /// Returns the first object made with that name, or null when none has it.
    /// </summary>
    static GameObject Find(string name) => GameObject.scene.Find(o => o.name == name);

    void Load(int buildIndex)
    {
        GameObject.scene.Clear();
        shown.Clear();
        Input.axes.Clear();
        // Set before building so scripts reading GetActiveScene in Awake or Start see the new
        // index; clearing requested keeps an old request from loading again.
        SceneManager.active = buildIndex;
        SceneManager.requested = null;
        if (buildIndex == 0)
        {
            HighScoreController board = new GameObject("HighScoreController").AddComponent<HighScoreController>();
            board.player1Name = Text("player1Name");
            board.player1Score = Text("player1Score");
            board.player2Name = Text("player2Name");
            board.player2Score = Text("player2Score");
            board.player3Name = Text("player3Name");
            board.player3Score = Text("player3Score");
        }
        else
        {
            BuildGame();
        }
        // Awake reaches every object before Start reaches any.
        Send("Awake");
        Send("Start");
    }

    void BuildGame()
    {
        // Made first, so that what the player does in a frame shows in that frame's controller Update.
        GameObject playerBody = Body("player", 0, 0, false);
        GameController controller = new GameObject("GameController").AddComponent<GameController>();
        controller.hintText = Text("hintText");
        controller.noteText = Text("noteText");
        controller.inventoryText = Text("inventoryText");
        controller.timerText = Text("timerText");
        controller.endGameText = Text("endGameText");
        controller.gameWinPanel = new GameObject("gameWinPanel");
        controller.pauseMenuPanel = new GameObject("pauseMenuPanel");
        controller.userInputfield = new GameObject("nameField").AddComponent<TMP_InputField>();
        controller.spawnLocation = new GameObject("spawn");

        controller.player = playerBody;
        Player player = playerBody.AddComponent<Player>();
        player.rb = playerBody.AddComponent<Rigidbody2D>();
        player.animator = playerBody.AddComponent<Animator>();
        player.hintText = controller.hintText;

        // Each row is item type, value and note text; the "\\n" is a backslash and n, while the
        // test expects a real line break in noteText.
        string[,] notes =
        {
            { "combo", "4", "A soggy note: the first number is 4.\\nThe rest lie deeper in the sewer." },
            { "combo", "8", "Scratched on the pipe: the second number is 8." },
            { "combo", "3", "Written in slime: the last number is 3." },
            { "trash", "", "Just an old banana peel." },
        };
        // One prefab shared by all spots; the tests see its copies as "searchedIcon(Clone)".
        GameObject searchedIcon = Prefab("searchedIcon");
        controller.searchableLocations = new SearchableLocation[notes.GetLength(0)];
        for (int i = 0; i < notes.GetLength(0); i++)
        {
            // Spots sit at x = 2, 4, 6 and 8 on y = 2 as triggers; spot 3 is the trash row with an
            // empty value.
            SearchableLocation spot = Body("SearchableLocation" + i, 2 + 2 * i, 2, true).AddComponent<SearchableLocation>();
            spot.itemType = notes[i, 0];
            spot.itemValue = notes[i, 1];
            spot.itemText = notes[i, 2];
            spot.searchedIcon = searchedIcon;
            controller.searchableLocations[i] = spot;
        }

        // A trigger with no script, which the tests expect to leave the scene when the player
        // touches it.
        Body("sewer_key", 3, -2, true);
        GameObject lockedIcon = Prefab("lockedIcon");
        GameObject unlockedIcon = Prefab("unlockedIcon");
        controller.unlockableDoors = new UnlockableDoor[2];
        for (int i = 0; i < 2; i++)
        {
            // Doors are solid at x = 10 and 14, so contacts with them send collision messages, not
            // trigger ones.
            UnlockableDoor door = Body("doorblock" + i, 10 + 4 * i, 0, false).AddComponent<UnlockableDoor>();
            door.lockedSprite = lockedIcon;
            door.unlockedSprite = unlockedIcon;
            controller.unlockableDoors[i] = door;
        }

        // Solid, starting at y = -3; the tests expect it to climb 0.04 a frame.
        GameObject ghost = Body("ghost", 12, -3, false);
        ghost.tag = "Enemy";
        NPCMovement patrol = ghost.AddComponent<NPCMovement>();
        patrol.rb = ghost.AddComponent<Rigidbody2D>();
        patrol.directionToMove = "vertical";
        Body("Walls", 0, 6, false);
        Body("finish", 18, 0, true).tag = "Finish";
    }

    static TextMeshProUGUI Text(string name) => new GameObject(name).AddComponent<TextMeshProUGUI>();

    /// <summary>A blank prefab: an object kept out of the scene, to be copied by Instantiate.</summary>
    static GameObject Prefab(string name)
    {
        GameObject prefab = new GameObject(name);
        // The constructor put it in the scene, so it is taken out at once; it gets no messages and
        // Changes never lists it.
        GameObject.scene.Remove(prefab);
        return prefab;
    }

    static GameObject Body(string name, float x, float y, bool trigger)
    {
        GameObject body = new GameObject(name);
        body.transform.position = new Vector3(x, y, 0);
        // isTrigger decides whether Contact sends trigger or collision messages.
        body.AddComponent<Collider2D>().isTrigger = trigger;
        return body;
    }

    /// <summary>The physics report that a and b meet or part, sent to both.</summary>
    static void Contact(GameObject a, GameObject b, string phase)
    {
        // One trigger makes the whole contact a trigger for both sides; an object without a
        // Collider2D counts as solid.
        bool trigger = a.GetComponent<Collider2D>()?.isTrigger == true || b.GetComponent<Collider2D>()?.isTrigger == true;
        // Builds names such as OnTriggerEnter2D or OnCollisionExit2D; triggers pass the other's
        // collider, collisions a Collision2D holding the other object.
        void Tell(GameObject to, GameObject other) => to.SendMessage(trigger ? "OnTrigger" + phase + "2D" : "OnCollision" + phase + "2D",
            trigger ? other.GetComponent<Collider2D>() : new Collision2D { gameObject = other });
        Tell(a, b);
        Tell(b, a);
    }

    /// <summary>One frame as Unity runs it: physics only while time runs, then Update.</summary>
    static void Frame()
    {
        // With time stopped, FixedUpdate is skipped but Update still runs, so keys such as escape
        // keep working.
        if (Time.timeScale > 0)
        {
            Send("FixedUpdate");
        }
        Send("Update");
        Input.keyDown = null;
    }

    static void Send(string methodName)
    {
        // The copy lets scripts make or destroy objects during the pass; objects made now get the
        // message only from the next pass.
        foreach (GameObject o in GameObject.scene.ToList())
        {
            o.SendMessage(methodName);
        }
    }
}
