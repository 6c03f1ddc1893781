/*
 * Immutable 2D point held in two forms at once: a float Unity Vector2 for drawing and geometry,
 * and a Clipper IntPoint for polygon clipping. Each constructor derives one form from the other
 * through Converter. The operators return new vertices or Vector values and never modify an
 * operand. Equality through == compares only the float vector, Equals also compares the integer
 * point, and the hash code comes from the integer coordinates.
 */
using System;
using UnityEngine;
using ClipperLib;

public class GameVertex
{

    protected readonly Vector2 vec;
    protected readonly IntPoint pt;

    public GameVertex(double x, double y)
    {
        this.vec = new Vector2((float)x, (float)y);
        this.pt = Converter.vectorToIntPoint(this.vec);
    }

    public GameVertex(Vector2 vec)
    {
        this.pt = Converter.vectorToIntPoint(vec);
        this.vec = vec;
    }

    public GameVertex(IntPoint point)
    {
        this.vec = Converter.intPointToVector(point);
        this.pt = point;
    }

    public float x()
    {
        return this.vec.x;
    }

    public float y()
    {
        return this.vec.y;
    }

    public Vector2 getVector()
    {
        return this.vec;
    }

    public Vector3 getVector(float z)
    {
        return new Vector3(this.vec.x, this.vec.y, z);
    }

    public IntPoint getIntPoint()
    {
        return this.pt;
    }

    public float distance(GameVertex other)
    {
        return (this.vec - other.vec).magnitude;
    }

    public static Vector operator -(GameVertex v1, GameVertex v2)
    {
        return new Vector(v1.getVector() - v2.getVector());
    }

    public static GameVertex operator +(GameVertex v1, GameVertex v2)
    {
        return new GameVertex(v1.getVector() + v2.getVector());
    }

    public static GameVertex operator +(GameVertex v1, Vector v2)
    {
        // The vertex is lifted to the vector's z before adding, but the result is stored as a 2D
        // vertex, so only x and y survive.
        return new GameVertex(v1.getVector(v2.z()) + v2.getValue());
    }

    public static GameVertex operator /(GameVertex v1, float v2)
    {
        return new GameVertex(v1.getVector() / v2);
    }

    public static bool operator ==(GameVertex v1, GameVertex v2)
    {
        // If both are null, or both are same instance, return true.
        if (System.Object.ReferenceEquals(v1, v2))
        {
            return true;
        }

        // If one is null, but not both, return false.
        if (((object)v1 == null) || ((object)v2 == null))
        {
            return false;
        }

        // Return true if the fields match:
        return v1.vec == v2.vec;
    }

    public static bool operator !=(GameVertex v1, GameVertex v2)
    {
        return !(v1 == v2);
    }

    public override bool Equals(System.Object obj)
    {
        // If parameter is null return false.
        GameVertex p = obj as GameVertex;
        if ((object)p == null)
        {
            return false;
        }

        // Return true if the fields match:
        return p.vec == this.vec && p.pt.X == this.pt.X && p.pt.Y == this.pt.Y;
    }

    public override int GetHashCode()
    {
        // The hash is the sum of the integer coordinates, so mirrored points collide: (3, 5) and
        // (5, 3) both hash to 8.
        return (int) (pt.X + pt.Y);
    }
}
