// Stand-in for the Workflow platform (host): the Process Manager's reporting and user types
// that ServiceDesk data types hold.
using System;

namespace LogicBase.Core.Ensemble.ReportingStorageGateway
{
  [Serializable]
  public class ReportProcessContact
  {
    public string ContactId { get; set; }
    public string ContactName { get; set; }
    public string ContactEmail { get; set; }

    public override string ToString()
    {
      return ContactName + " <" + ContactEmail + ">";
    }
  }

  [Serializable]
  public class ReportProcessReference
  {
    public string ReferenceId { get; set; }
    public string ReferenceName { get; set; }
    public string ReferenceType { get; set; }

    public override string ToString()
    {
      return ReferenceType + ": " + ReferenceName + " (" + ReferenceId + ")";
    }
  }
}

namespace LogicBase.Core.Ensemble.UserMan
{
  [Serializable]
  public class UserInfo
  {
    public string UserID { get; set; }
    public string PrimaryEmail { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }

    public override string ToString()
    {
      return PrimaryEmail;
    }
  }

  [Serializable]
  public class Group
  {
    public string GroupID { get; set; }
    public string Name { get; set; }
    public string GroupName { get; set; }

    public override string ToString()
    {
      return Name;
    }
  }

  public enum UserPhoneType
  {
    Office,
    Home,
    Mobile,
    Fax,
    Pager
  }

  [Serializable]
  public class UserAddress
  {
    public string Street { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string PostalCode { get; set; }
    public string Country { get; set; }
  }
}

