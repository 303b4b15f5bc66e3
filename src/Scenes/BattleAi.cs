using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the battle field holds for the enemy AI: the rewards the scene's RewardsController pays
/// for surrendered ships and for a retreating fleet's ransom (the evade-battle quest's
/// getRetreatReward), as the campaign's controller has them.
/// </summary>
public static class BattleAi
{
    public static void Rewards(RewardsController rewards)
    {
        var list = new List<Reward>
        {
            new Reward { Id = "SurrenderedCorvette", MoneyValue = 20, FuelValue = 1, ReputationValue = 1, ItemsId = new List<string>(), Chance = 50 },
            new Reward { Id = "SurrenderedFrigate", MoneyValue = 40, FuelValue = 1, ReputationValue = 2, ItemsId = new List<string>(), Chance = 30 },
        };
        rewards.AfterBattleRewardList = list;
        rewards.RewardList = ScriptableObject.CreateInstance<RewardList>();
        rewards.RewardList.RewardsList = new List<Reward>(list);
    }
}
