/// <summary>
/// Pairs a stored unit with a destination container module; both are fixed at construction.
/// </summary>
public class Transfert
{
    public Transfert(StoredUnit toBeMoved, ContainerModuleData destination)
    {
        this.toBeMoved = toBeMoved;
        this.destination = destination;
    }

    public StoredUnit toBeMoved { get; }

    public ContainerModuleData destination { get; }
}
