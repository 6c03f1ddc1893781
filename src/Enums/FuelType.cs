/// <summary>
/// Diesel (0), Kerosene (1), None (2); a default value is Diesel.
/// </summary>
public enum FuelType
{
    Diesel, Kerosene,
    None
}
