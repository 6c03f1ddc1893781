using System;
using UnityEngine;

public class Segment
{
    protected GameVertex firstPoint; 
    protected GameVertex secondPoint;

    public Segment(GameVertex firstPoint, GameVertex secondPoint)
    {
        this.firstPoint = firstPoint;
        this.secondPoint = secondPoint;
    }

    public GameVertex getFirstPoint()
    {
        return firstPoint;
    }

    public GameVertex getSecondPoint()
    {
        return secondPoint;
    }

    public void addToGame()
    {
        // Debug-only line at z -2.1, kept for 10000 seconds.
        Debug.DrawLine(new Vector3(firstPoint.x(), firstPoint.y(), -2.1f), new Vector3(secondPoint.x(), secondPoint.y(), -2.1f), Color.black, 10000);
    }

    /// <summary>
    /// Returns the point on this segment nearest the other segment.
    /// </summary>
    public GameVertex closestPointTo(Segment other)
    {
        return new GameVertex(Segment.closestPointAndDistance(firstPoint.getVector(), secondPoint.getVector(), other.firstPoint.getVector(), other.secondPoint.getVector())._1);
    }

    public GameVertex closestPointTo(GameVertex point)
    {
        return new GameVertex(Segment.closestPoint(firstPoint.getVector(), secondPoint.getVector(), point.getVector())._1);
    }

    /// <summary>
    /// Returns a squared distance, as closestPointAndDistance does.
    /// </summary>
    public float distanceTo(Segment other)
    {
        return Segment.closestPointAndDistance(firstPoint.getVector(), secondPoint.getVector(), other.firstPoint.getVector(), other.secondPoint.getVector())._2;
    }

    public float distanceTo(GameVertex point)
    {
        return Segment.closestPoint(firstPoint.getVector(), secondPoint.getVector(), point.getVector())._2;
    }

    /// <summary>
    /// The threshold applies to the squared distance, so segments within 0.01 of each other count
    /// as touching.
    /// </summary>
    public bool intersect(Segment other)
    {
        //It is not the same as distanceTo(point) < epsilon as it is not the exact same formula
        return this.distanceTo(other) < 0.0001;
    }

    /// <summary>
    /// Uses GameVertex ==, so endpoints within Vector2 tolerance match. Returns null when no
    /// endpoint is shared.
    /// </summary>
    public GameVertex vertexShared(Segment other)
    {
        if (other.firstPoint == firstPoint || other.secondPoint == firstPoint) return firstPoint;
        else if (other.firstPoint == secondPoint || other.secondPoint == secondPoint) return secondPoint;
        else return null;
    }

    public bool pointOnSegment(GameVertex point)
    {
        return this.distanceTo(point) < 0.0001;
    }

    /// <summary>
    /// Direction-insensitive: A-B equals B-A, and the summed hash stays consistent with that.
    /// </summary>
    public override bool Equals(System.Object obj)
    {
        // If parameter is null return false.
        Segment s = obj as Segment;
        if (s == null)
        {
            return false;
        }

        // Return true if the fields match:
        return (s.firstPoint == firstPoint && s.secondPoint == secondPoint)
            || (s.secondPoint == firstPoint && s.firstPoint == secondPoint);
    }



    public override int GetHashCode()
    {
        return firstPoint.GetHashCode() + secondPoint.GetHashCode();
    }

    public override string ToString()
    {
        return firstPoint.ToString() + " ; " + secondPoint.ToString();
    }

