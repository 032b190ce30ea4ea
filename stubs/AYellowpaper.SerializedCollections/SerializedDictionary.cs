// Stand-in for the SerializedDictionary asset: a dictionary that Unity's inspector can show.
using System.Collections.Generic;

namespace AYellowpaper.SerializedCollections
{
    public class SerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
