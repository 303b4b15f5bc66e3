using UnityEngine;

public class AI_CommanderChickens : MonoBehaviour {

	/// <summary>
	/// Ships not hit in the last 5 seconds are skipped.
	/// </summary>
	public static void UpdateChickens()
    {
        foreach (ShipObject ship in BattleController.Instance.EnemiesShips)
        {
            if (Time.time - ship.LastHitTime > 5)
                continue;
            if ((float)ship.Shield / ship.MaxShield < 0.5f ||
                (float)ship.HP / ship.MaxHP < 0.5f)
                AI_Commander.Instance.RetargetShip(null, ship);
        }
    }
}
