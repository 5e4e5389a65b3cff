/*
 * A ScriptableObject holding a character's base stats as public fields, with per-run bonuses as
 * properties. Effective MaxHealth, Attack, Defense and Speed are base plus bonus. Current health
 * is clamped to the range from zero to MaxHealth on every assignment, and Reset fills it to the
 * maximum.
 */
using UnityEngine;

namespace Selvovex.Crabby.Gameplay
{
    public class CharacterModel : ScriptableObject
    {
        public GameObject Prefab;
        public RuntimeAnimatorController animatorController;
        public CharacterRarity Rarity;
        public CharacterParty Party { get; set; }

        public int BasicHealth;
        public int BonusHealth { get; set; }

        private int health;
        public int MaxHealth
        {
            get { return this.BasicHealth + this.BonusHealth; }
        }
        public int Health
        {
            get { return this.health; }
            // The clamp uses MaxHealth at the moment of assignment. Lowering a bonus later does
            // not re-clamp the stored health until it is next set.
            set { this.health = Mathf.Clamp(value, 0, this.MaxHealth); }
        }

        public int BasicAttack;
        public int BonusAttack { get; set; }
        public int Attack
        {
            get { return this.BasicAttack + this.BonusAttack; }
        }

        public int BasicDefense;
        public int BonusDefense { get; set; }
        public int Defense
        {
            get { return this.BasicDefense + this.BonusDefense; }
        }

        public int BasicSpeed;
        public int BonusSpeed { get; set; }
        public int Speed
        {
            get { return this.BasicSpeed + this.BonusSpeed; }
        }

        public int HealthRegeneration;

        /// <summary>
        /// Zeroes base and bonus stats and sets rarity to Normal. Health, Party, Prefab and the
        /// animator controller are left unchanged.
        /// </summary>
        public void Initialize()
        {
            this.Rarity = CharacterRarity.Normal;

            this.BasicHealth = 0;
            this.BonusHealth = 0;

            this.BasicAttack = 0;
            this.BonusAttack = 0;

            this.BasicDefense = 0;
            this.BonusDefense = 0;

            this.BasicSpeed = 0;
            this.BonusSpeed = 0;

            this.HealthRegeneration = 0;
        }

        public void Reset()
        {
            this.Health = this.MaxHealth;
        }
    }

    [System.Serializable]
    public class StringCharacterModelDictionary : SerializableDictionary<string, CharacterModel>
    {
    }
}
