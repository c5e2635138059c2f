/*
 * Declares the roles a participant can hold and the kinds of target an assignment can point at,
 * including Unknown.
 */
namespace SD.DataTypesCore.Data.Common
{
    public enum ParticipantRole
    {
        Risk_Assessment,
        Change_Authorization,
        Plan_Creation,
        Plan_Review,
        Email_Alerts
    }

    public enum AssignmentType
    {
        User,
        Group,
        Permission,
        OrgUnit,
        Unknown
    }

}
