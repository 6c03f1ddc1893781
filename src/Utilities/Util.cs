using UnityEngine;

public class Util
{
    private static int lastId = 0;
    private static int lastClassId = 0;

    // units and module datas
    public static int freshId()
    {
        return ++lastId;
    }

    // classes and module templates, numbered alike on every instance
    public static int classFreshId()
    {
        return ++lastClassId;
    }

    public static Color getColorFromValue(float ratio)
    {
        return Color.Lerp(Color.red, Color.green, ratio);
    }
}
