/// <summary>
/// Mutable pair in public fields _1 and _2, set by the constructor.
/// </summary>
public class Tuple<T1, T2>
{
    public T1 _1;
    public T2 _2;

    public Tuple(T1 _1, T2 _2)
    {
        this._1 = _1;
        this._2 = _2;
    }
}
