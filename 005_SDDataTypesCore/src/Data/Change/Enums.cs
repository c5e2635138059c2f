/*
 * Declares the recurrence intervals and the kinds of plan used for change records.
 */
namespace SD.DataTypesCore.Data.Change
{
    public enum RecurrenceType
    {
        Weekly, Monthly, Quarterly, Yearly
    }
    public enum PlanType
    {
        Implementation, Test, Backout, Special, Other
    }
}
