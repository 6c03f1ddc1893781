// Stand-in for the Clipper 6 library's ClipperLib namespace, handing the work to the Clipper2 package.
// PolyType: whether added paths are subject or clip paths.
namespace ClipperLib
{
    public enum PolyType
    {
        ptSubject,
        ptClip
    }
}
