/// <summary>
/// Mutable holder of three values in public fields, set by the constructor.
/// </summary>
public class Triple<T1, T2, T3>
{
    public T1 _1;
    public T2 _2;
    public T3 _3;

    public Triple(T1 _1, T2 _2, T3 _3)
    {
        this._1 = _1;
        this._2 = _2;
        this._3 = _3;
    }
}
