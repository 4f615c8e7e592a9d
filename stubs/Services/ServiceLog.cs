// Stand-in support for the outside services: one shared record of every call the stand-ins receive.
using System.Collections.Generic;
using UnityEngine;

public static class ServiceLog
{
    // host: every call, in order, as "Type.Method(arg, arg)"; the host may Clear() it.
    public static readonly List<string> Calls = new List<string>();

    internal static void Add(string call, params object[] args)
    {
        string line = call + "(" + string.Join(", ", args) + ")";
        lock (Calls)
        {
            Calls.Add(line);
        }
        Debug.Log(line);
    }
}
