/*
 * Tracks a salvo of rounds in flight toward one unit. hasArrived counts the flight time down on
 * each call. dealDamage then applies the whole salvo at once and logs the hit.
 */
using UnityEngine;

public class Bullets {

	private int count;
    private float timeLeft;
    private float damagePerBullet;
    private DeployedUnit target;
    private string launcherName;
    
    public Bullets(int count, float timeLeft, float damagePerBullet, DeployedUnit target, string launcherName)
    {
        this.count = count;
        this.timeLeft = timeLeft;
        this.damagePerBullet = damagePerBullet;
        this.target = target;
        this.launcherName = launcherName;
    }

    public bool hasArrived(float delta)
    {
        // This call changes the state, so it should be called once per tick with that tick's
        // delta.
        timeLeft -= delta;
        return timeLeft <= 0;
    }

    public void dealDamage()
    {
        // Nothing is applied when the target's ID no longer resolves or the salvo is empty.
        if(GameController.fromID(target.getID()) == null || count == 0)
        {
            //The guy already died, do nothing
            return;
        }
        // For example, 3 rounds at 12.5 damage each add 37.5 damage in one call.
        target.addDamage(count * damagePerBullet);
        NetworkManager.addToLog("A " + launcherName + " round hit a " + target.getClass().getName());
    }
}
