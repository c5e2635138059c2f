// Stand-in for the Workflow platform (host): the queries of the messaging exchange: attribute
// queries over a data type, and SQL-like statements over the exchange's tables (where sets of
// conditions, select, join and update). RelationalMapperExchange runs them on its DataSet.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;

namespace LogicBase.Core.Messaging
{
  /// <summary>How one attribute or field is compared; several names stand for the same test.</summary>
  public enum MessageQueryAttributeQueryType
  {
    Equals, NotEquals, Like, LikeNoCase, LikeRight, Contains, StartsWith,
    GreaterThan, GreaterThanOrEquals, LessThan, LessThanOrEquals, IsNull,
    Equal = Equals, EqualTo = Equals, IsEqualTo = Equals, eq = Equals, EQUALS = Equals,
    CONTAINS = Contains, BEGINS = StartsWith, BEGINS_WITH = StartsWith,
    GreaterThanEqualTo = GreaterThanOrEquals, GreaterThanorEqualTo = GreaterThanOrEquals,
    LessThanEqualTo = LessThanOrEquals, LessThanorEqualTo = LessThanOrEquals
  }

  /// <summary>How the attribute queries of one Get combine: all must match, or any.</summary>
  public enum MessageQueryType
  {
    MatchAll, MatchAny,
    /// <summary>All must match; the first messages in the order they were put.</summary>
    FIRST_N_ByID,
    And = MatchAll, Equal = MatchAll, Like = MatchAny, Search = MatchAny
  }

  /// <summary>A named value: a column of the data type's table and what to compare it with.</summary>
  public class ExchangeAttribute
  {
    public ExchangeAttribute() { }

    public ExchangeAttribute(string name, object value)
    {
      Name = name;
      Value = value;
    }

    public string Name { get; set; }
    public object Value { get; set; }
  }

  public class ExchangeAttributeQuery
  {
    public ExchangeAttributeQuery() { }

    public ExchangeAttributeQuery(ExchangeAttribute attribute, MessageQueryAttributeQueryType queryType)
    {
      Attribute = attribute;
      QueryType = queryType;
    }

    public ExchangeAttribute Attribute { get; set; }
    public MessageQueryAttributeQueryType QueryType { get; set; }
  }

  /// <summary>Compares a stored value with a query value as SQL would: by the column's type, text ignoring case, LIKE with % and _.</summary>
  public static class QueryComparer
  {
    public static bool Matches(object stored, MessageQueryAttributeQueryType type, object value)
    {
      bool isNull = stored == null || stored == DBNull.Value;
      if (type == MessageQueryAttributeQueryType.IsNull) return isNull || (stored is string && (string)stored == "");
      if (isNull) return type == MessageQueryAttributeQueryType.NotEquals && value != null;
      if (value == null) return type == MessageQueryAttributeQueryType.NotEquals;
      string s = Text(stored), v = Text(value);
      switch (type)
      {
        case MessageQueryAttributeQueryType.Like:
        case MessageQueryAttributeQueryType.LikeNoCase: return Like(s, v);
        case MessageQueryAttributeQueryType.LikeRight:
        case MessageQueryAttributeQueryType.StartsWith: return Like(s, v + "%");
        case MessageQueryAttributeQueryType.Contains: return Like(s, "%" + v + "%");
      }
      int c = Compare(stored, value);
      switch (type)
      {
        case MessageQueryAttributeQueryType.NotEquals: return c != 0;
        case MessageQueryAttributeQueryType.GreaterThan: return c > 0;
        case MessageQueryAttributeQueryType.GreaterThanOrEquals: return c >= 0;
        case MessageQueryAttributeQueryType.LessThan: return c < 0;
        case MessageQueryAttributeQueryType.LessThanOrEquals: return c <= 0;
        default: return c == 0;
      }
    }

    /// <summary>Orders two values by the stored value's type (the other converted to it), else as text ignoring case.</summary>
    public static int Compare(object stored, object value)
    {
      if (stored is string || stored.GetType() == value.GetType())
      {
        if (stored is string) return string.Compare((string)stored, Text(value), StringComparison.OrdinalIgnoreCase);
        return ((IComparable)stored).CompareTo(value);
      }
      try
      {
        return ((IComparable)stored).CompareTo(ConvertText(Text(value), stored.GetType()));
      }
      catch (FormatException)
      {
        return string.Compare(Text(stored), Text(value), StringComparison.OrdinalIgnoreCase);
      }
    }

    public static string Text(object value)
    {
      if (value is DateTime) return ((DateTime)value).ToString("s", CultureInfo.InvariantCulture);
      return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    /// <summary>Reads a value of a simple type from its text (as the data file or a query holds it); a date
    /// as the data file (ISO) or a component of this process (DateTime.ToString(), the current culture) wrote it.</summary>
    public static object ConvertText(string text, Type type)
    {
      if (type == typeof(string)) return text;
      if (type == typeof(DateTime)) return DateTime.Parse(text, CultureInfo.CurrentCulture, DateTimeStyles.RoundtripKind);
      if (type == typeof(bool)) return bool.Parse(text.Trim());
      if (type == typeof(Guid)) return new Guid(text);
      return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    private static bool Like(string s, string pattern)
    {
      string rx = "^" + Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$";
      return Regex.IsMatch(s, rx, RegexOptions.IgnoreCase | RegexOptions.Singleline);
    }
  }
}

namespace LogicBase.Core.Messaging.Implementations
{
  /// <summary>A test on a row of a table (or of a join, where fields are named alias.column).</summary>
  public abstract class WhereCondition
  {
    public abstract bool Matches(DataRow row);

