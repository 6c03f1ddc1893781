// Stand-in for the Clipper 6 library's ClipperLib namespace, handing the work to the Clipper2 package.
// ClipType: the boolean operation Clipper.Execute performs (the members the code uses).
namespace ClipperLib
{
    public enum ClipType
    {
        ctIntersection,
        ctUnion,
        ctDifference
    }
}
