// What the game does, played through the example's scenes and commands on the stand-in's frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameTests
{
    private readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        // Debug.Log in the stubs writes to the console, so the game's logged lines collect here
        // for the asserts. Each test gets a new instance and starts with Game loaded.
        Console.SetOut(log);
        Program.Start();
        Play("play");
    }

    private static void Play(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Command(command);
        }
    }

    /// <summary>
    /// Works like Program.Find, but only among objects active in the hierarchy.
    /// </summary>
    private static T Shown<T>() => Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);

    /// <summary>
    /// An inactive door object is a wall. activeSelf is read so that doors of hidden rooms still
    /// count.
    /// </summary>
    private static IEnumerable<Door> Doors(Room room) => new[] { room.doorBottom, room.doorLeft, room.doorRight, room.doorTop }.Where(d => d.activeSelf).Select(d => d.GetComponent<Door>());

    private static Room Beyond(Room room, Door door) => Program.Find<RoomManager>().rooms.Single(r => r.idX == room.idX + door.changeX && r.idY == room.idY + door.changeY);

    private static string Toward(Door door) => door.changeX == 1 ? "right" : door.changeX == -1 ? "left" : door.changeY == 1 ? "down" : "up";

    // Walks along x, then along y, to the given point.
    private static void WalkTo(float x, float y)
    {
        Vector3 position = Shown<Character>().transform.position;
        // The character moves 0.25 per frame, so steps are distance / 0.25. From (0, 0) to (-3,
        // -1.25) this plays left 12, then down 5.
        Play((x < position.x ? "left " : "right ") + Math.Round(Math.Abs(x - position.x) / 0.25f), (y < position.y ? "down " : "up ") + Math.Round(Math.Abs(y - position.y) / 0.25f));
    }

    [Fact]
    public void PlayInMenuLoadsGame()
    {
        // The constructor has already left Menu, so Start runs again to return to it.
        Program.Start();
        Assert.Equal("Menu", SceneManager.current);
        Play("play");
        Assert.Equal("Game", SceneManager.current);
    }

    [Fact]
    public void DungeonOpensDoorsBetweenRoomsOfThePath()
    {
        // The path is logged as four rows of 0 or 1, each digit followed by a space. Character 2x
        // of row y is room (x, y), so row "0 1 1 0 " marks x 1 and 2. Cells off the grid count as
        // off the path.
        string[] rows = log.ToString().Split('\n').Where(l => Regex.IsMatch(l, "^([01] ){4}$")).ToArray();
        bool OnPath(int x, int y) => x >= 0 && x < 4 && y >= 0 && y < 4 && rows[y][2 * x] == '1';
        Room start = Shown<Room>();
        Assert.True(start.idY == 0 && OnPath(start.idX, 0) && Shown<Character>() != null);
        List<Room> rooms = Program.Find<RoomManager>().rooms;
        Room exit = rooms.Single(r => r.goat.activeSelf);
        Assert.True(exit.idY == 3 && OnPath(exit.idX, 3));
        foreach (Room room in rooms.Where(r => OnPath(r.idX, r.idY)))
        {
            // A door is open exactly when the room beyond it is on the path, which leaves edge
            // doors closed.
            Assert.Equal(OnPath(room.idX, room.idY - 1), room.doorTop.activeSelf);
            Assert.Equal(OnPath(room.idX, room.idY + 1), room.doorBottom.activeSelf);
            Assert.Equal(OnPath(room.idX - 1, room.idY), room.doorLeft.activeSelf);
            Assert.Equal(OnPath(room.idX + 1, room.idY), room.doorRight.activeSelf);
        }
    }

    [Fact]
    public void WalkingMovesAndFlipsTheCharacter()
    {
        Play("left 4");
        Character character = Shown<Character>();
        Animator animator = character.GetComponent<Animator>();
        Assert.Equal(-1, character.transform.position.x, 3);
        Assert.True(character.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal(0.25f, (float)animator.parameters["Speed"], 3);
        Assert.Equal(2, animator.parameters["Direction"]);
    }

    [Fact]
    public void AttackTurnsOnTheSwordOfTheFacingUntilTheClipEnds()
    {
        Character character = Shown<Character>();
        BoxCollider2D[] swords = { character.colliderFront, character.colliderBack, character.colliderLeft, character.colliderRight };
        string[] facings = { "down", "up", "left", "right" };
        for (int i = 0; i < 4; i++)
        {
            Play(facings[i], "attack");
            // Facings pair with swords in order: down with front, up with back.
            Assert.Same(swords[i].gameObject, Shown<SwordCollider>().gameObject);
            Play("wait 10");
            // Ten frames of 0.05 pass the 0.5 clip end, and ResetAttacking has hidden the sword
            // again.
            Assert.Null(Shown<SwordCollider>());
        }
    }

    [Fact]
    public void SwordKillsEnemy()
    {
        // The character ends at (3, 0.25) facing up. Its back sword at (3, 1.25) is 0.75 from the
        // enemy at (3, 2), while the body is 1.75 away.
        Play("right 12", "up 1");
        Assert.NotNull(Shown<Enemy>());
        Play("attack");
        Assert.Null(Shown<Enemy>());
    }

    [Fact]
    public void EnemyDamagesCharacterUnlessAttacking()
    {
        // Going up 6 from y -0.25 ends at 1.25, 0.75 below the enemy, while the clip still runs.
        // After it ends, the character steps away and back, because only a new overlap sends a
        // collision.
        Play("right 12", "down 1", "attack", "up 6");
        Assert.DoesNotContain("Damage", log.ToString());
        Play("wait 10", "down 4", "up 4");
        Assert.Contains("Damage", log.ToString());
    }

    [Fact]
    public void DoorChangesRoomForTheCharacterOnly()
    {
        Room start = Shown<Room>();
        Door door = Doors(start).First();
        bool across = door.changeX != 0;
        // Across, 35 steps reach x 8.75, putting the sword at 9.75, 0.95 from the door at 10.7,
        // while the body is 1.95 away. Vertically, 11 steps put the sword 0.65 from the door. Only
        // the sword touches, so the room stays.
        Play(Toward(door) + (across ? " 35" : " 11"), "attack", "wait 10");
        Assert.Contains("Door colliding", log.ToString());
        Assert.Same(start, Shown<Room>());

        // Four or three more steps bring the body within one unit of the door. The character moves
        // at once, but the next room shows only after some frames.
        Play(Toward(door) + (across ? " 4" : " 3"));
        Vector3 position = Program.Find<Character>().transform.position;
        Assert.Null(Shown<Room>());
        Assert.Equal(across ? -9.63f * door.changeX : 3.28f * door.changeY, across ? position.x : position.y, 3);
        Play("wait 5");
        Assert.Same(Beyond(start, door), Shown<Room>());
    }

    [Fact]
    public void GoatLoadsEnd()
    {
        Room exit = Program.Find<RoomManager>().rooms.Single(r => r.goat.activeSelf);
        Dictionary<Room, int> steps = new Dictionary<Room, int> { [exit] = 0 };
        // Runs breadth-first from the exit through open doors, so steps holds each room's door
        // count to the exit. TryAdd keeps the first, shortest count.
        for (Queue<Room> queue = new Queue<Room>(new[] { exit }); queue.Count > 0;)
        {
            Room room = queue.Dequeue();
            foreach (Room next in Doors(room).Select(d => Beyond(room, d)).Where(r => steps.TryAdd(r, steps[room] + 1)))
            {
                queue.Enqueue(next);
            }
        }
        for (Room room = Shown<Room>(); room != exit; room = Shown<Room>())
        {
            // ChangeRoom is called directly, and five frames let the next room show.
            Doors(room).First(d => steps[Beyond(room, d)] < steps[room]).ChangeRoom();
            Play("wait 5");
        }
        // The goat sits at (-3, -2) in the exit room, so ending at y -1.25 puts the character 0.75
        // from it.
        WalkTo(-3, -1.25f);
        Assert.Equal("End", SceneManager.current);
    }
}
