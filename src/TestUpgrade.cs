/*
 * Debug component driven by key presses. Space simulates ten rolls that each succeed 70% of the
 * time and prints how many failed. The number keys query generator upgrade values by level and
 * keep them in public fields for inspection.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestUpgrade : MonoBehaviour
{
    /// <summary>
    /// Written through out parameters by the key handlers below.
    /// </summary>
    public int overheadChance;
    public int additionalEnergy;
    public float p3;
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            List<bool> give = new List<bool>();
            for (int i = 0; i < 10; i++)
            {
                // Random.Range(0, 100) yields 0 to 99, so values 0 to 69 succeed. That is 70 of
                // 100, so about three failures are expected in ten rolls.
                give.Add(UnityEngine.Random.Range(0, 100) < 70);
            }
            
            int fals = 0;
            for(int i = 0; i < give.Count; i++)
            {
                if(!give[i])
                {
                    fals++;
                }
            }
            print(fals);
        }


        // Keys 0 through 9 query levels 0 through 9, and Minus queries level 10; the results show
        // in overheadChance and additionalEnergy in the Inspector.
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            PlayerUpgrade.GetGeneratorUpgrade(0, out overheadChance, out additionalEnergy);
        }
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            PlayerUpgrade.GetGeneratorUpgrade(1, out overheadChance, out additionalEnergy);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            PlayerUpgrade.GetGeneratorUpgrade(2, out overheadChance, out additionalEnergy);
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            PlayerUpgrade.GetGeneratorUpgrade(3, out overheadChance, out additionalEnergy);
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            PlayerUpgrade.GetGeneratorUpgrade(4, out overheadChance, out additionalEnergy);
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            PlayerUpgrade.GetGeneratorUpgrade(5, out overheadChance, out additionalEnergy);
        }
        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            PlayerUpgrade.GetGeneratorUpgrade(6, out overheadChance, out additionalEnergy);
        }
        if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            PlayerUpgrade.GetGeneratorUpgrade(7, out overheadChance, out additionalEnergy);
        }
        if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            PlayerUpgrade.GetGeneratorUpgrade(8, out overheadChance, out additionalEnergy);
        }
        if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            PlayerUpgrade.GetGeneratorUpgrade(9, out overheadChance, out additionalEnergy);
        }
        if (Input.GetKeyDown(KeyCode.Minus))
        {
            PlayerUpgrade.GetGeneratorUpgrade(10, out overheadChance, out additionalEnergy);
        }
    }
}
