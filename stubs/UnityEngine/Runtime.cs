// Stand-in for the game engine's API (headless): time, application, resources, input, logging,
// random numbers and the yield instructions of coroutines.
namespace UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

/// <summary>Fixed 0.02 s frames; no wall clock.</summary>
public static class Time
{
    private const double Step = 0.02;
    private static double real;
    public static float timeScale { get; set; } = 1f;
    public static float deltaTime { get; private set; } = (float)Step;
    public static float fixedDeltaTime => (float)Step;
    public static float time => (float)Now;
    public static int frameCount { get; private set; }
    public static float realtimeSinceStartup => (float)real;
    internal static double Now { get; private set; }

    internal static void Advance()
    {
        frameCount++;
        deltaTime = (float)(Step * timeScale);
        Now += Step * timeScale;
        real += Step;
    }

    internal static void Reset()
    {
        timeScale = 1f;
        deltaTime = (float)Step;
        // frameCount keeps counting, as in a real process: the game keeps frame numbers in statics.
        Now = 0;
        real = 0;
    }
}

public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13 }

public static class Application
{
    public static string loadedLevelName { get; internal set; } = string.Empty;
    public static bool isEditor => false;

    public static RuntimePlatform platform =>
        OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
        : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer
        : RuntimePlatform.LinuxPlayer;

    /// <summary>The folder that holds the game's Data folder: the working directory.</summary>
    public static string dataPath => Directory.GetCurrentDirectory();

    /// <summary>Loads the scene at the end of the frame.</summary>
    public static void LoadLevel(string name) => Engine.PendingLoad = name;

    /// <summary>Writes a blank (black) PNG of the screen's size, 1280x720, at once.</summary>
    public static void CaptureScreenshot(string filename)
    {
        const int W = 1280, H = 720;
        var packed = new MemoryStream();
        using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true))
        {
            z.Write(new byte[(W * 3 + 1) * H]); // each row: filter 0, then black RGB pixels
        }

        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        Chunk(png, "IHDR", new byte[] { 0, 0, W >> 8, W & 255, 0, 0, H >> 8, H & 255, 8, 2, 0, 0, 0 });
        Chunk(png, "IDAT", packed.ToArray());
        Chunk(png, "IEND", new byte[0]);
        File.WriteAllBytes(filename, png.ToArray());
    }

    /// <summary>Length, type, data, and the CRC-32 of type and data.</summary>
    private static void Chunk(Stream s, string type, byte[] data)
    {
        byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
        uint crc = 0xFFFFFFFF;
        foreach (byte b in body)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++)
                crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
        }

        s.Write(BigEndian((uint)data.Length));
        s.Write(body);
        s.Write(BigEndian(~crc));
    }

    private static byte[] BigEndian(uint v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
}

/// <summary>Serves what the host registered; an unregistered asset is a blank placeholder.</summary>
public static class Resources
{
    public static T Load<T>(string path) where T : Object
    {
        for (int i = Engine.Assets.Count - 1; i >= 0; i--)
        {
            if (Engine.Assets[i].Key != path)
                continue;

            Object asset = Engine.Assets[i].Value;
            return asset as T ?? (asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(T)) ? go.GetComponent<T>() : null);
        }

        Type type = typeof(T);
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Object))
            return null;

        if (!Engine.Placeholders.TryGetValue((type, path), out Object placeholder))
        {
            placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = path.Substring(path.LastIndexOf('/') + 1);
            Engine.Placeholders[(type, path)] = placeholder;
        }

        return (T)placeholder;
    }

    /// <summary>The registered assets under the folder (for a component type: the prefabs' components).</summary>
    public static T[] LoadAll<T>(string path) where T : Object
    {
        string prefix = path.TrimEnd('/') + "/";
        var found = new List<T>();
        foreach (var pair in Engine.Assets)
        {
            if (!pair.Key.StartsWith(prefix, StringComparison.Ordinal))
                continue;

            T item = pair.Value as T ?? (pair.Value is GameObject go ? go.GetComponent<T>() : null);
            if (item != null)
                found.Add(item);
        }

        return found.ToArray();
    }
}

public enum KeyCode
{
    None = 0, Return = 13, Escape = 27, Space = 32,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    UpArrow = 273, DownArrow, RightArrow, LeftArrow, F12 = 293,
}

/// <summary>Keys that the host presses and releases; a change shows at the next frame.</summary>
public static class Input
{
    private static readonly HashSet<KeyCode> Held = new();
    private static readonly HashSet<KeyCode> Down = new();
    private static readonly HashSet<KeyCode> Up = new();
    private static readonly List<KeyValuePair<KeyCode, bool>> Pending = new();
    public static bool GetKey(KeyCode key) => Held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => Down.Contains(key);
    public static bool GetKeyUp(KeyCode key) => Up.Contains(key);

    /// <summary>Host only: the key goes down at the next Step.</summary>
    public static void Press(KeyCode key) => Pending.Add(new KeyValuePair<KeyCode, bool>(key, true));

    /// <summary>Host only: the key goes up at the next Step.</summary>
    public static void Release(KeyCode key) => Pending.Add(new KeyValuePair<KeyCode, bool>(key, false));

    internal static void NextFrame()
    {
        Down.Clear();
        Up.Clear();
        foreach (var change in Pending)
        {
            if (change.Value ? Held.Add(change.Key) : Held.Remove(change.Key))
                (change.Value ? Down : Up).Add(change.Key);
        }

        Pending.Clear();
    }

    internal static void Clear()
    {
        Held.Clear();
        Down.Clear();
        Up.Clear();
        Pending.Clear();
    }
}

public static class Debug
{
    public static void Log(object message) => Host.Print(Convert.ToString(message));
    public static void LogWarning(object message) => Host.Print("WARNING: " + message);
    public static void LogError(object message) => Host.Print("ERROR: " + message);
    public static void LogError(object message, Object context) => LogError(message);

    /// <summary>Pauses the editor; headless it only prints.</summary>
    public static void Break() => Host.Print("Debug.Break");
}

/// <summary>Deterministic: seed 0 after Host.Reset.</summary>
public static class Random
{
    private static System.Random generator = new System.Random(0);
    public static void InitState(int seed) => generator = new System.Random(seed);

    /// <summary>An integer from min up to but not including max.</summary>
    public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);
    public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
}

public class YieldInstruction { }

public sealed class WaitForSeconds : YieldInstruction
{
    public WaitForSeconds(float seconds)
    {
        this.Seconds = seconds;
    }

    internal float Seconds { get; }
}

public sealed class WaitForEndOfFrame : YieldInstruction { }

/// <summary>A wait that lasts while keepWaiting is true.</summary>
public abstract class CustomYieldInstruction : IEnumerator
{
    public abstract bool keepWaiting { get; }
    public object Current => null;
    public bool MoveNext() => this.keepWaiting;
    public void Reset() { }
}

/// <summary>A running routine; yielding it waits until it has finished.</summary>
public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour Owner;
    internal IEnumerator Body;
    internal bool Done;
    internal object Wait;
    internal int Frame;
    internal double Until;
    internal readonly List<Coroutine> Waiters = new();
}
