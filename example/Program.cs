/*
 * Drives the game from standard input: Main sets the invariant culture, registers the scenes,
 * loads Menu and runs one frame so its scripts have started, then passes each line to Run and
 * writes what Run returns. Run splits the line into words and either acts through Engine and
 * Input, running frames so the scene reacts, or builds text. Click resolves a target by
 * reflection: it finds a public parameterless method on the n-th active MonoBehaviour of a type
 * and calls it inside a frame. Show reads the active texts, and the saved values through GameData.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>
/// The host's part of the game: loads "Menu", then takes one command a line from standard input and
/// runs frames between them.
/// </summary>
public static class Program
{
    public static void Main()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        Engine.LoadScene("Menu");
        Engine.Frames(1);
        string line;
        while ((line = Console.ReadLine()) != null) Console.Write(Run(line));
    }

    /// <summary>
    /// click Type.Method or Type#n.Method, aim x y, release, wait s, show; what it prints comes back.
    /// </summary>
    public static string Run(string line)
    {
        // A blank line gives no words and prints nothing, and runs of spaces make no empty words.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        switch (words[0])
        {
            case "click" when words.Length == 2:
                string result = "";
                // Click runs as the frame's input, after Start and before Update, and the lambda
                // carries its message out.
                Engine.Frame(() => result = Click(words[1]));
                return result;
            case "aim" when words.Length == 3 && IsNumber(words[1]) && IsNumber(words[2]):
                Input.Press(new Vector3(Number(words[1]), Number(words[2]), 0f));
                Engine.Frames(1);
                return "";
            case "release":
                Input.Release();
                Engine.Frames(1);
                return "";
            case "wait" when words.Length == 2 && IsNumber(words[1]):
                // Seconds become frames at 60 a second, rounded: wait 0.5 runs 30 frames, and wait
                // 0.01 runs 1.
                Engine.Frames((int)Math.Round(Number(words[1]) * 60f));
                return "";
            case "show":
                return Show();
            default:
                // Commands with the wrong number or kind of words, such as "wait x", land here
                // too.
                return "unknown command: " + line + "\n";
        }
    }

    private static bool IsNumber(string word) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
    private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>What a button does: the public method on the n-th active instance of that type.</summary>
    private static string Click(string target)
    {
        int dot = target.LastIndexOf('.');
        if (dot < 0) return "unknown target: " + target + "\n";
        string typeName = target.Substring(0, dot);
        int index = 0;
        // A "#n" suffix picks instance n, and without one the index is 0: "UIMenu#1.Play" gives
        // type UIMenu, index 1 and method Play.
        int hash = typeName.IndexOf('#');
        if (hash >= 0)
        {
            if (!int.TryParse(typeName.Substring(hash + 1), out index)) return "unknown target: " + target + "\n";
            typeName = typeName.Substring(0, hash);
        }
        // GetType needs the full type name and searches only the assembly that holds UIMenu.
        Type type = typeof(UIMenu).Assembly.GetType(typeName);
        if (type == null || !typeof(MonoBehaviour).IsAssignableFrom(type)) return "unknown type: " + typeName + "\n";
        // Only a public instance method that takes no parameters matches.
        MethodInfo method = type.GetMethod(target.Substring(dot + 1), BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
        if (method == null) return "unknown method: " + target + "\n";
        MonoBehaviour[] found = Object.FindObjectsOfType<MonoBehaviour>().Where(type.IsInstanceOfType).ToArray();
        if (index >= found.Length) return "no active " + typeName + (index > 0 ? " #" + index : "") + "\n";
        try
        {
            method.Invoke(found[index], null);
        }
        catch (TargetInvocationException e)
        {
            // The called method's own exception is reported instead of stopping the host.
            return "error: " + e.InnerException.Message + "\n";
        }
        return "";
    }

    /// <summary>The scene, every active text with its object's name (and place, in the world), and the saved values.</summary>
    private static string Show()
    {
        var sb = new StringBuilder();
        sb.AppendLine("scene: " + SceneManager.GetActiveScene().name);
        foreach (UnityEngine.UI.Text text in Object.FindObjectsOfType<UnityEngine.UI.Text>())
            sb.AppendLine("  " + text.gameObject.name + ": " + text.text);
        foreach (TextMesh text in Object.FindObjectsOfType<TextMesh>())
            sb.AppendLine("  " + text.gameObject.name + " " + text.transform.position + ": " + text.text);
        sb.AppendLine($"saved: gems {GameData.Gem}, stars {GameData.Star}, bombs {GameData.Boom}, x3 {GameData.X3}, " +
            $"ball {GameData.CurrentBallID}, unlocked level {GameData.CurrentLevelUnlockID}, endless high score {GameData.HS_Endless}");
        return sb.ToString();
    }
}
