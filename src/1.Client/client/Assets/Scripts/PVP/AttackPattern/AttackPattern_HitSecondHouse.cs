/*
 * Attack pattern that hits the second house only while the first house exists and is not dead.
 * Awake reads the house manager from the PVPGameManager runtime instance.
 */
using UnityEngine;

public class AttackPattern_HitSecondHouse : AttackPattern {

    private PVPHouseCreateManger pvpHouseCreateManger;

	// Use this for initialization
	void Awake () {
        pvpHouseCreateManger = PVPGameManager.getRuntime().pvpHouseCreateManger;
	}

    public override void onPatternAttack()
    {
        PVPHouse targetHouse = null;

        PVPHouse firstHouse = pvpHouseCreateManger.getFirstHouse();

        if (firstHouse != null)
        {

            if (firstHouse.state != PVPHouse.DefenserState.dead)
            {
                targetHouse = pvpHouseCreateManger.getSecondHouse();

                if (targetHouse != null)
                {
                    if (targetHouse.state == PVPHouse.DefenserState.dead)
                    {
                        targetHouse = pvpHouseCreateManger.getSecondHouse();
                    }
                }
            }
            
            // targetHouse stays null when the first house is dead, so nothing is sent then. A
            // missing or dead second house also sends nothing.
            if (targetHouse != null)
            {
                if (targetHouse.state != PVPHouse.DefenserState.dead)
                {
                    this.sendAttackMessage(targetHouse.gameObject);
                }
            }
        }
    }
}
