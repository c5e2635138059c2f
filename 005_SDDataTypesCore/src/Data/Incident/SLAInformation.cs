using System;

namespace SD.DataTypesCore.Data.Incident
{
    /// <summary>
    /// SLA Compliance definition.
    /// </summary>
    [Serializable]
    public enum SLACompliance
    {
        InWindow,
        Warn,
        Late
    }

    /// <summary>
    /// The SLALevelStatus definition.
    /// </summary>
    [Serializable]
    public enum SLALevelStatus
    {
        /// <summary>
        /// Values are implicit and start at zero, so TriedChangeAfterSatisfied is 0 and is also the
        /// default of an unassigned SLALevelStatus.
        /// </summary>
        TriedChangeAfterSatisfied,
        Removed,
        NotStarted,
        Started,
        Current,
        Satisfied,
        Completed
    }
}
