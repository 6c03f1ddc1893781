/*
 * A point held both as a float Vector3 and as a ClipperLib IntPoint made by Converter, so the same
 * vertex can feed float geometry and integer clipping. The arithmetic operators return new
 * vertices. Vertex minus Vertex gives a Vector, which distance uses.
 */
using UnityEngine;
using System.Collections.Generic;
using ClipperLib;

public class Vertex
{

    protected readonly Vector3 vec;
    /// <summary>
    /// Fixed at construction, always from the same coordinates as vec.
    /// </summary>
    protected readonly IntPoint pt;
    private List<Segment> segments;

    public Vertex(Vertex vertex)
    {
        vec = vertex.vec;
        pt = vertex.pt;
    }
    public Vertex(Vector3 point)
    {
        pt = Converter.vectorToIntPoint(point);
        vec = point;
    }
    public Vertex(double x, double y, double z = 0)
    {
        vec = new Vector3((float)x, (float)y, (float)z);
        pt = Converter.vectorToIntPoint(vec);
    }

    public Vector3 getVector()
    {
        return vec;
    }

    public Vector3 getVector(float z)
    {
        return new Vector3(vec.x, vec.y, z);
    }

    public IntPoint getIntPoint()
    {
        return pt;
    }

    public float x()
    {
        return vec.x;
    }

    public float y()
    {
        return vec.y;
    }

    public float z()
    {
        return vec.z;
    }

    public float distance(Vertex other)
    {
        // The length of the difference vector.
        return (this - other).norm();
    }

    public static Vertex operator +(Vertex v1, Vector v2)
    {
        return new Vertex(v1.getVector() + v2.getValue());
    }

    public static Vertex operator -(Vertex v1, Vector v2)
    {
        return new Vertex(v1.getVector() - v2.getValue());
    }

    public static Vertex operator +(Vertex v1, Vertex v2)
    {
        return new Vertex(v1.getVector() + v2.getVector());
    }

    public static Vector operator -(Vertex v1, Vertex v2)
    {
        return new Vector(v1.getVector() - v2.getVector());
    }

    public static Vertex operator /(Vertex v1, float v2)
    {
        return new Vertex(v1.getVector() / v2);
    }

    /// <summary>
    /// Equal when both references are the same or both are non-null with equal vectors, using
    /// Unity's Vector3 ==, which accepts tiny differences. Null against non-null is false.
    /// </summary>
    public static bool operator ==(Vertex v1, Vertex v2)
    {
        if (ReferenceEquals(v1, v2))
        {
            return true;
        }
        if (ReferenceEquals(v1, null))
        {
            return false;
        }
        if (ReferenceEquals(v2, null))
        {
            return false;
        }
        return v1.vec == v2.vec;
    }

    public static bool operator !=(Vertex v1, Vertex v2)
    {
        return !(v1 == v2);
    }

    public override bool Equals(object obj)
    {
        Vertex other = obj as Vertex;

        if (other == null)
        {
            return false;
        }

        return other.vec == vec;
    }

    /// <summary>
    /// The hash is the sum of the integer coordinates, truncated to int.
    /// </summary>
    public override int GetHashCode()
    {
        return (int)(pt.X + pt.Y);
    }

}
