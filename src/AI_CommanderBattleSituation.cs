/*
 * Rates the battle from the enemy side by comparing two things: total power, where each ship
 * counts its HP plus half its shield, and ship counts. Each comparison is scored from -2 to 2, and
 * their sum is mapped to five situation bands.
 */
using UnityEngine;
using System.Collections.Generic;

public class AI_CommanderBattleSituation : MonoBehaviour {

	public static AI_BattleSituation GetBattleSituation()
    {
        List<ShipObject> enemiesShips = BattleController.Instance.EnemiesShips;
        List<ShipObject> playersShips = BattleController.Instance.PlayersShips;
        float enemiesPower = 0f;
        float playersPower = 0f;
        foreach (ShipObject s in enemiesShips)
        {
            enemiesPower += s.HP + s.Shield * 0.5f;
        }

        foreach (ShipObject s in playersShips)
        {
            playersPower += s.HP + s.Shield * 0.5f;
        }

        // If the players have no power, float division gives infinity and rate 2; if both sides
        // are zero it gives NaN, which matches no branch and leaves rate at 0. Example: enemies
        // 300 against players 200 gives 1.5 and rate 1; 3 ships against 2 gives shipsRate 1; the
        // sum of 2 is good, and only 3 or more is great.
        float powerRate = enemiesPower / playersPower;
        int rate = 0;
        if (powerRate < 0.5f)
            rate = -2;
        else if (powerRate >= 0.5f && powerRate < 0.66f)
            rate = -1;
        else if (powerRate >= 0.66f && powerRate < 1.5f)
            rate = 0;
        else if (powerRate >= 1.5f && powerRate < 2f)
            rate = 1;
        else if (powerRate >= 2f)
            rate = 2;

        int shipsRate = Mathf.Clamp(enemiesShips.Count - playersShips.Count, -2, 2);

        int situation = rate + shipsRate;
        if(situation <= -3)
        {
            return AI_BattleSituation.catastrophic;
        }
        else if(situation == -2 || situation == -1)
        {
            return AI_BattleSituation.bad;
        }
        else if(situation == 0)
        {
            return AI_BattleSituation.normal;
        }
        else if(situation == 1 || situation == 2)
        {
            return AI_BattleSituation.good;
        }
        return AI_BattleSituation.great;
    }

}
