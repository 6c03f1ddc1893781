/*
 * Per-unit state of a CIWS mount: remaining ammunition and the single unit being engaged.
 * beginFire sets the target, updateTime turns elapsed time into rounds and one Bullets volley, and
 * checkDestroyedUnits drops the target once it is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class CIWSModuleData : AngularModuleData
{
    private int ammoLeft;
    private DeployedUnit target;
    public CIWSModuleData(int parent, Module template, float angleOffset, Vector position) : base(parent, template, angleOffset, position)
    {
		ammoLeft = ((CIWSModule)template).getMaxAmmo();
    }

    public int getAmmoLeft()
    {
        return ammoLeft;
    }
    public void setAmmo(int newAmmo)
    {
        ammoLeft = newAmmo;
    }

    /// <summary>
    /// A mount engages one target at a time, so a held target blocks a new one.
    /// </summary>
    public bool canFire(DeployedUnit missile)
    {
        return target == null && ammoLeft > 0 && isInRangeAndAngle(missile);
    }

    public void beginFire(DeployedUnit target)
    {
        this.target = target;
    }

    public override void checkDestroyedUnits(List<DeployedUnit> destroyedUnits)
    {
        if (target != null && destroyedUnits.Contains(target))
        {
            target = null;
        }
    }
    public override bool isFiring() {
        return target != null && ammoLeft > 0;
    }
    public override void updateTime(float delta)
    {
        if (!isFiring())
        {
            return;
        }
        int hit = 0;
        int done = 0;
        // Fires ceil(roundPerSec·delta) rounds, capped by the ammo left. Example: 75 rounds/s over
        // 0.02 s gives 1.5, so rounds 0 and 1 are fired.
        for (int i = 0; i < (((CIWSModule)template).getRoundPerSec() * delta) && i < ammoLeft; i++)
        {
            if (UnityEngine.Random.value < ((CIWSModule)template).getHitProbability())
            {
                hit++;
            }
            done++;
        }
        // Ammo is changed through Requests rather than by setting the field directly.
        Requests.setCIWSAmmo(this, ammoLeft - done);
        Vertex parentPos = GameController.fromID(this.parent).getPosition(), tarpos = target.getPosition();
        float distance = parentPos.distance(tarpos);
        // Flight time is the distance divided by the sum of round speed and target speed. Only the
        // number of hits is passed on.
        GameController.addBullets(new Bullets(hit, distance/(((CIWSModule)template).getRoundSpeed() + this.target.getcurrentSpeed()), ((CIWSModule)template).getDamagePerRound(), target, template.getName()));
    }
}
