// A plain stand-in of the Unity engine, with only the members that the scripts and the example call.
// The host (example/Program.cs) registers the scenes, sets Input and Time and calls Engine.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public class Object
{
    /// <summary>
    /// Unity defers destruction to the end of the frame and also accepts a component. This stub
    /// removes a GameObject at once and casts anything else to one.
    /// </summary>
    public static void Destroy(Object obj)
    {
        GameObject gameObject = (GameObject)obj;
        gameObject.SetActive(false);
        Engine.objects.Remove(gameObject);
    }
}

public class GameObject : Object
{
    public string name;
    public string tag = "Untagged";
    public Transform transform;
    public bool activeSelf = true;
    internal List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) => activeSelf = value;

    public bool CompareTag(string tag) => this.tag == tag;

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T();
        component.gameObject = this;
        components.Add(component);
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject;

    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    public bool CompareTag(string tag) => gameObject.CompareTag(tag);
}

public class Transform : Component
{
    public Transform parent;
    public Vector3 localPosition;

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : value - parent.position;
    }

    public void Translate(Vector3 translation) => position += translation;
}

public class MonoBehaviour : Component
{
    internal bool started;

    public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);

    // Unity finds its messages by name, private methods too.
    internal void Send(string message, params object[] args)
    {
        GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }
}

public class Animator : Component
{
    public Dictionary<string, object> parameters = new Dictionary<string, object>();

    public void SetBool(string name, bool value) => parameters[name] = value;

    public void SetFloat(string name, float value) => parameters[name] = value;

    public void SetInteger(string name, int value) => parameters[name] = value;
}

public class SpriteRenderer : Component
{
    public bool flipX;
}

public class Collider2D : Component
{
    public bool isTrigger;
}

public class BoxCollider2D : Collider2D
{
    // The box is one unit square, centred on the object.
    internal bool Overlaps(BoxCollider2D other)
    {
        Vector3 distance = transform.position - other.transform.position;
        return Math.Abs(distance.x) < 1 && Math.Abs(distance.y) < 1;
    }
}

public class Collision2D
{
    public GameObject gameObject;
}

public class WaitForSeconds
{
    public float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public struct Vector3
{
    public float x, y, z;

    public static Vector3 up => new Vector3(0, 1);
    public static Vector3 right => new Vector3(1, 0);

    public Vector3(float x, float y, float z = 0)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

    public static Vector3 operator *(float d, Vector3 a) => new Vector3(d * a.x, d * a.y, d * a.z);
}

public static class Random
{
    public static int Range(int minInclusive, int maxExclusive) => System.Random.Shared.Next(minInclusive, maxExclusive);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Mathf
{
    public static float Abs(float f) => Math.Abs(f);
}

public static class Time
{
    public static float deltaTime;
}

public static class Input
{
    public static Dictionary<string, float> axes = new Dictionary<string, float>();
    public static HashSet<string> buttonsDown = new HashSet<string>();

    /// <summary>
    /// Returns the value exactly as set, with none of the smoothing Unity applies to keyboard axes.
    /// </summary>
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);

    public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
}

// The stand-in's own frame, which Unity keeps inside: the host calls Frame once a frame.
public static class Engine
{
    public static List<GameObject> objects = new List<GameObject>();
    public static float time;
    private static Dictionary<IEnumerator, float> routines = new Dictionary<IEnumerator, float>();
    private static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

    internal static void Resume(IEnumerator routine)
    {
        routines.Remove(routine);
        if (routine.MoveNext())
        {
            routines[routine] = time + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
        }
    }

    public static void Frame()
    {
        time += Time.deltaTime;
        List<MonoBehaviour> behaviours = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        // Only Start, Update and the enter messages are ever sent. Unlike Unity, there is no
        // Awake, OnEnable or FixedUpdate.
        foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started && b.gameObject.activeInHierarchy))
        {
            behaviour.started = true;
            behaviour.Send("Start");
        }
        foreach (MonoBehaviour behaviour in behaviours.Where(b => b.started && b.gameObject.activeInHierarchy))
        {
            behaviour.Send("Update");
        }

        List<BoxCollider2D> boxes = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider2D>()).ToList();
        HashSet<(BoxCollider2D, BoxCollider2D)> overlapping = boxes.SelectMany((a, i) => boxes.Skip(i + 1).Where(a.Overlaps).Select(b => (a, b))).ToHashSet();
        // Messages go out only when a pair starts to overlap. Unlike Unity's physics, there is no
        // Stay or Exit, no Rigidbody2D is needed, and solid boxes pass through each other.
        foreach ((BoxCollider2D a, BoxCollider2D b) in overlapping.Except(touching).ToList())
        {
            bool trigger = a.isTrigger || b.isTrigger;
            Send(a.gameObject, trigger, b);
            Send(b.gameObject, trigger, a);
        }
        touching = overlapping;

        foreach (IEnumerator routine in routines.Where(r => r.Value <= time).Select(r => r.Key).ToList())
        {
            Resume(routine);
        }

        if (SceneManager.pending != null)
        {
            SceneManager.current = SceneManager.pending;
            SceneManager.pending = null;
            objects.Clear();
            routines.Clear();
            SceneManager.scenes[SceneManager.current]();
        }
    }

    // Trigger messages hand on the other collider, collision messages a Collision2D with its object.
    private static void Send(GameObject target, bool trigger, Collider2D other)
    {
        object argument = trigger ? other : new Collision2D { gameObject = other.gameObject };
        foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToList())
        {
            behaviour.Send(trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", argument);
        }
    }
}
