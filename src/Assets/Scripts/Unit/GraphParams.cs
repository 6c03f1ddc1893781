/***
 * A class containing diverse informations used for recovering different parameters along paths
 * 
 **/
public class GraphParams {
    
    /// <summary>
    /// MaxValue stands for no known distance to a target.
    /// </summary>
    public float distanceTarget = float.MaxValue;
    /// <summary>
    /// Zero makes getConsumption and consumeFuel use a speed ratio of 0.
    /// </summary>
    public float currentSpeed = 0;
}
