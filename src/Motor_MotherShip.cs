/*
 * Motor whose base speed is recomputed from the engine generator on every read, before base
 * penalties and boosts apply.
 */
using UnityEngine;

public class Motor_MotherShip : Motor_Base {

    public override float Speed
    {
        get
        {
            m_Speed = PlayerUpgrade.GetEngineSpeedUpgrade(PlayerGenerator.Instance.GetGeneratorValue(GeneratorType.engine));           
            return base.Speed;
        }
    }
}
