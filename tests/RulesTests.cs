/*
 * Checks rules that need no scene: each test resets the engine and builds only the objects it
 * uses. It covers the serializable dictionaries keeping entries through a serialize round trip,
 * the message hub delivering only to current listeners of a type, the clamping and sums in
 * CharacterModel, reward values per type, and the order of a singleton's Enabled and Disabled
 * events around activation. The assembly attribute makes every test class in the assembly run one
 * at a time.
 */
using System;
using System.Collections.Generic;
using Selvovex;
using Selvovex.Crabby.Gameplay;
using Selvovex.Messaging;
using UnityEngine;
using Xunit;

// The engine stand-in holds one world of objects.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The rules that need no scene.</summary>
    public class RulesTests
    {
        public RulesTests()
        {
            // Unlike the game tests, this setup neither redirects the console nor loads a scene.
            Engine.Reset();
        }

        [Fact]
        public void SerializableDictionaryKeepsItsEntriesThroughSerialization()
        {
            var plain = new StringStringDictionary { ["a"] = "1", ["b"] = "2" };
            // Clear empties the live entries between the two calls, so whatever comes back can
            // only come from what OnBeforeSerialize stored.
            plain.OnBeforeSerialize();
            plain.Clear();
            plain.OnAfterDeserialize();
            Assert.Equal(new Dictionary<string, string> { ["a"] = "1", ["b"] = "2" }, plain);

            var colors = new[] { Color.red, Color.white };
            var stored = new StringColorArrayDictionary { ["flag"] = colors };
            stored.OnBeforeSerialize();
            stored.Clear();
            stored.OnAfterDeserialize();
            // The array comes back as the same instance, not as a copy.
            Assert.Same(colors, stored["flag"]);
        }

        [Fact]
        public void SerializableDictionaryLeavesItsEntriesWithoutArraysAndCopyFromReplacesThem()
        {
            var dictionary = new StringStringDictionary { ["a"] = "1" };
            // Deserializing without an earlier serialize leaves the existing entries as they are.
            dictionary.OnAfterDeserialize();
            Assert.Equal("1", dictionary["a"]);

            // CopyFrom replaces the contents rather than merging them, so "a" is gone afterwards.
            dictionary.CopyFrom(new Dictionary<string, string> { ["b"] = "2" });
            Assert.Equal(new Dictionary<string, string> { ["b"] = "2" }, dictionary);
        }

        [Fact]
        public void MpiHandsABroadcastToTheListenersOfItsTypeUntilTheyStop()
        {
            MPI mpi = new GameObject("MPI").AddComponent<MPI>();
            var heard = new List<string>();
            // Kept in a variable so the same delegate can be passed to StopListening later.
            UnityEngine.Events.UnityAction<ValueType> ally = v => heard.Add("ally " + v);
            mpi.StartListening(MessageType.AllyHealth, ally);
            mpi.StartListening(MessageType.FoeHealth, v => heard.Add("foe " + v));

            mpi.Broadcast(MessageType.AllyHealth, 5);
            mpi.StopListening(MessageType.AllyHealth, ally);
            mpi.Broadcast(MessageType.AllyHealth, 6);

            // The foe listener never hears ally messages, and the ally listener hears nothing
            // after it stops.
            Assert.Equal(new[] { "ally 5" }, heard);
        }

        [Fact]
        public void CharacterModelClampsHealthAndSumsBaseAndBonus()
        {
            var model = ScriptableObject.CreateInstance<CharacterModel>();
            model.BasicHealth = 50;
            model.BonusHealth = 10;
            model.BasicAttack = 7;
            model.BonusAttack = 3;

            // Health is clamped to 0 through base plus bonus: 100 becomes 60 (50 + 10), and -5
            // becomes 0.
            model.Health = 100;
            Assert.Equal(60, model.Health);
            model.Health = -5;
            Assert.Equal(0, model.Health);
            // Attack is base plus bonus: 7 + 3 = 10.
            Assert.Equal(10, model.Attack);
        }

        [Fact]
        public void RewardValuesFollowTheirType()
        {
            Assert.Equal(Reward.Invalid, new Reward(RewardType.None).Value);
            Assert.Equal(Reward.Invalid, new Reward(RewardType.HealthPotion).Value);
            Assert.Equal(1, new Reward(RewardType.Coin).Value);

            // With seed 1, 200 draws of an attack upgrade give exactly the values -1, 1 and 2.
            UnityEngine.Random.InitState(1);
            var values = new SortedSet<int>();
            for (int i = 0; i < 200; i++)
            {
                values.Add(new Reward(RewardType.AttackUpgrade).Value);
            }
            Assert.Equal(new[] { -1, 1, 2 }, values);
        }

        [Fact]
        public void MonoSingletonRaisesEnabledAfterActivationAndDisabledBefore()
        {
            DatabaseService service = new GameObject("Database").AddComponent<DatabaseService>();
            var seen = new List<string>();
            service.Enabled += () => seen.Add("enabled, active " + service.gameObject.activeSelf);
            service.Disabled += () => seen.Add("disabled, active " + service.gameObject.activeSelf);

            // Disabled fires while the object is still active, and Enabled fires only once it is
            // active again.
            service.Disable();
            service.Enable();

            Assert.Equal(new[] { "disabled, active True", "enabled, active True" }, seen);
            Assert.Same(service, DatabaseService.Instance);
        }
    }
}
