// Stand-in for the Workflow platform (host): its Active Directory component base, which connects to
// a domain (here the stand-in directory of AccountManagement.cs) and names the output variables.
using System;
using System.DirectoryServices.AccountManagement;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Framework;

namespace LogicBase.Components.ActiveDirectory
{
  /// <summary>Which search properties the designer shows.</summary>
  [Flags]
  public enum ComponentProperties
  {
    None = 0,
    AttributeNames = 1,
    AttributeComparisonTypes = 2
  }

  [Serializable]
  public abstract class ADGroupAbstractComponent : AbstractMultiPathProcessComponent
  {
    private VariableOrValueDataType domain = new VariableOrValueDataType(typeof(string));
    private VariableOrValueDataType container = new VariableOrValueDataType(typeof(string));
    private string outputVariableName = "Groups";
    private string errorMessageName = "ErrorMessage";

    protected abstract ComponentProperties PropertiesToShow { get; }

    protected abstract bool ShowSearchType { get; }

    public VariableOrValueDataType Domain { get { return domain; } set { domain = value; } }

    public VariableOrValueDataType Container { get { return container; } set { container = value; } }

    public virtual string OutputVariableName { get { return outputVariableName; } set { outputVariableName = value; } }

    public string ErrorMessageName { get { return errorMessageName; } set { errorMessageName = value; } }

    protected PrincipalContext CreateContext(IData data)
    {
      return new PrincipalContext(ContextType.Domain, (string)domain.GetValue(data), (string)container.GetValue(data), null, null);
    }

    public override void WriteToStream(ObjectWriteStream stream)
    {
      base.WriteToStream(stream);
      stream.AddValue("_domain", domain);
      stream.AddValue("_container", container);
      stream.AddValue("_outputVariableName", outputVariableName);
      stream.AddValue("_errorMessageName", errorMessageName);
    }

    public override void ReadFromStream(ObjectReadStream stream)
    {
      base.ReadFromStream(stream);
      domain = stream.GetValue<VariableOrValueDataType>("_domain");
      container = stream.GetValue<VariableOrValueDataType>("_container");
      outputVariableName = stream.GetString("_outputVariableName");
      errorMessageName = stream.GetString("_errorMessageName");
    }
  }
}

namespace LogicBase.Components.ActiveDirectory.Searches { internal static class NamespaceMarker { } }
