// The example: it does Unity's part on the stand-in (stubs/). It builds the scenes in code from the
// game's classes, starts in Menu and runs frames for typed commands, printing what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    // The attack clip's length; its end event calls Character.ResetAttacking.
    private const float attackClip = 0.5f;
    /// <summary>
    /// Clock time at which the running attack clip would end, or -1 when none runs. Run checks it
    /// after each frame and calls Character.ResetAttacking in place of the clip's end event.
    /// </summary>
    private static float attackEnd = -1;

    public static void Main()
    {
        Start();
        Console.WriteLine(Screen());
        string line;
        // Stops at the end of input or on a line that reads quit once trimmed. Each other line
        // runs its frames and prints the screen after them.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine(Command(line));
        }
    }

    public static void Start()
    {
        // Each frame advances the clock by 0.05, so 20 frames make a second and the 0.5 clip lasts
        // about ten frames.
        Time.deltaTime = 0.05f;
        SceneManager.scenes["Menu"] = () => new GameObject("Play button").AddComponent<SceneMan>();
        SceneManager.scenes["Game"] = BuildGame;
        SceneManager.scenes["End"] = () => new GameObject("Play again button").AddComponent<SceneMan>();
        // LoadScene only records the request. The frame below ends by clearing all objects and
        // building Menu, whose behaviours get Start on the following frame.
        SceneManager.LoadScene("Menu");
        Engine.Frame();
    }

    public static string Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The second word is a frame count, so "left 4" runs four frames. A missing or non-numeric
        // count gives one frame.
        int frames = words.Length > 1 && int.TryParse(words[1], out int count) ? count : 1;
        switch (words.FirstOrDefault())
        {
            case "play":
                Find<SceneMan>()?.LoadGame();
                // Two frames whatever count was typed: if LoadGame asks for a scene, the first
                // frame ends by building it and the second starts its behaviours.
                frames = 2;
                break;
            case "up":
            case "down":
            case "left":
            case "right":
                string axis = words[0] == "up" || words[0] == "down" ? "Vertical" : "Horizontal";
                // Up and right give +1, down and left give -1. The value stays held for all the
                // frames of the command.
                Input.axes[axis] = words[0] == "up" || words[0] == "right" ? 1 : -1;
                break;
            case "attack":
                // The button counts as pressed for exactly one frame, because frames is forced to
                // 1 and the set is cleared after Run. The clip end is then 0.5 after the current
                // clock.
                Input.buttonsDown.Add("Jump");
                attackEnd = Engine.time + attackClip;
                frames = 1;
                break;
            case "wait":
                break;
            default:
                // Unknown and empty lines run no frame and change no input.
                return "commands: play, up/down/left/right N, attack, wait N, quit";
        }
        Run(frames);
        // Input lasts only for its own command, so a later wait runs with nothing held.
        Input.axes.Clear();
        Input.buttonsDown.Clear();
        return Screen();
    }

    /// <summary>
    /// Returns the first component of that type on any object, active or not, in creation order, or
    /// the default (null for classes) when there is none.
    /// </summary>
    public static T Find<T>() => Engine.objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);

    private static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
            if (attackEnd >= 0 && Engine.time >= attackEnd)
            {
                attackEnd = -1;
                // Character is found here even while inactive. A second attack before this point
                // overwrites attackEnd, so only the latest end fires.
                Find<Character>()?.ResetAttacking();
            }
        }
    }

    private static string Screen()
    {
        // Lists only objects active in the hierarchy, with world positions to two decimals, e.g. "
        // Character (-1, 0)".
        IEnumerable<string> shown = Engine.objects.Where(o => o.activeInHierarchy)
            .Select(o => $"  {o.name} ({o.transform.position.x:0.##}, {o.transform.position.y:0.##})");
        return "[" + SceneManager.current + "]\n" + string.Join("\n", shown);
    }

    private static void BuildGame()
    {
        RoomManager roomManager = new GameObject("RoomManager").AddComponent<RoomManager>();
        roomManager.rooms = new List<Room>();
        // Builds a 4 by 4 grid row by row, so a room's list index is idY * 4 + idX. Every room
        // starts hidden.
        for (int y = 0; y < 4; y++)
        {
            for (int x = 0; x < 4; x++)
            {
                Room room = new GameObject("Room " + x + " " + y).AddComponent<Room>();
                room.gameObject.SetActive(false);
                room.idX = x;
                room.idY = y;
                // Doors sit at the room's edges as its children, so they hide with it. changeX and
                // changeY give the step to the neighbouring room: top means idY - 1 and bottom
                // means idY + 1.
                room.doorTop = MakeDoor(room, "top", 0, 4.4f, 0, -1);
                room.doorBottom = MakeDoor(room, "bottom", 0, -4.4f, 0, 1);
                room.doorLeft = MakeDoor(room, "left", -10.7f, 0, -1, 0);
                room.doorRight = MakeDoor(room, "right", 10.7f, 0, 1, 0);
                room.goat = MakeBox("Goat", "Goat", room.transform, -3, -2, false);
                room.goat.SetActive(false);
                MakeBox("Enemy", "Enemy", room.transform, 3, 2, false).AddComponent<Enemy>();
                roomManager.rooms.Add(room);
            }
        }

        // The player is no room's child, so it stays shown when rooms switch. It starts hidden.
        GameObject player = MakeBox("Character", "Player", null, 0, 0, false);
        player.SetActive(false);
        player.AddComponent<Animator>();
        player.AddComponent<SpriteRenderer>();
        Character character = player.AddComponent<Character>();
        // Front is below the character (y - 1) and back is above it.
        character.colliderFront = MakeSword(player, "front", 0, -1);
        character.colliderBack = MakeSword(player, "back", 0, 1);
        character.colliderLeft = MakeSword(player, "left", -1, 0);
        character.colliderRight = MakeSword(player, "right", 1, 0);
        roomManager.character = character;
    }

    private static GameObject MakeBox(string name, string tag, Transform parent, float x, float y, bool isTrigger)
    {
        GameObject box = new GameObject(name);
        box.tag = tag;
        // The parent is set before the position, so the given point is a world position.
        box.transform.parent = parent;
        box.transform.position = new Vector3(x, y);
        box.AddComponent<BoxCollider2D>().isTrigger = isTrigger;
        return box;
    }

    private static GameObject MakeDoor(Room room, string side, float x, float y, int changeX, int changeY)
    {
        GameObject door = MakeBox("Door " + side, "Untagged", room.transform, x, y, true);
        Door script = door.AddComponent<Door>();
        script.changeX = changeX;
        script.changeY = changeY;
        return door;
    }

    // A sword collider: a trigger beside the character's own box, reaching past it.
    private static BoxCollider2D MakeSword(GameObject player, string side, float x, float y)
    {
        // The sword sits one unit from the centre. Overlap in the stub needs a distance strictly
        // below one, so the sword never touches the character's own box.
        GameObject sword = MakeBox("Sword " + side, "SwordCollider", player.transform, x, y, true);
        sword.AddComponent<SwordCollider>();
        return sword.GetComponent<BoxCollider2D>();
    }
}
