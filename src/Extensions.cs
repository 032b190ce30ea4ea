using UnityEngine;
using UnityEngine.UI;

public static class Extensions   //Global static function can be called anywhere as Int has the extension of .Min()
{

    /// <summary>
    /// Returns the smaller value; on a tie it returns b.
    /// </summary>
    public static int Min(this int a, int b) { if (a >= b) { return b; } else { return a; } }

}
