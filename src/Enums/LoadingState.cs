/// <summary>
/// Five states; InMagazine is an alias of None, both equal 0.
/// </summary>
public enum LoadingState
{
    None, BeingFired, TransferringToLoader, BeingPrepared, BeingLoaded,
    InMagazine = None
}
