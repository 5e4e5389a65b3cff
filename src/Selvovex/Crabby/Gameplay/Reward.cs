/*
 * Holds a reward type and a signed amount. When only a type is given, the constructor rolls the
 * amount from that type.
 */
using System;
using UnityEngine;

namespace Selvovex.Crabby.Gameplay
{
    public class Reward
    {
        private RewardType  type;
        private int         value;
        
        public RewardType   Type { get { return type; } }
        public int          Value { get { return value; } }
        
        public const int    Invalid = int.MinValue;


        public Reward(RewardType type)
        {
            this.type = type;
            // None and HealthPotion get Invalid because they have no amount, and Coin always gets
            // 1. A type not listed here keeps the default value of 0.
            switch (type)
            {
                case RewardType.None:
                case RewardType.HealthPotion:
                    value = Invalid;
                    break;
                case RewardType.HealthUpgrade:
                case RewardType.AttackUpgrade:
                case RewardType.DefenseUpgrade:
                    // Int Range excludes its maximum, so Range(0, 3) yields 0, 1 or 2 and an
                    // upgrade is positive two times in three. Range(1, 3) then gives +1 or +2;
                    // otherwise the amount is -1.
                    var gamble = UnityEngine.Random.Range(0, 3) > 0;
                    if (gamble)
                    {
                        value = UnityEngine.Random.Range(1, 3);
                    }
                    else
                    {
                        value = -1;
                    }
                    break;
                case RewardType.Coin:
                    value = 1;
                    break;
            }
        }

        public Reward(RewardType type, int value)
        {
            this.type = type;
            this.value = value;
        }
    }
}
