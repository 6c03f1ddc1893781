// Stand-in for Triangle.NET: the triangulator behind Polygon.Triangulate (Triangle.NET's own,
// constrained Delaunay with quality refinement, is not reproduced; quality options are not applied).
// Each outer contour, with the holes that lie in it bridged into its ring, is cut into triangles by
// ear clipping. The triangles cover the region exactly, go counterclockwise, and use the input
// vertices only: one Vertex object per input position, so triangles that meet share corner objects.
using System;
using System.Collections.Generic;
using TriangleNet.Geometry;
using TriangleNet.Topology;

namespace TriangleNet.Meshing
{
    internal static class EarClipper
    {
        // A corner of a ring. A bridge to a hole visits two positions twice, so several nodes may
        // hold the same vertex.
        private sealed class Node
        {
            public readonly Vertex V;
            public Node Prev;
            public Node Next;

            public Node(Vertex v)
            {
                V = v;
            }

            public double X => V.X;
            public double Y => V.Y;
        }

        public static List<Triangle> Triangulate(List<Contour> outers, List<Contour> holes)
        {
            Dictionary<(double, double), Vertex> shared = new Dictionary<(double, double), Vertex>();
            List<List<Vertex>> outerRings = Rings(outers, shared, true);
            List<List<Vertex>> holeRings = Rings(holes, shared, false);

            // Each hole belongs to the smallest outer ring that holds it.
            List<List<Vertex>>[] holesOf = new List<List<Vertex>>[outerRings.Count];
            for (int i = 0; i < outerRings.Count; i++) holesOf[i] = new List<List<Vertex>>();
            foreach (List<Vertex> hole in holeRings)
            {
                int owner = -1;
                for (int i = 0; i < outerRings.Count; i++)
                {
                    if (Holds(outerRings[i], hole) && (owner < 0 || Area(outerRings[i]) < Area(outerRings[owner])))
                    {
                        owner = i;
                    }
                }
                if (owner >= 0) holesOf[owner].Add(hole);
            }

            List<Triangle> triangles = new List<Triangle>();
            for (int i = 0; i < outerRings.Count; i++)
            {
                Node ring = Link(outerRings[i]);
                // Rightmost holes first, so that a bridge drawn rightwards meets no hole still unbridged.
                holesOf[i].Sort((a, b) => MaxX(b).CompareTo(MaxX(a)));
                foreach (List<Vertex> hole in holesOf[i])
                {
                    ring = Filter(Bridge(ring, Link(hole)));
                    if (ring == null) break;
                }
                if (ring != null) Clip(ring, triangles);
            }
            return triangles;
        }

        // The contours as rings of shared vertices, without repeated points, outer rings
        // counterclockwise and holes clockwise; rings with no area are left out.
        private static List<List<Vertex>> Rings(List<Contour> contours, Dictionary<(double, double), Vertex> shared, bool counterclockwise)
        {
            List<List<Vertex>> rings = new List<List<Vertex>>();
            foreach (Contour contour in contours)
            {
                List<Vertex> ring = new List<Vertex>();
                foreach (Vertex point in contour.Points)
                {
                    Vertex vertex;
                    if (!shared.TryGetValue((point.X, point.Y), out vertex))
                    {
                        vertex = point;
                        shared.Add((point.X, point.Y), vertex);
                    }
                    if (ring.Count == 0 || ring[ring.Count - 1] != vertex) ring.Add(vertex);
                }
                while (ring.Count > 1 && ring[ring.Count - 1] == ring[0]) ring.RemoveAt(ring.Count - 1);
                double area = SignedArea(ring);
                if (ring.Count < 3 || area == 0) continue;
                if ((area > 0) != counterclockwise) ring.Reverse();
                rings.Add(ring);
            }
            return rings;
        }

        private static double SignedArea(List<Vertex> ring)
        {
            double sum = 0;
            for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
            {
                sum += (ring[j].X - ring[i].X) * (ring[j].Y + ring[i].Y);
            }
            return sum / 2;
        }

        private static double Area(List<Vertex> ring)
        {
            return Math.Abs(SignedArea(ring));
        }

        private static double MaxX(List<Vertex> ring)
        {
            double max = double.NegativeInfinity;
            foreach (Vertex v in ring) max = Math.Max(max, v.X);
            return max;
        }

        // Whether the hole lies in the outer ring: its first vertex off the ring's boundary decides.
        private static bool Holds(List<Vertex> outer, List<Vertex> hole)
        {
            foreach (Vertex v in hole)
            {
                int where = Locate(v.X, v.Y, outer);
                if (where != 0) return where > 0;
            }
            return Area(hole) < Area(outer);
        }

