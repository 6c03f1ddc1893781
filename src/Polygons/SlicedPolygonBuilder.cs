/*
 * Collects CheesePolygons one at a time and wraps them into a SlicedPolygon; the SlicedPolygon
 * constructor copies the list, so later additions don't change results already built.
 */
using System.Collections.Generic;

public class SlicedPolygonBuilder
{
    private List<CheesePolygon> cheesePolygons = new List<CheesePolygon>();

    public SlicedPolygonBuilder()
    {

    }

    public void addCheesePolygon(CheesePolygon cheesePolygon)
    {
        cheesePolygons.Add(cheesePolygon);
    }

    public SlicedPolygon build()
    {
        return new SlicedPolygon(cheesePolygons);
    }
}
