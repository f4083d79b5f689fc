/*
 * Drives the game from standard input and prints the state as text. Main registers the scenes,
 * loads "Init", runs a frame and prints, then for each command line echoes it, runs it through Run
 * and prints again, until input ends or the game asks to quit. Output passes through Collapsing,
 * which folds repeated lines into a count; Print flushes it before each snapshot.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The player program's part: loads the scenes, runs frames, takes typed commands, prints the screen as text.
public static class Program
{
    /// <summary>
    /// Writes the first of a run of equal WriteLine(string) calls and only counts the rest,
    /// emitting the count when a different line comes or on Flush; Write(char) passes straight
    /// through, uncounted.
    /// </summary>
    private class Collapsing : TextWriter
    {
        private readonly TextWriter output;
        private string last;
        private int repeats;

        public Collapsing(TextWriter output) { this.output = output; }

        public override Encoding Encoding { get { return output.Encoding; } }
        public override void Write(char value) { output.Write(value); }

        public override void WriteLine(string value)
        {
            if (value == last)
            {
                repeats++;
                return;
            }
            Flush();
            last = value;
            output.WriteLine(value);
        }

        public override void Flush()
        {
            // E.g. lines A, A, A, B give A, then "(repeated 2 more times)", then B.
            if (repeats > 0) output.WriteLine("  (repeated " + repeats + " more times)");
            repeats = 0;
            last = null;
            output.Flush();
        }
    }

    public static void Main()
    {
        // Console output, including the stub Debug.Log lines, goes through the collapser from here
        // on.
        Console.SetOut(new Collapsing(Console.Out));
        Scenes.Register();
        SceneManager.LoadScene("Init");
        Host.Frame();
        Print();
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped with no echo and no new snapshot.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            // A failure such as an unknown key name, a missing object or a bad number is reported
            // and the loop goes on.
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("Can't do that: " + e.Message);
            }
            Print();
        }
        if (Host.QuitRequested) Console.WriteLine("The game quit.");
        Console.Out.Flush();
    }

    private static void Frames(int count)
    {
        // Stops as soon as the game asks to quit; zero or a negative count runs no frame.
        for (int i = 0; i < count && !Host.QuitRequested; i++) Host.Frame();
    }

    private static GameObject Find(string name)
    {
        // Exact, case-sensitive name match; no match throws from First.
        return Object.FindObjectsOfType<Transform>().First(t => t.name == name).gameObject;
    }

    private static void Run(string line)
    {
        // Splits at the first space only: "type hello world" types "hello world".
        string[] words = line.Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait":
                Frames(int.Parse(rest));
                break;
            case "click":
                // Invokes the listeners directly, without checking interactable, then runs a
                // frame.
                Find(rest).GetComponent<Button>().onClick.Invoke();
                Frames(1);
                break;
            case "type":
                // No frame runs; throws if nothing is selected or it has no TMP_InputField.
                EventSystem.current.currentSelectedGameObject.GetComponent<TMP_InputField>().text = rest;
                break;
            case "send":
                // "send Name Method" calls SendMessage with no argument; a missing method name
                // throws IndexOutOfRangeException.
                string[] target = rest.Split(' ');
                Find(target[0]).SendMessage(target[1]);
                Frames(1);
                break;
            case "screen":
                string[] size = rest.Split(' ');
                Screen.SetResolution(int.Parse(size[0]), int.Parse(size[1]), false);
                Frames(1);
                break;
            default:
                // Any other first word is key names joined by '+', e.g. "LeftArrow+Space 30": both
                // keys held, 30 frames run, both released.
                KeyCode[] keys = words[0].Split('+').Select(k => Enum.Parse<KeyCode>(k)).ToArray();
                foreach (KeyCode key in keys) Host.Hold(key, true);
                Frames(int.Parse(rest));
                foreach (KeyCode key in keys) Host.Hold(key, false);
                break;
        }
    }

    private static string At(Vector3 p) { return string.Format("({0:0.00}, {1:0.00})", p.x, p.y); }

    /// <summary>
    /// Builds one string: scene and time, player, GameManager counters, camera, then each enemy,
    /// text and enabled image, and the selection; a section whose object is missing is left out.
    /// </summary>
    private static void Print()
    {
        var screen = new StringBuilder();
        screen.AppendLine(string.Format("== Scene {0}, time {1:0.00}", SceneManager.GetActiveScene().name, Time.time));
        Player player = Player.Instance;
        if (player != null)
        {
            PlayerActions actions = player.Movement;
            // Inactive states become null and are filtered out below, so only true ones are
            // listed.
            var states = new[] { actions.grounded ? "grounded" : null, actions.jumping ? "jumping" : null, actions.falling ? "falling" : null,
                actions.running ? "running" : null, actions.punching ? "punching" : null, actions.usingBerryPower ? "berry power" : null };
            screen.AppendLine(string.Format("Player {0} HP {1} {2}: {3}", At(player.transform.position), player.HP,
                player.Dead ? "dead" : "alive", string.Join(", ", states.Where(s => s != null))));
        }
        GameManager game = GameManager.Instance;
        if (game != null)
        {
            Enemy boss = game.ActiveBoss;
            screen.AppendLine(string.Format("Stage {0}, coins {1} (all {2}), collectables {3}, powerups {4}, score {5}, boss {6}, BeatBoss {7}, LevelWon {8}",
                game.Stage, game.CoinsThisLevel, game.CoinsTotal, game.CollectablesTotal, game.Powerups, game.Score,
                boss != null ? boss.name + " " + boss.CurHP + "/" + boss.MaxHP : "none", game.BeatBoss, game.LevelWon));
        }
        Camera cam = Camera.main ?? Object.FindObjectsOfType<Camera>().FirstOrDefault();
        if (cam != null)
        {
            Canvas canvas = Object.FindObjectsOfType<Canvas>().FirstOrDefault();
            Rect r = cam.rect;
            screen.AppendLine(string.Format("Camera {0}, size {1:0.00}, rect ({2:0.00}, {3:0.00}, {4:0.00}, {5:0.00}){6}", At(cam.transform.position),
                cam.orthographicSize, r.x, r.y, r.width, r.height, canvas != null ? string.Format(", HUD scale {0:0.00}", canvas.scaleFactor) : ""));
        }
        foreach (Enemy enemy in Object.FindObjectsOfType<Enemy>())
        {
            screen.AppendLine(string.Format("Enemy {0} {1} HP {2}", enemy.name, At(enemy.transform.position), enemy.CurHP));
        }
        foreach (TMP_Text text in Object.FindObjectsOfType<TMP_Text>())
        {
            screen.AppendLine(string.Format("Text {0}: \"{1}\"", text.name, text.text.Replace("\n", "\\n")));
        }
        foreach (Image image in Object.FindObjectsOfType<Image>().Where(i => i.enabled))
        {
            var rect = image.transform as RectTransform;
            screen.AppendLine(string.Format("Image {0}: {1}{2}", image.name, image.sprite != null ? image.sprite.name : "none",
                rect != null ? string.Format(" (width {0:0})", rect.sizeDelta.x) : ""));
        }
        GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
        TMP_InputField input = selected != null ? selected.GetComponent<TMP_InputField>() : null;
        screen.AppendLine("Selected: " + (selected != null ? selected.name : "none") + (input != null ? " \"" + input.text + "\"" : ""));
        // Pending repeat counts go out first; Write reaches Collapsing as single characters, so
        // lines of the snapshot are never collapsed.
        Console.Out.Flush();
        Console.Write(screen.ToString());
    }
}
