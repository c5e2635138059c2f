// Stand-in for the Workflow platform (host): merge fields, which format a variable's value for
// merged text.
using System;
using LogicBase.Framework;

namespace LogicBase.Core.Data.DataTypes
{
  public interface IMergeField : IStorable
  {
    string GetResult(IData data);
    string GetName();
  }

  /// <summary>What a merge field looks for among the variables.</summary>
  public class MergeSearchSpecs
  {
    public Type DataType { get; set; }
    public bool IsArray { get; set; }
    public bool IncludeConvertableTypes { get; set; }
    public bool IncludeOptionalData { get; set; }
  }

  /// <summary>A merge field over one variable (<c>variableName</c>), which a formatter turns into text.</summary>
  [Serializable]
  public abstract class AbstractVariableMergeField : IMergeField, IValidWithNofication
  {
    protected string variableName;
    [NonSerialized]
    private InvalidReason[] invalidReasons;

    public string VariableName
    {
      get { return variableName; }
      set { variableName = value; }
    }

    public abstract void SetUp(string variableData, Type variableType, bool isArray);
    public abstract string GetResult(IData data);
    public abstract bool CanConvertFrom(IMergeField field);
    public abstract void ConvertFrom(IMergeField field);
    public abstract MergeSearchSpecs GetMergeSearchSpecs();
    public abstract void WriteAdditionalToStream(ObjectWriteStream stream);
    public abstract void ReadAdditionalFromStream(ObjectReadStream stream);
    public abstract string GetName();
    public abstract Type GetVariableType();

    protected virtual InvalidReason[] RunValidation()
    {
      return new InvalidReason[0];
    }

    public InvalidReason[] InvalidReasons
    {
      get
      {
        if (invalidReasons == null) IsValid(true);
        return invalidReasons;
      }
    }

    public bool IsValid(bool recheck)
    {
      if (recheck || invalidReasons == null) invalidReasons = RunValidation() ?? new InvalidReason[0];
      return Array.TrueForAll(invalidReasons, r => !r.IsBlocking);
    }

    public void WriteToStream(ObjectWriteStream stream)
    {
      stream.AddValue("_variableName", variableName);
      WriteAdditionalToStream(stream);
    }

    public void ReadFromStream(ObjectReadStream stream)
    {
      variableName = stream.GetString("_variableName");
      ReadAdditionalFromStream(stream);
    }
  }
}