    /// <summary>The value of a field in the row: the column by its name, else without its table alias.</summary>
    protected static object FieldValue(DataRow row, string field)
    {
      DataColumnCollection columns = row.Table.Columns;
      if (columns.Contains(field)) return row[field];
      int dot = field.LastIndexOf('.');
      if (dot >= 0 && columns.Contains(field.Substring(dot + 1))) return row[field.Substring(dot + 1)];
      throw new ArgumentException("No field " + field + " in table " + row.Table.TableName);
    }
  }

  public class FieldWhereCondition : WhereCondition
  {
    public FieldWhereCondition(string field, MessageQueryAttributeQueryType type, object value)
    {
      Field = field;
      QueryType = type;
      Value = value;
    }

    public string Field { get; private set; }
    public MessageQueryAttributeQueryType QueryType { get; private set; }
    public object Value { get; private set; }

    public override bool Matches(DataRow row)
    {
      return QueryComparer.Matches(FieldValue(row, Field), QueryType, Value);
    }
  }

  public class FieldToFieldWhereCondition : WhereCondition
  {
    private string left, right;
    private MessageQueryAttributeQueryType type;

    public FieldToFieldWhereCondition(string left, string right, MessageQueryAttributeQueryType type)
    {
      this.left = left;
      this.right = right;
      this.type = type;
    }

    public override bool Matches(DataRow row)
    {
      object r = FieldValue(row, right);
      return QueryComparer.Matches(FieldValue(row, left), type, r == DBNull.Value ? null : r);
    }
  }

  /// <summary>A set of conditions, itself a condition; an empty set matches every row.</summary>
  public abstract class AbstractWhereSet : WhereCondition
  {
    private List<WhereCondition> conditions = new List<WhereCondition>();

    /// <summary>One where set stands where a statement takes several.</summary>
    public static implicit operator AbstractWhereSet[](AbstractWhereSet set)
    {
      return new[] { set };
    }

    protected AbstractWhereSet(params WhereCondition[] conditions)
    {
      if (conditions != null) this.conditions.AddRange(conditions);
    }

    public List<WhereCondition> WhereConditions { get { return conditions; } }
  }

  public class AndWhereSet : AbstractWhereSet
  {
    public AndWhereSet(params WhereCondition[] conditions) : base(conditions) { }

    public override bool Matches(DataRow row)
    {
      return WhereConditions.TrueForAll(c => c.Matches(row));
    }
  }

  public class OrWhereSet : AbstractWhereSet
  {
    public OrWhereSet(params WhereCondition[] conditions) : base(conditions) { }

    public override bool Matches(DataRow row)
    {
      return WhereConditions.Count == 0 || WhereConditions.Exists(c => c.Matches(row));
    }
  }

  public abstract class SQLStatement { }

  public abstract class NoReturnSqlStatement : SQLStatement { }

  /// <summary>A statement that answers rows.</summary>
  public abstract class SelectStatement : SQLStatement { }

  /// <summary>SELECT [TOP n] fields FROM table WHERE (all sets hold); no fields: every column.</summary>
  public class SimpleSelectStatement : SelectStatement
  {
    public SimpleSelectStatement(string table, AbstractWhereSet[] whereSets, List<string> fields)
    {
      Table = table;
      WhereSets = whereSets ?? new AbstractWhereSet[0];
      Fields = fields;
    }

    public string Table { get; private set; }
    public AbstractWhereSet[] WhereSets { get; private set; }
    public List<string> Fields { get; private set; }
    /// <summary>The most rows to answer; 0 or less: all.</summary>
    public int Top { get; set; }
    public int MaxResultSetSize { get { return Top; } set { Top = value; } }
    /// <summary>Whether rows with the same values are answered once.</summary>
    public bool Distinct { get; set; }
  }

  /// <summary>SELECT * FROM table alias JOIN ... WHERE; each output column keeps its name in its own table.</summary>
  public class JoinSelectStatement : SelectStatement
  {
    public enum JoinType { Inner, LeftOuter }

    public class TableDefinition
    {
      public TableDefinition(string table, string alias)
      {
        Table = table;
        Alias = alias;
      }

      public string Table { get; private set; }
      public string Alias { get; private set; }
    }

    public class JoinDefinition
    {
      public JoinDefinition(JoinType type, TableDefinition table, AbstractWhereSet on)
      {
        Type = type;
        Table = table;
        On = on;
      }

      public JoinType Type { get; private set; }
      public TableDefinition Table { get; private set; }
      public AbstractWhereSet On { get; private set; }
    }

    public JoinSelectStatement(TableDefinition table)
    {
      Table = table;
      JoinList = new List<JoinDefinition>();
      WhereConditions = new AndWhereSet();
    }

    public TableDefinition Table { get; private set; }
    public List<JoinDefinition> JoinList { get; private set; }
    public AndWhereSet WhereConditions { get; private set; }
  }

  public class FieldSetValue
  {
    public FieldSetValue(string field, object value)
    {
      Field = field;
      Value = value;
    }

    public string Field { get; private set; }
    public object Value { get; private set; }
  }

  /// <summary>UPDATE table SET fields WHERE (all conditions hold).</summary>
  public class UpdateStatement : NoReturnSqlStatement
  {
    public UpdateStatement(string table, FieldSetValue[] values, params WhereCondition[] where)
    {
      Table = table;
      Values = values;
      Where = new AndWhereSet(where);
    }

    public string Table { get; private set; }
    public FieldSetValue[] Values { get; private set; }
    public AndWhereSet Where { get; private set; }
  }

  /// <summary>The query of Get that runs a select statement; its one message carries the DataSet.</summary>
  public class SimpleSelectStatementQuery
  {
    public SimpleSelectStatementQuery() { }

    public SimpleSelectStatementQuery(SimpleSelectStatement statement)
    {
      Statement = statement;
    }

    public SimpleSelectStatement Statement { get; set; }
  }
}
