// Stand-in for the Clipper 6 library's ClipperLib namespace, handing the work to the Clipper2 package.
// PolyFillType: the fill rule that says which regions are inside (the member the code uses).
namespace ClipperLib
{
    public enum PolyFillType
    {
        pftEvenOdd
    }
}
