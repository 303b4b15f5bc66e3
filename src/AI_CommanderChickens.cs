using UnityEngine;

public class AI_CommanderChickens : MonoBehaviour {

	/// <summary>
	/// The loop stops at the first ship whose last hit is more than 5 ago, so ships after it are
	/// not checked.
	/// </summary>
	public static void UpdateChickens()
    {
        foreach (ShipObject ship in BattleController.Instance.EnemiesShips)
        {
            if (ship.LastHitTime > 5)
                return;
            if (ship.Shield / ship.MaxShield < 0.5f ||
                ship.HP / ship.MaxHP < 0.5f)
                AI_Commander.Instance.RetargetShip(null, ship);
        }
    }
}
