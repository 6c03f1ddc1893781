// Stand-in for Triangle.NET (TriangleNet.Meshing.QualityOptions): mesh quality constraints.
// The stand-in's triangulator takes them as given and leaves them unused: it adds no points,
// so it neither bounds triangle areas nor refines small angles.
namespace TriangleNet.Meshing
{
    public class QualityOptions
    {
        public double MaximumArea { get; set; }

        public double MinimumAngle { get; set; }
    }
}
