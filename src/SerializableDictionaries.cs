// For each serializable dictionary, you need to create a separate class that inherits from SerializableDictionary (and named that way).
// You will define the storage and initial allocation.

// Samples

// Samples for strings
[System.Serializable]
public class StringStringDictionary : SerializableDictionary<string, string> { }

// Samples for objects with colors
[System.Serializable]
public class ObjectColorDictionary : SerializableDictionary<UnityEngine.Object, UnityEngine.Color> { }


// Sample.
[System.Serializable]
public class ColorArrayStorage : SerializableDictionary.Storage<UnityEngine.Color[]> { }
/// <summary>
/// Color[] values are wrapped in ColorArrayStorage because Unity cannot serialize the nested
/// Color[][] that plain storage would need.
/// </summary>
[System.Serializable]
public class StringColorArrayDictionary : SerializableDictionary<string, UnityEngine.Color[], ColorArrayStorage> { }


/// <summary>
/// The class needs [Serializable] so its fields are saved as dictionary values.
/// </summary>
[System.Serializable]
public class MyClass
{
    public int i;
    public string str;
}
[System.Serializable]
public class QuaternionMyClassDictionary : SerializableDictionary<UnityEngine.Quaternion, MyClass> { }
