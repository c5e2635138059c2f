using System;

namespace SD.Components.DB
{
    /// <summary>
    /// A policy change as the ServiceDesk data services answer it (GetPolicyChanges).
    /// </summary>
    [Serializable]
    public class IpdbObject
    {
    }
}
