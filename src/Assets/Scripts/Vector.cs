/*
 * Wraps a Vector3 with accessor methods, a dot product, scaling, and a signed angle in the XY
 * plane.
 */
using UnityEngine;

public class Vector
{

    private Vector3 vec;

    public Vector(Vector3 vec)
    {
        this.vec = vec;
    }

    public Vector(float x, float y, float z)
    {
        vec = new Vector3(x, y, z);
    }

    public Vector3 getValue()
    {
        return vec;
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

    public float norm()
    {
        return vec.magnitude;
    }

    public Vector normalized()
    {
        return new Vector(vec.normalized);
    }

    public float dot(Vector other)
    {
        return vec.x * other.vec.x + vec.y * other.vec.y + vec.z * other.vec.z;
    }

    /// <summary>
    /// Returns the signed angle in radians from this vector to the other, ignoring z. Clamping the
    /// dot product keeps Acos defined when rounding pushes it past ±1. For (1,0) to (0,1), the dot
    /// is 0 and the cross is +1, giving +π/2. Mathf.Sign returns 1 for 0, so opposite vectors give
    /// +π.
    /// </summary>
    public float angle(Vector other)
    {
        Vector thisVec = new Vector(x(), y(), 0).normalized();
        Vector otherVec = new Vector(other.x(), other.y(), 0).normalized();

        float dot = thisVec.dot(otherVec);
        if (dot > 1)
        {
            dot = 1;
        }
        else if (dot < -1)
        {
            dot = -1;
        }

        return Mathf.Acos(dot) * Mathf.Sign(thisVec.x() * otherVec.y() - thisVec.y() * otherVec.x());
    }

    public static Vector operator *(Vector v, float val)
    {
        return new Vector(v.vec * val);
    }

}
