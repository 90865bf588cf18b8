// A plain stand-in of Unity's SceneManager (see UnityEngine.cs): the host registers the scenes by name,
// and Engine.Frame loads the one asked for after the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    public static string current;
    internal static string pending;

    public static void LoadScene(string sceneName) => pending = sceneName;
}