    /// <summary>
    /// Closest approach of p1 + s*u and p3 + t*v with s and t clamped to [0, 1]. Returns the point
    /// at s on the first segment and the squared distance.
    /// </summary>
    private static Tuple<Vector2, float> closestPointAndDistance(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
    {
        Vector2 u = p2 - p1;
        Vector2 v = p4 - p3;
        Vector2 w = p1 - p3;
        float a = Vector2.Dot(u, u) ; // always >= 0
        float b = Vector2.Dot(u, v);
        float c = Vector2.Dot(v, v); // always >= 0
        float d = Vector2.Dot(u, w);
        float e = Vector2.Dot(v, w);
        float D = a * c - b * b;      // always >= 0
        float sc, sN, sD = D;       // sc = sN / sD, default sD = D >= 0
        float tc, tN, tD = D;       // tc = tN / tD, default tD = D >= 0

        float closestPSquared;

        // compute the line parameters of the two closest points
        if (D < Single.Epsilon)
        { // the lines are almost parallel
            // Only D of zero gets here, since Single.Epsilon is the smallest positive float. That
            // means parallel or zero-length segments.
            sN = 0.0f;        // force using point P0 on segment S1
            sD = 1.0f;        // to prevent possible division by 0.0 later
            tN = e;
            tD = c;
        }
        else
        {
                                // get the closest points on the infinite lines
                                sN = (b * e - c * d);
                                tN = (a * e - b * d);


                                if (sN < 0.0f)
                                {        // sc < 0 => the s=0 edge is visible
                                    sN = 0.0f;
                                    tN = e;
                                    tD = c;
                                    
                                }
                                else if (sN > sD)
                                {  // sc > 1  => the s=1 edge is visible
                                    sN = sD;
                                    tN = e + b;
                                    tD = c;
                                }
        }

        // Clamping t can move the best s, so s is recomputed against the chosen t edge.
        if (tN < 0.0)
        {            // tc < 0 => the t=0 edge is visible
            tN = 0.0f;
            // recompute sc for this edge
            if (-d < 0.0f)
                sN = 0.0f;
            else if (-d > a)
                sN = sD;
            else
            {
                sN = -d;
                sD = a;
            }
        }
        else if (tN > tD)
        {      // tc > 1  => the t=1 edge is visible
            tN = tD;
            // recompute sc for this edge
            if ((-d + b) < 0.0f)
                sN = 0.0f;
            else if ((-d + b) > a)
                sN = sD;
            else
            {
                sN = (-d + b);
                sD = a;
            }
        }

        // finally do the division to get sc and tc
        sc = (Math.Abs(sN) <= 0.00001 ? 0.0f : sN / sD);
        // Numerators near zero snap to 0, which also avoids dividing when v has zero length.
        tc = (Math.Abs(tN) <= 0.00001 ? 0.0f : tN / tD);

        closestPSquared = (w + (sc * u) - (tc * v)).sqrMagnitude;

        return new Tuple<Vector2, float>(p1 + sc * u, closestPSquared);
    }

    /// <summary>
    /// a and b must differ, since t divides by the squared length of ab.
    /// </summary>
    private static Tuple<Vector2, float> closestPoint(Vector2 a, Vector2 b, Vector2 p)
    {
        // Returns the point that is the closest to p on ab and the squared distance between that point and p.

        // Calculate t, the projection of p over ab.
        Vector2 ab = b - a;
        Vector2 ap = p - a;
        float t = (dot(ab, ap) / ab.sqrMagnitude);

        // Clamp projection t
        if (t < 0f)
        {
            t = 0f;
        } //The closest point is a
        else if (t > 1) {
            t = 1f;
        } //The closest point is b

        // a (0,0), b (2,0), p (1,3) gives the point (1,0) and 9.
        return new Tuple<Vector2, float>(a + ab * t, (a + ab * t - p).sqrMagnitude);
    }

    public static float dot(Vector2 a, Vector2 b)
    {
        return a.x * b.x + a.y * b.y;
    }

    /// <summary>
    /// The z of the 3D cross product, positive when b turns counterclockwise from a: (1,0) and
    /// (0,1) give 1.
    /// </summary>
    public static float cross(Vector2 a, Vector2 b)
    {
        return a.x * b.y - a.y * b.x;
    }

    public static float angle(Vector2 a, Vector2 b)
    {
        // The clamp keeps Acos defined when rounding pushes the dot just past ±1. The result is in
        // radians, from 0 to π.
        return Mathf.Acos(Mathf.Clamp(Segment.dot(a.normalized, b.normalized), -1f, 1f));
    }
}
