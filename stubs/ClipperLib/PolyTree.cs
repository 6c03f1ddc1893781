// Stand-in for the Clipper 6 library's ClipperLib namespace, handing the work to the Clipper2 package.
// PolyTree: receives the nested result of Clipper.Execute. The code only creates and fills one,
// so it exposes nothing but its constructor; the result is held in a Clipper2 PolyTree64.
namespace ClipperLib
{
    public class PolyTree
    {
        internal readonly Clipper2Lib.PolyTree64 Tree = new Clipper2Lib.PolyTree64();
    }
}