        // 1 inside the ring, 0 on its boundary, -1 outside.
        private static int Locate(double x, double y, List<Vertex> ring)
        {
            bool inside = false;
            for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
            {
                Vertex a = ring[j];
                Vertex b = ring[i];
                double cross = (b.X - a.X) * (y - a.Y) - (b.Y - a.Y) * (x - a.X);
                if (cross == 0 && x >= Math.Min(a.X, b.X) && x <= Math.Max(a.X, b.X)
                    && y >= Math.Min(a.Y, b.Y) && y <= Math.Max(a.Y, b.Y))
                {
                    return 0;
                }
                if ((a.Y > y) != (b.Y > y) && x < a.X + (y - a.Y) * (b.X - a.X) / (b.Y - a.Y))
                {
                    inside = !inside;
                }
            }
            return inside ? 1 : -1;
        }

        private static Node Link(List<Vertex> ring)
        {
            Node first = null;
            Node last = null;
            foreach (Vertex v in ring)
            {
                Node node = new Node(v);
                if (first == null) first = node;
                else
                {
                    last.Next = node;
                    node.Prev = last;
                }
                last = node;
            }
            last.Next = first;
            first.Prev = last;
            return first;
        }

        private static void Remove(Node node)
        {
            node.Prev.Next = node.Next;
            node.Next.Prev = node.Prev;
        }

        // (b - a) x (c - a): positive when a, b, c turn left (counterclockwise).
        private static double Cross(Node a, Node b, Node c)
        {
            return Cross(a.X, a.Y, b.X, b.Y, c.X, c.Y);
        }

        private static double Cross(double ax, double ay, double bx, double by, double cx, double cy)
        {
            return (bx - ax) * (cy - ay) - (by - ay) * (cx - ax);
        }

        // Joins the hole (clockwise) to the ring (counterclockwise) by a two-way edge from the hole's
        // rightmost vertex to a ring vertex it sees, making one ring.
        private static Node Bridge(Node ring, Node hole)
        {
            Node m = hole;
            Node p = hole;
            do
            {
                if (p.X > m.X || (p.X == m.X && p.Y < m.Y)) m = p;
                p = p.Next;
            } while (p != hole);

            Node target = BridgeTarget(ring, m);
            if (target == null) return ring;

            Node target2 = new Node(target.V);
            Node m2 = new Node(m.V);
            Node targetNext = target.Next;
            Node mPrev = m.Prev;
            target.Next = m;
            m.Prev = target;
            mPrev.Next = m2;
            m2.Prev = mPrev;
            m2.Next = target2;
            target2.Prev = m2;
            target2.Next = targetNext;
            targetNext.Prev = target2;
            return ring;
        }

        // The ring vertex that the hole vertex m sees: cast a ray from m to the right, take the nearest
        // edge it meets; of the ring vertices in the triangle between m, the hit point and that edge's
        // right end, the one nearest the ray in angle (then in distance) is seen from m.
        private static Node BridgeTarget(Node ring, Node m)
        {
            double mx = m.X;
            double my = m.Y;
            double hitX = double.PositiveInfinity;
            Node candidate = null;
            Node p = ring;
            do
            {
                Node q = p.Next;
                if (p.Y == my && p.X >= mx)
                {
                    if (p.X < hitX)
                    {
                        hitX = p.X;
                        candidate = p;
                    }
                }
                else if ((p.Y < my && q.Y > my) || (p.Y > my && q.Y < my))
                {
                    double x = p.X + (my - p.Y) * (q.X - p.X) / (q.Y - p.Y);
                    if (x >= mx && x < hitX)
                    {
                        hitX = x;
                        candidate = p.X > q.X ? p : q;
                    }
                }
                p = q;
            } while (p != ring);
            if (candidate == null) return null;

            double cx = candidate.X;
            double cy = candidate.Y;
            double minY = Math.Min(my, cy);
            double maxY = Math.Max(my, cy);
            double maxX = Math.Max(hitX, cx);
            Node best = null;
            double bestTan = double.PositiveInfinity;
            double bestDistance = double.PositiveInfinity;
            p = ring;
            do
            {
                if (p.X == mx && p.Y == my) return p; // the hole touches the ring here
                if (p.X > mx && p.X <= maxX && p.Y >= minY && p.Y <= maxY
                    && InTriangleEitherWay(mx, my, hitX, my, cx, cy, p.X, p.Y)
                    && LocallyInside(p, mx, my))
                {
                    double tan = Math.Abs(p.Y - my) / (p.X - mx);
                    double distance = (p.X - mx) * (p.X - mx) + (p.Y - my) * (p.Y - my);
                    if (tan < bestTan || (tan == bestTan && distance < bestDistance))
                    {
                        best = p;
                        bestTan = tan;
                        bestDistance = distance;
                    }
                }
                p = p.Next;
            } while (p != ring);
            return best ?? candidate;
        }

