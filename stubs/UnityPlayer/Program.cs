// Stand-in for the Unity player: loads the scenes, runs the frames and takes the typed input of standard input.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class Program
{
    public static void Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.sceneBuilder = Scenes.build;
        Scenes.build("Menu");
        Engine.runFrame();
        string line;
        while (!Application.isQuitRequested() && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            if (words[0] == "quit") break;
            try
            {
                execute(words);
                Engine.endInputEvent();
            }
            catch (Exception e)
            {
                Console.WriteLine("Player: cannot do '" + line.Trim() + "': " + e.Message);
            }
        }
        Console.Out.Flush();
    }

    private static void execute(string[] words)
    {
        string rest = words.Length > 1 ? string.Join(" ", words, 1, words.Length - 1) : "";
        switch (words[0])
        {
            case "wait":
                int frames = int.Parse(words[1]);
                for (int i = 0; i < frames && !Application.isQuitRequested(); i++) Engine.runFrame();
                break;
            case "click":
                Button button = find(rest).GetComponent<Button>();
                // Unity's Button also ignores a click while it is not interactable; this player
                // also prints a message on standard output.
                if (button.interactable) button.onClick.Invoke();
                else Console.WriteLine("Player: " + rest + " is not interactable");
                break;
            case "enter":
                find(rest).GetComponent<PointerHandlers>().onEnter.Invoke();
                break;
            case "exit":
                find(rest).GetComponent<PointerHandlers>().onExit.Invoke();
                break;
            case "choose":
                string path = string.Join(" ", words, 1, words.Length - 2);
                find(path).GetComponent<Dropdown>().value = int.Parse(words[words.Length - 1]);
                break;
            case "mouse":
                Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
                break;
            case "press":
            case "release":
                bool down = words[0] == "press";
                if (rest.StartsWith("mouse"))
                {
                    int index = int.Parse(rest.Substring(5));
                    Input.setMouseButton(index, down);
                    GameObject map = GameObject.Find("Canvas/Map");
                    // Unity's event system raises pointer down and up only on the object under the
                    // pointer, but here a left button press or release reaches the handlers of
                    // Canvas/Map wherever the mouse is.
                    if (index == 0 && map != null)
                    {
                        PointerHandlers handlers = map.GetComponent<PointerHandlers>();
                        (down ? handlers.onDown : handlers.onUp).Invoke();
                    }
                }
                else
                {
                    Input.setKey((KeyCode)Enum.Parse(typeof(KeyCode), rest), down);
                }
                break;
            case "axis":
                Input.setAxis(words[1], float.Parse(words[2]));
                break;
            case "button":
                Input.pressButton(rest);
                break;
            case "show":
                Show.print();
                break;
            default:
                Console.WriteLine("Player: unknown input " + words[0]);
                break;
        }
    }

    // An object of the scene by its path from a root, active in the hierarchy (what a user can reach)
    private static GameObject find(string path)
    {
        string root = path.Split('/')[0];
        foreach (GameObject o in Engine.getRoots())
        {
            if (o.name != root) continue;
            Transform t = root == path ? o.transform : o.transform.Find(path.Substring(root.Length + 1));
            if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
        }
        throw new Exception("no active object at " + path);
    }
}
