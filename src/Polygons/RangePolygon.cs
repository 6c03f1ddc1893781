/*
 * A filled circle of a given radius around a point, approximated by a regular polygon and drawn in
 * one colour with a copy of the default material; it adds itself to the scene on construction.
 */
using UnityEngine;


public class RangePolygon : GamePolygon
{
    private Color color;
    public RangePolygon(GameVertex origin, float range, Color color) : base(createSliced(origin, range))
    {
        this.color = color;
        this.addToGame();
    }

    public override void addToGame()
    {
        base.addToGame();
        this.renderer.material = new Material(GameController.defaultMaterial);
        this.renderer.material.color = this.color;
    }

    private static SlicedPolygon createSliced(GameVertex origin, float range)
    {
        ContourBuilder contourBuilder = new ContourBuilder();

        for(int i = 0; i < Constants.SAMPLE_MISSILE_RANGE_DISPLAY; i++)
        {
            // The vertices step evenly counterclockwise from angle 0; with 4 samples they land at
            // 0, π/2, π and 3π/2.
            float angle = i * Mathf.PI * 2 / Constants.SAMPLE_MISSILE_RANGE_DISPLAY;
            contourBuilder.addVertex(new GameVertex(origin.x() + Mathf.Cos(angle) * range, origin.y() + Mathf.Sin(angle) * range));
        }
 
        return new SlicedPolygon(contourBuilder.build());
    }

}
