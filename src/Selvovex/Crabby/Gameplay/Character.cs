/*
 * Applies combat and reward effects to a CharacterModel and reports every resulting stat change by
 * broadcasting Ally- or Foe-specific messages through MPI.Instance, chosen by the model's Party.
 * SetModel has to run first: it fills health to the maximum, installs the model's animator
 * controller and publishes every stat. Attack turns the attacker's Attack minus the victim's
 * Defense into damage and hands it to the victim's UnderAttack. UnderAttack lowers health, plays
 * the hit effects and raises Injured, and at zero health calls Perish, which starts the SendOff
 * fly-away animation and raises Perished. Consume turns a reward into either a full heal or a call
 * to Upgrade.
 */
using System;
using Selvovex.Audio;
using Selvovex.Effects;
using Selvovex.IO;
using Selvovex.Messaging;
using UnityEngine;

namespace Selvovex.Crabby.Gameplay
{
    public class Character : MonoBehaviour
    {
        /// <summary>
        /// World-space bounds of this sprite are the source of Center and Top.
        /// </summary>
        [SerializeField] private SpriteRenderer image;
        [SerializeField] private Animator animator;

        /// <summary>
        /// Assigned only by SetModel. Every other member reads it, so calling any of them before
        /// SetModel throws a NullReferenceException.
        /// </summary>
        private CharacterModel model;

        /// <summary>
        /// State names passed to Animator.Play. They must exist in the controller that SetModel
        /// copies from the model.
        /// </summary>
        private const string AnimationOffense = "Offense";
        private const string AnimationHitstun = "Hitstun";
        private const string AnimationSendOff = "SendOff";

        /// <summary>
        /// Lookup keys into AssetLibrary's particle systems and SoundLibrary's cues.
        /// </summary>
        private const string ParticleCombatHit = "Gameplay.Combat.Hit";
        private const string SfxCombatHit = "SFX.Combat.Hit";
        private const string SfxCombatHeal = "SFX.Combat.Heal";
        private const string SfxCombatUpgrade = "SFX.Combat.Upgrade";

        /// <summary>
        /// Injured receives the damage of each hit on a living character, including hits of zero.
        /// Perished is raised once per Perish call.
        /// </summary>
        public event Action<int> Injured;
        public event Action Perished;

        public void SetModel(CharacterModel model)
        {
            this.model = model;
            // Reset runs before the broadcasts so the Health sent equals MaxHealth. It changes the
            // passed model object itself, so anything else holding the same instance sees the
            // refilled health.
            this.model.Reset();

            this.animator.runtimeAnimatorController = this.model.animatorController;

            // Only Ally and Foe send messages. Any other Party value gets the model but publishes
            // nothing.
            switch (this.model.Party)
            {
                case CharacterParty.Ally:
                {
                    MPI.Instance.Broadcast(MessageType.AllyHealth, this.model.Health);
                    MPI.Instance.Broadcast(MessageType.AllyMaxHealth, this.model.MaxHealth);
                    MPI.Instance.Broadcast(MessageType.AllyAttack, this.model.Attack);
                    MPI.Instance.Broadcast(MessageType.AllyDefense, this.model.Defense);
                    MPI.Instance.Broadcast(MessageType.AllySpeed, this.model.Speed);
                    break;
                }
                case CharacterParty.Foe:
                {
                    MPI.Instance.Broadcast(MessageType.FoeHealth, this.model.Health);
                    MPI.Instance.Broadcast(MessageType.FoeMaxHealth, this.model.MaxHealth);
                    MPI.Instance.Broadcast(MessageType.FoeAttack, this.model.Attack);
                    MPI.Instance.Broadcast(MessageType.FoeDefense, this.model.Defense);
                    MPI.Instance.Broadcast(MessageType.FoeSpeed, this.model.Speed);
                    break;
                }
            }
        }

        public Vector3 Center { get { return this.image.bounds.center; } }

        public Vector3 Top
        {
            // Horizontal and depth centre of the sprite at its top edge.
            get { return new Vector3(this.image.bounds.center.x, this.image.bounds.max.y, this.image.bounds.center.z); }
        }

