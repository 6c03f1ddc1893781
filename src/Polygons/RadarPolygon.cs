/*
 * Draws a named, coloured radar area with a copy of the fade material and shows itself as soon as
 * it is constructed. Its U coordinate is the radial distance from origin, normalised between
 * minDistance and a maxDistance stretched by 10%.
 */
using UnityEngine;
using System.Collections.Generic;


public class RadarPolygon : GamePolygon
{
    private Color color;
    private string name;
    private float minDistance;
    private float maxDistance;

    private Vector3 origin;
    public RadarPolygon(SlicedPolygon sliced, string name, float minDistance, float maxDistance, Vector3 origin, Color color) : base(sliced)
    {
        this.color = color;
        this.name = name;
        this.minDistance = minDistance;
        this.maxDistance = maxDistance * 1.1f;
        this.origin = origin;

        this.addToGame();
    }

    public override void addToGame()
    {
        base.addToGame();

        this.renderer.material = new Material(GameController.fadeMaterial);
        this.renderer.material.color = this.color;


        this.gameObject.name = this.name;

    }


    protected override Vector2[] generateUV(List<Vector3> vertices)
    {
        Vector2[] uv = new Vector2[vertices.Count];
        for (int i = 0; i < uv.Length; i++)
        {
            float distance = Mathf.Sqrt(Mathf.Pow(vertices[i].x - origin.x, 2) + Mathf.Pow(vertices[i].y - origin.y, 2));
            // For min 0 and max 100 (stored as 110), a vertex 55 units from origin gets u = 0.5; v
            // is fixed at 0.5.
            uv[i] = new Vector2((distance - this.minDistance) / (this.maxDistance - this.minDistance), 0.5f);
        }

        return uv;
    }
}
