/*
 * Motor for a player fleet ship. On every Speed read it takes the ship's base speed from tutorial
 * or saved data by ID and applies the engine upgrade.
 */
using UnityEngine;

public class Motor_Player : Motor_Base {

    PlayerController_Base player;

    public override float Speed
    {
        get
        {
            if(!player)
                player = GetComponent<PlayerController_Base>();

            float speed = 100f;
            if(TutorialShipData.Instance.IsThisTutorial)
            {
                ShipData data = TutorialShipData.Instance.ShipsList()[player.ID - 1];                    
                speed = data.Speed;
            }
            else
                speed = Profile.SaveGameData.PlayerShipsData.Ships[player.ID - 1].Speed;

            // ID is 1-based. Example: speed 4 with an upgrade of 0.25 gives 5, before base
            // penalties and boosts.
            m_Speed = speed + speed * PlayerUpgrade.GetFleetSpeedUpgrade(Profile.SaveGameData.Upgrades.ShipsEngineLevel[player.ID - 1]);
            return base.Speed;
        }
    }
}
