/*
 * Runtime state for a module mounted at a fixed angle on a unit. It stores that angle offset and
 * answers whether a target unit can be engaged. isInRangeAndAngleMessage runs its checks in a
 * fixed order and returns the first failure as text, or an empty string when every check passes;
 * isInRangeAndAngle turns that into a bool. On each call the owning unit is looked up by its ID
 * through GameController, and the limits come from the template cast to AngularModule.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Assertions;

public abstract class AngularModuleData : ModuleData
{
    /// <summary>
    /// Mount direction of this module relative to the parent unit's heading. It is subtracted
    /// before the arc test.
    /// </summary>
    private float angleOffset;


    public AngularModuleData(int parent, Module template, float angleOffset, Vector position) : base(parent, template, position)
    {
        this.angleOffset = angleOffset;
    }

    public float getAngleOffset()
    {
        return angleOffset;
    }

	/// <summary>
	/// The checks run in this order: range, horizon, height, horizontal arc, vertical angle. Only
	/// the first one that fails is reported.
	/// </summary>
	public string isInRangeAndAngleMessage(DeployedUnit target) {
        DeployedUnit parentUnit = GameController.fromID(parent);
        Assert.IsNotNull(parentUnit);
        Vertex pos = parentUnit.getPosition(), tarPos = target.getPosition();
        AngularModule angularTemplate = (AngularModule)template;
        float distance = pos.distance(tarPos);
        if (distance < angularTemplate.getMinRange() || distance > angularTemplate.getMaxRange())
            return "out of range";
        // Uses the sqrt(2·R·h) horizon distance for each height and sums the two, with R being the
        // Earth radius constant.
        if (distance > Mathf.Sqrt(2*Constants.EARTH_RADIUS) * (Mathf.Sqrt(pos.z() + 1e6f + getPosition().z() + 1f) + Mathf.Sqrt(tarPos.z())))
            return "not in horizon";
        if (tarPos.z() - pos.z() > angularTemplate.getMaxHeight())
            return "height too high";
        Vector toTarget = tarPos-pos;
        Vector xAxis = new Vector(1, 0, 0);
        float angleTowardsTarget = xAxis.angle(toTarget);
        // This check is skipped when the target is within one unit, where the direction vector is
        // too short to give a meaningful angle.
        if (toTarget.norm() > 1 && !isAngleOk(angleTowardsTarget, parentUnit, angularTemplate))
            return "horizontal angle not gud "+toTarget.norm()+" ; "+isAngleOkMessage(angleTowardsTarget, parentUnit, angularTemplate);
        float verticalOriginAngle = Mathf.Acos(toTarget.normalized().z());
        if (angularTemplate.getMinVerticalAngle() < verticalOriginAngle
             || verticalOriginAngle < angularTemplate.getMaxVerticalAngle())
            return "vertical angle not gud";
        return "";
    }

    public bool isInRangeAndAngle(DeployedUnit target)
    {
        return isInRangeAndAngleMessage(target) == "";
    }

    private bool isAngleOk(float angleTowardsTarget, DeployedUnit parentUnit, AngularModule angularTemplate)
    {
        // C# % keeps the sign of the dividend, so the result lies in (-2π, 2π) and is then folded
        // into [-π, π]. Example: target at 0.1 rad, heading 6.0, offset 0 gives -5.9; adding 2π
        // gives 0.383, which passes if the template arc is at least 0.766 rad.
        float deltaAngle = (angleTowardsTarget - parentUnit.getAngle() - angleOffset) % (2 * Mathf.PI);
        if (deltaAngle > Mathf.PI)
            deltaAngle -= 2 * Mathf.PI;
        else if (deltaAngle < -Mathf.PI)
            deltaAngle += 2 * Mathf.PI;
        return Mathf.Abs(deltaAngle) <= angularTemplate.getAngle()/2;
    }
    /// <summary>
    /// Folds the angle the same way as isAngleOk, but returns the folded difference and the half
    /// arc as text for the failure message.
    /// </summary>
    private string isAngleOkMessage(float angleTowardsTarget, DeployedUnit parentUnit, AngularModule angularTemplate)
    {
        float deltaAngle = (angleTowardsTarget - parentUnit.getAngle() - angleOffset) % (2 * Mathf.PI);
        if (deltaAngle > Mathf.PI)
            deltaAngle -= 2 * Mathf.PI;
        else if (deltaAngle < -Mathf.PI)
            deltaAngle += 2 * Mathf.PI;
        return (deltaAngle)+" ; "+angularTemplate.getAngle()/2+"";
    }
    /// <summary>
    /// Overload that resolves the parent unit and the template by itself.
    /// </summary>
    public bool isAngleOk(float angleTowardsTarget)
    {
        return isAngleOk(angleTowardsTarget, GameController.fromID(parent), (AngularModule)template);
    }
}
