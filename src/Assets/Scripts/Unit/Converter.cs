using ClipperLib;
using TriangleNet.Geometry;
using UnityEngine;

public abstract class Converter{

    protected Converter(){ }


    /***
    @pre 
    @post converts a ClippersLib.IntPoint to Unity vector
     */

    public static Vector2 intPointToVector(IntPoint point){
        // coeff scales floats to ClipperLib's integer grid and back. 1.23 becomes 123 and then
        // 1.23 again. Anything finer than 0.01 is lost.
        return new Vector2(point.X / coeff, point.Y / coeff);
    }

    
    /***
    @pre 
    @post converts a Net.Geometry.vertex to Unity vector
     */
    public static Vector2 netVertexToVector(TriangleNet.Geometry.Vertex point){
        return new Vector2((float)point.X/ coeff, (float)point.Y/ coeff);
    }


    /***
    @pre 
    @post converts a to ClippersLib.IntPoint Unity vector 
     */
    public static IntPoint vectorToIntPoint(Vector2 point){
        return new IntPoint(point.x * coeff, point.y * coeff);
    }

    /// <summary>
    /// One game unit is 1000 m, so (2500, 750) becomes (2.5, 0.75). The height is dropped.
    /// </summary>
    public static GameVertex metersToGameCoo(Vertex v){
        return new GameVertex(v.x()/1000, v.y()/1000);
    }

    public static float metersToGameCoo(float v){
        return v/1000;
    }

    /// <summary>
    /// z is passed through in metres and is not scaled.
    /// </summary>
    public static Vertex gameCooToMeters(GameVertex v, float z){
        return new Vertex(v.x()*1000, v.y()*1000, z);
    }

    public static float gameCooToMeters(float value){
        return value*1000;
    }

    private static float coeff = 100;

}