        /// <summary>
        /// The Health setter clamps at 0, so a positive value is the only live state.
        /// </summary>
        public bool IsAlive { get { return this.model.Health > 0; } }

        public void Consume(RewardType type, int value)
        {
            switch (type)
            {
                case RewardType.HealthPotion:
                {
                    // Adding MaxHealth and letting the setter clamp always yields a full heal. For
                    // example, 3 of 10 becomes 13 and is clamped to 10. The value argument is
                    // ignored here, and only allies hear the heal sound.
                    this.model.Health += this.model.MaxHealth;
                    switch (this.model.Party)
                    {
                        case CharacterParty.Ally:
                        {
                            MPI.Instance.Broadcast(MessageType.AllyHealth, this.model.Health);
                            AudioPlayer.Instance.Play(SoundLibrary.Instance.GetCue(SfxCombatHeal));
                            break;
                        }
                        case CharacterParty.Foe:
                        {
                            MPI.Instance.Broadcast(MessageType.FoeHealth, this.model.Health);
                            break;
                        }
                    }
                    break;
                }
                case RewardType.HealthUpgrade:
                {
                    this.Upgrade(CharacterAttribute.Health, value);
                    break;
                }
                case RewardType.AttackUpgrade:
                {
                    this.Upgrade(CharacterAttribute.Attack, value);
                    break;
                }
                case RewardType.DefenseUpgrade:
                {
                    this.Upgrade(CharacterAttribute.Defense, value);
                    break;
                }
            }
        }

        public void Upgrade(CharacterAttribute ability, int value)
        {
            switch (ability)
            {
                case CharacterAttribute.Health:
                {
                    // The bonus is raised before Health so the clamp sees the new maximum. At
                    // 10/10 with value 5, MaxHealth becomes 15 and Health reaches 15. In the
                    // opposite order, Health would be clamped back to 10.
                    this.model.BonusHealth += value;
                    this.model.Health += value;
                    switch (this.model.Party)
                    {
                        case CharacterParty.Ally:
                        {
                            MPI.Instance.Broadcast(MessageType.AllyMaxHealth, this.model.MaxHealth);
                            MPI.Instance.Broadcast(MessageType.AllyHealth, this.model.Health);
                            break;
                        }
                        case CharacterParty.Foe:
                        {
                            MPI.Instance.Broadcast(MessageType.FoeMaxHealth, this.model.MaxHealth);
                            MPI.Instance.Broadcast(MessageType.FoeHealth, this.model.Health);
                            break;
                        }
                    }

                    break;
                }
                case CharacterAttribute.Attack:
                {
                    this.model.BonusAttack += value;
                    switch (this.model.Party)
                    {
                        case CharacterParty.Ally:
                        {
                            MPI.Instance.Broadcast(MessageType.AllyAttack, this.model.Attack);
                            break;
                        }
                        case CharacterParty.Foe:
                        {
                            MPI.Instance.Broadcast(MessageType.FoeAttack, this.model.Attack);
                            break;
                        }
                    }
                    break;
                }
                case CharacterAttribute.Defense:
                {
                    this.model.BonusDefense += value;
                    switch (this.model.Party)
                    {
                        case CharacterParty.Ally:
                        {
                            MPI.Instance.Broadcast(MessageType.AllyDefense, this.model.Defense);
                            break;
                        }
                        case CharacterParty.Foe:
                        {
                            MPI.Instance.Broadcast(MessageType.FoeDefense, this.model.Defense);
                            break;
                        }
                    }
                    break;
                }
            }

            // The upgrade sound plays for allies whatever the attribute, including values that
            // matched no case above.
            if (model.Party == CharacterParty.Ally)
            {
                AudioPlayer.Instance.Play(SoundLibrary.Instance.GetCue(SfxCombatUpgrade));
            }
        }

        public void Attack(Character victim)
        {
            if (victim.IsAlive)
            {
                this.animator.Play(AnimationOffense);
                // Damage never drops below zero. Attack 12 against Defense 5 deals 7, while Attack
                // 7 against Defense 9 deals 0.
                var damage = Mathf.Max(0, this.model.Attack - victim.model.Defense);
                // A zero-damage hit still goes through UnderAttack, so the victim plays hitstun,
                // shows particles, plays the sound and raises Injured(0).
                victim.UnderAttack(damage);
                Debug.LogFormat("{0} attack {1} for {2} damage.", gameObject.name, victim.name, damage);
            }
            else
            {
                Debug.LogFormat("{0} is already dead.", victim.name);
            }
        }

