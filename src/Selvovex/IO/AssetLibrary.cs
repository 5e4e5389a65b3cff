using UnityEngine;

namespace Selvovex.IO
{
    /// <summary>
    /// Represents a library that contains assets that are required for rendering game world.
    /// </summary>
    public class AssetLibrary : MonoSingleton<AssetLibrary>
    {
        /// <summary>
        /// Gets the dictionary that contains game object assets.
        /// </summary>
        public StringGameObjectDictionary GameObjects;

        /// <summary>
        /// Gets the dictionary that contains sprite assets.
        /// </summary>
        public StringSpriteDictionary Sprites;

        /// <summary>
        /// Gets the dictionary that contains particle assets.
        /// </summary>
        public StringParticleSystemDictionary ParticleSystems;
    }

    /// <summary>
    /// Each key/value pair needs its own non-generic subclass so Unity can serialize the field.
    /// </summary>
    [System.Serializable]
    public class StringGameObjectDictionary : SerializableDictionary<string, GameObject>
    {
    }

    [System.Serializable]
    public class StringSpriteDictionary : SerializableDictionary<string, Sprite>
    {
    }

    [System.Serializable]
    public class StringParticleSystemDictionary : SerializableDictionary<string, ParticleSystem>
    {
    }
}
