// Stand-in for the Workflow platform (host): the e-mail message that the inbound mail components
// hand to the ServiceDesk server.
using System;

namespace LogicBase.Components.Email
{
  [Serializable]
  public class EmailDataType
  {
    public string From { get; set; }
    public string To { get; set; }
    public string Subject { get; set; }
    public string Body { get; set; }
  }
}

namespace LogicBase.Core
{
  /// <summary>Informs the designer only.</summary>
  [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
  public class VirtuosoComponentDescriptionAttribute : Attribute { public VirtuosoComponentDescriptionAttribute(params object[] args) { } }
}
