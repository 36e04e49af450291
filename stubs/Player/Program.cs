// Stand-in for the host program (what Unity's player does when it runs the game): it starts the
// engine stand-in, builds each scene's root objects and their scripts when the game loads a level,
// runs the frames in real time at the target frame rate, and reads one action a line on standard
// input, the way a player's taps reach the game:
//   tap PATH METHOD [ARG]   calls METHOD on the scripts of the object at PATH, as an NGUI button does
//                           (NAME#N in PATH is the Nth child of that name, e.g. the 2nd of a grid's rows)
//   key NAME                the key is down for one frame (the phone's back key is Escape)
//   focus on|off            the app gains or loses focus
//   wait SECONDS            lets the game run for that long before the next action
//   screen                  prints the active objects with their label texts (the plain renderer),
//                           toggle states, bar values, textures {name} and the sounds playing <clip @volume>, then
//                           the target frame rate, the sounds started, the notifications sent and
//                           the Google Play achievements unlocked since the last screen
//   quit
// Usage: Player CHANNEL_HOST CHANNEL_PORT [DATA_FOLDER]
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Application.persistentDataPath = args.Length > 2 ? args[2] : Path.Combine(Environment.CurrentDirectory, "PlayerData");
        Scenes.SetChannelServer(args.Length > 0 ? args[0] : "127.0.0.1", args.Length > 1 ? int.Parse(args[1]) : 15000);
        Engine.SceneLoader = Scenes.Load;
        Engine.PrefabLoader = Scenes.LoadPrefab;
        Scenes.Load(Scenes.First);

        BlockingCollection<string> lines = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                lines.Add(line);
            lines.Add("quit");
        });
        reader.IsBackground = true;
        reader.Start();

        Stopwatch clock = Stopwatch.StartNew();
        double last = 0.0;
        double resumeAt = 0.0;
        while (!Engine.QuitRequested)
        {
            if (clock.Elapsed.TotalSeconds >= resumeAt && lines.TryTake(out string command))
                resumeAt = clock.Elapsed.TotalSeconds + Run(command);
            // After quit (OnApplicationQuit has run) no frame runs.
            if (Engine.QuitRequested)
                break;
            double now = clock.Elapsed.TotalSeconds;
            Engine.Step((float)Math.Min(now - last, 0.25));
            last = now;
            int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
            double sleep = last + 1.0 / fps - clock.Elapsed.TotalSeconds;
            if (sleep > 0)
                Thread.Sleep(TimeSpan.FromSeconds(sleep));
        }
        return 0;
    }

    static int sPlayedShown;
    static int sNotificationsShown;
    static int sAchievementsShown;

    // Runs one action; returns how long the game runs before the next.
    static double Run(string line)
    {
        List<string> words = Split(line);
        if (words.Count == 0)
            return 0.0;
        try
        {
            switch (words[0])
            {
                case "tap":
                    Tap(words);
                    break;
                case "key":
                    Input.PressKey(words[1].ToLowerInvariant() == "back" ? KeyCode.Escape : Enum.Parse<KeyCode>(words[1], true));
                    break;
                case "focus":
                    Engine.Focus(words[1] == "on");
                    break;
                case "wait":
                    return double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture);
                case "screen":
                    foreach (GameObject root in Engine.Roots())
                        Print(root, 0);
                    Console.WriteLine("frame rate: " + Application.targetFrameRate);
                    // The sounds started and the device's local notifications sent since the last screen.
                    for (; sPlayedShown < AudioSource.Played.Count; sPlayedShown++)
                        Console.WriteLine("played: " + AudioSource.Played[sPlayedShown]);
                    for (; sNotificationsShown < WeldatoSolution.Notifications.Count; sNotificationsShown++)
                        Console.WriteLine("notification: " + WeldatoSolution.Notifications[sNotificationsShown]);
                    for (; sAchievementsShown < GooglePlayGames.PlayGamesPlatform.Instance.UnlockedAchievements.Count; sAchievementsShown++)
                        Console.WriteLine("achievement: " + GooglePlayGames.PlayGamesPlatform.Instance.UnlockedAchievements[sAchievementsShown]);
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine("unknown action: " + words[0]);
                    break;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
        {
            Console.WriteLine("bad action: " + line + " (" + e.Message + ")");
        }
        return 0.0;
    }

    // The path may hold spaces ("/UI Root/LobbyUI"): it runs up to the first word that names a
    // method of the scripts of the object found so far.
    static void Tap(List<string> words)
    {
        for (int k = 2; k < words.Count; k++)
        {
            GameObject target = Engine.FindExisting(string.Join(" ", words.GetRange(1, k - 1)));
            if (target == null)
                continue;
            MonoBehaviour[] scripts = target.GetComponents<MonoBehaviour>();
            string method = words[k];
            bool bFound = false;
            foreach (MonoBehaviour script in scripts)
            {
                MethodInfo info = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (info == null)
                    continue;
                bFound = true;
                if (!target.activeInHierarchy)
                {
                    Console.WriteLine("not active: " + words[1]);
                    return;
                }
                ParameterInfo[] parameters = info.GetParameters();
                object arg = null;
                if (parameters.Length > 0 && k + 1 < words.Count)
                {
                    Type type = parameters[0].ParameterType;
                    arg = type.IsEnum ? Enum.Parse(type, words[k + 1], true) : Convert.ChangeType(words[k + 1], type, System.Globalization.CultureInfo.InvariantCulture);
                }
                // NGUI's button message hands a GameObject parameter the tapped object.
                else if (parameters.Length > 0 && parameters[0].ParameterType == typeof(GameObject))
                    arg = target;
                Engine.Call(script, method, arg);
            }
            if (bFound)
                return;
        }
        Console.WriteLine("nothing to tap: " + string.Join(" ", words.GetRange(1, words.Count - 1)));
    }

    static void Print(GameObject go, int depth)
    {
        if (!go.activeInHierarchy)
            return;
        string line = new string(' ', depth * 2) + go.name;
        foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
        {
            if (script is UILabel label)
                line += " \"" + label.text.Replace("\n", "\\n") + "\"";
            else if (script is UIToggle toggle)
                line += " [UIToggle " + (toggle.value ? "on" : "off") + "]";
            else if (script is UIProgressBar bar)
                line += " [" + script.GetType().Name + " " + bar.value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + "]";
            // The picture a texture shows (an item's icon), by its name.
            else if (script is UITexture texture && texture.mainTexture != null)
                line += " {" + texture.mainTexture.name + "}";
            else if (!(script is UIWidget) && !(script is UIRoot))
                line += " [" + script.GetType().Name + "]";
        }
        // What is playing now, at its volume (the speaker).
        foreach (AudioSource source in go.GetComponents<AudioSource>())
            if (source.isPlaying)
                line += " <" + source.clip.name + " @" + source.volume.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + (source.loop ? " loop" : "") + ">";
        Console.WriteLine(line);
        foreach (Transform child in go.transform)
            Print(child.gameObject, depth + 1);
    }

    static List<string> Split(string line)
    {
        List<string> words = new List<string>();
        string word = null;
        bool bQuoted = false;
        foreach (char c in line.Trim())
        {
            if (c == '"')
            {
                bQuoted = !bQuoted;
                word = word ?? string.Empty;
            }
            else if (char.IsWhiteSpace(c) && !bQuoted)
            {
                if (word != null)
                    words.Add(word);
                word = null;
            }
            else
            {
                word = (word ?? string.Empty) + c;
            }
        }
        if (word != null)
            words.Add(word);
        return words;
    }
}