        private static bool InTriangleEitherWay(double ax, double ay, double bx, double by, double cx, double cy, double px, double py)
        {
            double d1 = Cross(ax, ay, bx, by, px, py);
            double d2 = Cross(bx, by, cx, cy, px, py);
            double d3 = Cross(cx, cy, ax, ay, px, py);
            bool negative = d1 < 0 || d2 < 0 || d3 < 0;
            bool positive = d1 > 0 || d2 > 0 || d3 > 0;
            return !(negative && positive);
        }

        // Whether the direction from node a to (x, y) points into the region, between a's two edges.
        private static bool LocallyInside(Node a, double x, double y)
        {
            double towardNext = Cross(a.X, a.Y, a.Next.X, a.Next.Y, x, y);
            double towardPrev = Cross(a.X, a.Y, x, y, a.Prev.X, a.Prev.Y);
            if (Cross(a.Prev, a, a.Next) >= 0) return towardNext > 0 && towardPrev > 0;
            return towardNext > 0 || towardPrev > 0;
        }

        // Drops repeated vertices and zero-width spikes (both enclose nothing); straight-through
        // vertices stay, as they are corners of the region. Null when fewer than 3 nodes remain.
        private static Node Filter(Node start)
        {
            if (start == null) return null;
            Node p = start;
            Node end = start;
            bool again;
            do
            {
                again = false;
                if (p.Next == p || p.Next.Next == p) return null;
                if (p.V == p.Next.V || IsSpike(p))
                {
                    Node prev = p.Prev;
                    Remove(p);
                    p = end = prev;
                    again = true;
                }
                else
                {
                    p = p.Next;
                }
            } while (again || p != end);
            return end;
        }

        private static bool IsSpike(Node p)
        {
            Node a = p.Prev;
            Node c = p.Next;
            return Cross(a, p, c) == 0 && (p.X - a.X) * (c.X - p.X) + (p.Y - a.Y) * (c.Y - p.Y) < 0;
        }

        // Clips ears off the ring until 3 nodes remain, tidying the ring after each cut. If a whole
        // turn finds no ear (only in degenerate rings), it searches once more with a looser test that
        // lets other vertices lie on the ear's sides; if even that finds none, the rest is left.
        private static void Clip(Node ear, List<Triangle> triangles)
        {
            bool loose = false;
            ear = Filter(ear);
            while (ear != null)
            {
                if (ear.Next.Next.Next == ear)
                {
                    Emit(ear, triangles);
                    return;
                }
                Node stop = ear;
                bool found = false;
                do
                {
                    if (IsEar(ear, loose))
                    {
                        found = true;
                        break;
                    }
                    ear = ear.Next;
                } while (ear != stop);
                if (found)
                {
                    Emit(ear, triangles);
                    Node next = ear.Next;
                    Remove(ear);
                    ear = Filter(next);
                    loose = false;
                }
                else if (!loose) loose = true;
                else return;
            }
        }

        private static void Emit(Node b, List<Triangle> triangles)
        {
            if (Cross(b.Prev, b, b.Next) > 0) triangles.Add(new Triangle(b.Prev.V, b.V, b.Next.V));
        }

        // Whether the corner at b is convex and its triangle holds no other vertex of the ring (on its
        // sides included, unless loose). A node at one of the triangle's own corners (another visit of
        // a bridge's end, or of a point where the ring touches itself) spoils the ear when one of its
        // edges heads into the triangle.
        private static bool IsEar(Node b, bool loose)
        {
            Node a = b.Prev;
            Node c = b.Next;
            if (Cross(a, b, c) <= 0) return false;
            for (Node p = c.Next; p != a; p = p.Next)
            {
                if (p.V == a.V)
                {
                    if (EdgeEnters(a, b, c, p)) return false;
                }
                else if (p.V == b.V)
                {
                    if (EdgeEnters(b, c, a, p)) return false;
                }
                else if (p.V == c.V)
                {
                    if (EdgeEnters(c, a, b, p)) return false;
                }
                else
                {
                    double d1 = Cross(a, b, p);
                    double d2 = Cross(b, c, p);
                    double d3 = Cross(c, a, p);
                    bool inside = loose ? d1 > 0 && d2 > 0 && d3 > 0 : d1 >= 0 && d2 >= 0 && d3 >= 0;
                    if (inside) return false;
                }
            }
            return true;
        }

        // Whether an edge of p, which sits on the triangle's corner k (the triangle's angle at k going
        // counterclockwise from the side toward 'from' to the side toward 'to'), heads into that angle.
        private static bool EdgeEnters(Node k, Node from, Node to, Node p)
        {
            return Within(k, from, to, p.Prev) || Within(k, from, to, p.Next);
        }

        private static bool Within(Node k, Node from, Node to, Node d)
        {
            return Cross(k, from, d) > 0 && Cross(k, d, to) > 0;
        }
    }
}
