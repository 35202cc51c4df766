// Stand-in for the SerializableDictionary plug-in: here a plain Dictionary, since nothing
// serializes it outside the Unity editor.
using System.Collections.Generic;

public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue> {
}
