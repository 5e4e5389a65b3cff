/*
 * Exposes the game's character models, keyed by string, through a singleton.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Selvovex
{
  public class DatabaseService : MonoSingleton<DatabaseService>
  {
    public Crabby.Gameplay.StringCharacterModelDictionary Characters;
  }
}
