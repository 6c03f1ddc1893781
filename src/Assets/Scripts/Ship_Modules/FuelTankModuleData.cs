/*
 * Tracks the fuel left in one mounted tank, starting at the template's full quantity. setFuelLeft
 * stores the given amount without clamping it.
 */
using UnityEngine;

public class FuelTankModuleData : ModuleData
{
    private float fuelLeft;
    public FuelTankModuleData(int parent, Module template, Vector position) : base(parent, template, position)
    {
		fuelLeft = ((FuelTankModule)template).getFuelQuantity();
    }

    public float getFuelLeft()
    {
        return fuelLeft;
    }
    public void setFuelLeft(float amount)
    {
        fuelLeft = amount;
    }
}
