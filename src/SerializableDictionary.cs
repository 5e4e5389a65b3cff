/*
 * Makes a Dictionary storable by Unity's serializer, which does not store dictionaries itself.
 * Before serialization the entries are copied into parallel key and value arrays, and after
 * deserialization the dictionary is rebuilt from them. Subclasses decide how a value sits in the
 * value array: either as itself, or wrapped in a Storage object for types such as arrays that
 * cannot be nested directly inside a serialized array.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// Represents a dictionary whose entries are stored in arrays so that they can be serialized.
/// </summary>
public abstract class SerializableDictionaryBase<TKey, TValue, TValueStorage> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    /// <summary>
    /// Filled only around serialization; the arrays are turned back into dictionary entries and
    /// then cleared.
    /// </summary>
    [SerializeField]
    private TKey[] m_keys;

    [SerializeField]
    private TValueStorage[] m_values;

    public SerializableDictionaryBase()
    {
    }

    /// <summary>
    /// The capacity is preset to the source count, and entries are added through the indexer.
    /// </summary>
    public SerializableDictionaryBase(IDictionary<TKey, TValue> dict)
        : base(dict.Count)
    {
        foreach (KeyValuePair<TKey, TValue> pair in dict)
        {
            this[pair.Key] = pair.Value;
        }
    }

    /// <summary>
    /// Hands .NET runtime serialization data to Dictionary's matching constructor.
    /// </summary>
    protected SerializableDictionaryBase(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }

    /// <summary>
    /// Hooks that let a subclass store each value either directly or inside a wrapper.
    /// </summary>
    protected abstract void SetValue(TValueStorage[] storage, int i, TValue value);

    protected abstract TValue GetValue(TValueStorage[] storage, int i);

    /// <summary>
    /// Call this method to replace all entries with the entries of the given dictionary.
    /// </summary>
    public void CopyFrom(IDictionary<TKey, TValue> dict)
    {
        // Clears first, so keys missing from dict are dropped; for example, copying {a:1} into
        // {a:0, b:2} leaves {a:1}.
        this.Clear();

        foreach (KeyValuePair<TKey, TValue> pair in dict)
        {
            this[pair.Key] = pair.Value;
        }
    }

    public void OnAfterDeserialize()
    {
        // Rebuilds only when both arrays exist and have the same length; otherwise the current
        // entries are kept. A repeated key keeps the value from its last occurrence.
        if (m_keys != null && m_values != null && m_keys.Length == m_values.Length)
        {
            this.Clear();

            int length = m_keys.Length;

            for (int i = 0; i < length; i++)
            {
                this[m_keys[i]] = GetValue(m_values, i);
            }

            // The arrays are released after rebuilding; OnBeforeSerialize recreates them from the
            // dictionary.
            m_keys = null;
            m_values = null;
        }
    }

    public void OnBeforeSerialize()
    {
        // Both arrays are sized to the entry count, so keys[i] and values[i] form one entry; an
        // empty dictionary gives two empty arrays.
        int count = this.Count;

        m_keys = new TKey[count];
        m_values = new TValueStorage[count];

        int index = 0;

        foreach (KeyValuePair<TKey, TValue> pair in this)
        {
            m_keys[index] = pair.Key;
            // Goes through SetValue, so wrapped storage gets a new wrapper for each entry.
            SetValue(m_values, index, pair.Value);
            index++;
        }
    }
}

/// <summary>
/// Represents a serializable dictionary that stores its values directly.
/// </summary>
public class SerializableDictionary<TKey, TValue> : SerializableDictionaryBase<TKey, TValue, TValue>
{
    public SerializableDictionary()
    {
    }

    public SerializableDictionary(IDictionary<TKey, TValue> dict)
        : base(dict)
    {
    }

    protected SerializableDictionary(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }

    /// <summary>
    /// Values are stored unwrapped, so slot i holds the value itself.
    /// </summary>
    protected override TValue GetValue(TValue[] storage, int i)
    {
        return storage[i];
    }

    protected override void SetValue(TValue[] storage, int i, TValue value)
    {
        storage[i] = value;
    }
}

/// <summary>
/// A non-generic holder for the Storage base type, referred to as
/// SerializableDictionary.Storage&lt;T&gt;.
/// </summary>
public static class SerializableDictionary
{
    /// <summary>
    /// Represents a wrapper that holds a value which cannot be serialized directly.
    /// </summary>
    public class Storage<T>
    {
        /// <summary>
        /// The wrapped value; the samples subclass Storage with [Serializable] so that Unity stores
        /// it.
        /// </summary>
        public T data;
    }
}

/// <summary>
/// Represents a serializable dictionary that stores its values in wrapper objects.
/// </summary>
public class SerializableDictionary<TKey, TValue, TValueStorage> : SerializableDictionaryBase<TKey, TValue, TValueStorage> where TValueStorage : SerializableDictionary.Storage<TValue>, new()
{
    public SerializableDictionary()
    {
    }

    public SerializableDictionary(IDictionary<TKey, TValue> dict)
        : base(dict)
    {
    }

    protected SerializableDictionary(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }

    protected override TValue GetValue(TValueStorage[] storage, int i)
    {
        return storage[i].data;
    }

    protected override void SetValue(TValueStorage[] storage, int i, TValue value)
    {
        // A fresh wrapper is needed for each slot, since OnBeforeSerialize allocates the array
        // with empty slots.
        storage[i] = new TValueStorage();
        storage[i].data = value;
    }
}
