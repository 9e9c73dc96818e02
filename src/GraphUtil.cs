using System;
using System.Collections.Generic;

/// <summary>
/// Reads score entries of the friends' scores list.
/// </summary>
public static class GraphUtil
{
    public static int GetScoreFromEntry(Dictionary<string, object> entry)
    {
        return Convert.ToInt32(entry["score"]);
    }
}
