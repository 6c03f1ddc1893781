// Stand-in for the Unity player's screen: prints what it would show.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Walks the objects from Engine.getObjects, skipping inactive ones, and writes to the console each
/// enabled non-empty text with its hierarchy path, each unit sprite with its enabled lines in
/// screen pixels, mesh triangle counts and the number of GridPoint clones.
/// </summary>
public class Show
{
    public static void print()
    {
        Camera camera = Camera.main;
        Console.WriteLine("== screen, frame " + Time.frameCount);
        int gridPoints = 0;
        foreach (GameObject o in Engine.getObjects())
        {
            if (!o.activeInHierarchy) continue;
            if (o.name == "GridPoint(Clone)") gridPoints++;
            Text text = o.GetComponent<Text>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
                Console.WriteLine("Text " + path(o.transform) + " : " + text.text);
            UnitBehavior unit = o.GetComponent<UnitBehavior>();
            SpriteRenderer sprite = o.GetComponent<SpriteRenderer>();
            if (unit != null && sprite != null && sprite.enabled && sprite.sprite != null)
            {
                Console.WriteLine("Unit " + sprite.sprite.name + " at " + screen(camera, o.transform.position));
                foreach (LineRenderer line in o.GetComponentsInChildren<LineRenderer>())
                {
                    if (!line.enabled) continue;
                    List<string> points = new List<string>();
                    for (int i = 0; i < line.numPositions; i++) points.Add(screen(camera, line.GetPosition(i)));
                    Console.WriteLine("  Line " + line.gameObject.name + " : " + string.Join(" -> ", points));
                }
            }
            MeshRenderer mesh = o.GetComponent<MeshRenderer>();
            MeshFilter filter = o.GetComponent<MeshFilter>();
            if (mesh != null && mesh.enabled && filter != null && filter.mesh != null)
                Console.WriteLine("Mesh " + o.name + " : " + filter.mesh.triangles.Length / 3 + " triangles");
        }
        Console.WriteLine("Grid : " + gridPoints + " points");
        Console.WriteLine("== end of screen");
    }

    private static string path(Transform t)
    {
        return t.parent == null ? t.name : path(t.parent) + "/" + t.name;
    }

    private static string screen(Camera camera, Vector3 world)
    {
        Vector3 p = camera.WorldToScreenPoint(world);
        return "(" + (int)Math.Round(p.x) + ", " + (int)Math.Round(p.y) + ")";
    }
}