        public void UnderAttack(int damage)
        {
            if (this.IsAlive)
            {
                this.animator.Play(AnimationHitstun);

                // Clamped to 0 by the model. Calling this directly with negative damage raises
                // health, up to MaxHealth.
                this.model.Health -= damage;
                switch (this.model.Party)
                {
                    case CharacterParty.Ally:
                    {
                        MPI.Instance.Broadcast(MessageType.AllyHealth, this.model.Health);
                        break;
                    }
                    case CharacterParty.Foe:
                    {
                        MPI.Instance.Broadcast(MessageType.FoeHealth, this.model.Health);
                        break;
                    }
                }
                    
                Debug.LogFormat("{0} is under attack!", this.name);
                Debug.LogFormat("{0} Health: {1} / {2}.", this.name, this.model.Health, this.model.MaxHealth);

                var emitParams = new ParticleSystem.EmitParams
                {
                    position = this.Center
                };
                ParticlePlayground.Instance.Emit(AssetLibrary.Instance.ParticleSystems[ParticleCombatHit], emitParams, 1);
                AudioPlayer.Instance.Play(SoundLibrary.Instance.GetCue(SfxCombatHit));

                // Listeners hear about the injury before Perish runs for a killing blow.
                if (Injured != null)
                {
                    Injured(damage);
                }

                // Health cannot go below zero, so equality catches every lethal hit. Later calls
                // fail the IsAlive check, so a character perishes only once through this path.
                if (this.model.Health == 0)
                {
                    // Dead
                    this.Perish();
                }
            }
            else
            {
                Debug.LogFormat("{0} is already dead.", this.name);
            }
        }

        public void Heal(int amount)
        {
            if (this.IsAlive)
            {
                // Clamped to MaxHealth. Unlike a potion, this plays no sound.
                this.model.Health += amount;

                Debug.LogFormat("{0} in healing!", this.name);
                Debug.LogFormat("{0} Health: {1} / {2}.", this.name, this.model.Health, this.model.MaxHealth);

                switch (this.model.Party)
                {
                    case CharacterParty.Ally:
                    {
                        MPI.Instance.Broadcast(MessageType.AllyHealth, this.model.Health);
                        break;
                    }
                    case CharacterParty.Foe:
                    {
                        MPI.Instance.Broadcast(MessageType.FoeHealth, this.model.Health);
                        break;
                    }
                }
            }
            else
            {
                Debug.LogFormat("{0} is already dead.", this.name);
            }
        }

        /// <summary>
        /// Has no alive check, so a direct call works at any health and can repeat.
        /// </summary>
        public void Perish()
        {
            // StartCoroutine runs SendOff up to its first yield immediately, so the send-off
            // animation and the first step of movement happen before Perished is raised.
            this.StartCoroutine(this.SendOff());

            if (this.Perished != null)
            {
                this.Perished();
            }
        }

        private System.Collections.IEnumerator SendOff()
        {
            this.animator.Play(AnimationSendOff);

            var time = 0f;
            var duration = 1f;

            // Unity's Mathf.Sign returns 1 for 0, so a character at x = 0 flies as if it were on
            // the right.
            var sign = Mathf.Sign(this.transform.localPosition.x);

            // Rotating up by -60° about z gives roughly (0.87, 0.5) for sign 1 and (-0.87, 0.5)
            // for sign -1. The character moves up and outward on its own side.
            var rotation = Quaternion.AngleAxis(sign * -60, Vector3.forward);
            var direction = rotation * Vector3.up;

            var distance = 200f;

            // Computed once from the frame in which the coroutine starts, so every later frame
            // moves by this same step in local space.
            var translation = direction * distance * Time.deltaTime;

            // Stops after the accumulated frame time passes one second.
            while (time <= duration)
            {
                this.transform.Translate(translation, Space.Self);
                time += Time.deltaTime;
                yield return null;
            }
        }
    }
}
