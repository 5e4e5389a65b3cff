/*
 * Stages a turn-based fight between an ally and a foe inside the camera's visible bounds. Open
 * resets the turn count, broadcasts it along with the limit, and slides both fighters in.
 * FightersEntered is raised when they arrive. Combat does not start by itself: FightBegin must be
 * called separately. Each turn the ally attacks first, then the foe, until one of them dies or 10
 * turns pass. FightEnded then reports the result. All waits and tweens are divided by
 * GameManager's TimeScale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Selvovex.Crabby.Gameplay
{
  public class Arena : MonoBehaviour
  {
    /// <summary>
    /// Filled in Start from the viewport corners at depth 10. SetAlly, SetFoe and the entry
    /// animation place the fighters relative to these bounds, so those calls depend on Start having
    /// run.
    /// </summary>
    private Bounds bounds;

    [SerializeField]
    private Character ally;
    [SerializeField]
    private Character foe;

    private int numOfTurns;
    private FightResult result;

    public bool IsRunning;

    public event Action Opened;
    public event Action FightersEntered;
    public event Action<Character, int> SomebodyInjured;
    public event Action<FightResult> FightEnded;
    public event Action Closed;

    public const string BgmGameplay = "BGM.Gameplay";
    const int TurnLimit = 10;

    public Character Ally { get { return ally; } }

    public Character Foe { get { return foe; } }

    /// <summary>
    /// Counts down from 10. Combat stops when this reaches 0.
    /// </summary>
    public int RemainingTurns { get { return TurnLimit - numOfTurns; } }

    public FightResult Result { get { return result; } }

    float timeScale { get { return MonoSingleton<GameManager>.Instance.TimeScale; } }

    private void Awake()
    {
      IsRunning = false;

      ally.Injured += damage => OnSomebodyInjured(ally, damage);
      foe.Injured += damage => OnSomebodyInjured(foe, damage);
    }

    private void Start()
    {
      bounds = new Bounds();

      bounds.min = Camera.main.ViewportToWorldPoint(new Vector3(0F, 0F, 10F));
      bounds.max = Camera.main.ViewportToWorldPoint(new Vector3(1F, 1F, 10F));

      Audio.AudioPlayer.Instance.Play(Audio.SoundLibrary.Instance.GetCue(BgmGameplay));
    }

    public void Open()
    {
      numOfTurns = 0;
      Messaging.MPI.Instance.Broadcast(Messaging.MessageType.NumberOfTurns, numOfTurns);
      Messaging.MPI.Instance.Broadcast(Messaging.MessageType.TurnLimit, TurnLimit);

      StartCoroutine(FightersEnter());

      if (Opened != null)
      {
        Opened();
      }
    }

    private IEnumerator FightersEnter()
    {
      Ally.gameObject.SetActive(true);

      Ally.transform.localPosition = new Vector3(bounds.min.x - 20F, bounds.center.y, 0F);
      // Each fighter starts 20 units outside its screen edge and moves to 40 units inside it. The
      // move takes 4 s at TimeScale 1, and the method waits 5 s before raising FightersEntered.
      Vector3 targetPoint = new Vector3(bounds.min.x + 40F, bounds.center.y, 0F);

      iTween.MoveTo(Ally.gameObject, iTween.Hash("position", targetPoint, "islocal", true, "time", 4F / timeScale, "easetype", iTween.EaseType.linear));

      Foe.gameObject.SetActive(true);

      Foe.transform.localPosition = new Vector3(bounds.max.x + 20F, bounds.center.y, 0F);
      targetPoint = new Vector3(bounds.max.x - 40F, bounds.center.y, 0F);

      iTween.MoveTo(Foe.gameObject, iTween.Hash("position", targetPoint, "islocal", true, "time", 4F / timeScale, "easetype", iTween.EaseType.linear));

      yield return new WaitForSeconds(5F / timeScale);

      if (FightersEntered != null)
      {
        FightersEntered();
      }
    }

    public void Close()
    {
      if (Closed != null)
      {
        Closed();
      }
    }

    public void SetAlly(CharacterModel model)
    {
      model.Party = CharacterParty.Ally;

      ally.transform.localPosition = new Vector3(bounds.min.x - 20F, bounds.center.y, 0F);
      ally.transform.localScale = new Vector3(1F, 1F, 1F);
      ally.SetModel(model);
    }

    public void SetFoe(CharacterModel model)
    {
      model.Party = CharacterParty.Foe;

      foe.transform.localPosition = new Vector3(bounds.max.x + 20F, bounds.center.y, 0F);
      // A negative x scale mirrors the foe so that it faces the ally.
      foe.transform.localScale = new Vector3(-1F, 1F, 1F);
      foe.SetModel(model);
    }

    private void OnSomebodyInjured(Character character, int damage)
    {
      if (SomebodyInjured != null)
      {
        SomebodyInjured(character, damage);
      }
    }

    public void FightBegin()
    {
      StartCoroutine(Combat());
    }

    private IEnumerator Combat()
    {
      // One full turn at TimeScale 1 takes 3 s: for each attacker, 0.1 s lunge, 0.2 s after the
      // hit, 0.2 s return and a 1 s pause. At TimeScale 2 a turn takes 1.5 s.
      while (Ally.IsAlive && Foe.IsAlive && RemainingTurns > 0)
      {
        numOfTurns++;
        Messaging.MPI.Instance.Broadcast(Messaging.MessageType.NumberOfTurns, numOfTurns);

        Debug.LogFormat("Turn {0} has begun. (Remaining Turns: {1})", numOfTurns, RemainingTurns);

        Vector3 lastPosition;

        if (Ally.IsAlive)
        {
          lastPosition = Ally.transform.localPosition;

          iTween.MoveTo(Ally.gameObject, iTween.Hash("position", lastPosition + Vector3.right * 8, "islocal", true, "time", 0.1F / timeScale, "easetype", iTween.EaseType.linear));
          yield return new WaitForSeconds(0.1F / timeScale);

          Ally.Attack(Foe);
          yield return new WaitForSeconds(0.2F / timeScale);

          iTween.MoveTo(Ally.gameObject, iTween.Hash("position", lastPosition, "islocal", true, "time", 0.1F / timeScale, "easetype", iTween.EaseType.linear));
          yield return new WaitForSeconds(0.2F / timeScale);

          yield return new WaitForSeconds(1F / timeScale);
        }

        // Checked again because the ally's attack may have just killed the foe. A dead foe gets no
        // counterattack.
        if (Foe.IsAlive)
        {
          lastPosition = Foe.transform.localPosition;

          iTween.MoveTo(Foe.gameObject, iTween.Hash("position", lastPosition + Vector3.left * 8, "islocal", true, "time", 0.1F / timeScale, "easetype", iTween.EaseType.linear));
          yield return new WaitForSeconds(0.1F / timeScale);

          Foe.Attack(Ally);
          yield return new WaitForSeconds(0.2F / timeScale);

          iTween.MoveTo(Foe.gameObject, iTween.Hash("position", lastPosition, "islocal", true, "time", 0.1F / timeScale, "easetype", iTween.EaseType.linear));
          yield return new WaitForSeconds(0.2F / timeScale);

          yield return new WaitForSeconds(1F / timeScale);
        }
      }

      yield return new WaitForSeconds(1F / timeScale);

      FightEnd();
    }

    public void FightEnd()
    {
      // Only the ally's state decides the result. If both fighters are still alive when the turn
      // limit runs out, the result is Victory.
      result = Ally.IsAlive ? FightResult.Victory : FightResult.Defeat;

      if (FightEnded != null)
      {
        FightEnded(result);
      }
    }

    public void Cleanup()
    {
      Ally.gameObject.SetActive(false);
      Foe.gameObject.SetActive(false);
    }
  }
}
