// Stand-in for the Workflow platform (host): a text with [variable] fields merged from the data.
using System;
using System.Text.RegularExpressions;

namespace LogicBase.Core.Data.DataTypes
{
  [Serializable]
  public class AsciiMergeDataType
  {
    public string PreMergedData { get; set; }

    /// <summary>The text with each [name] replaced by that variable's value, or by <paramref name="notFound"/> where it is not set.</summary>
    public string GetMergedData(IData data, string notFound)
    {
      return Regex.Replace(PreMergedData ?? string.Empty, @"\[([^\[\]]+)\]",
        m => data.Contains(m.Groups[1].Value) ? Convert.ToString(data[m.Groups[1].Value]) : notFound);
    }
  }
}
