// Stand-in for the Workflow platform (host): how the relational mapper exchange maps a data type to
// its table: the table from [RelationalMappingTable] (on the type or its nearest base), the columns
// from every [RelationalMappingField] field and property up the class hierarchy, and the key column
// <table>_id holding the object's PrimaryKeyID. A related member (owned or non-owned key relationship)
// is kept with its owner's row, saved whole, in a column named as the member.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using LogicBase.Core.Messaging;

namespace LogicBase.Core.Messaging.Implementations
{
  /// <summary>Keeps a field's value in one text column.</summary>
  public interface IRelationalMappingFieldConverter
  {
    string ToText(object value, Type type);
    object FromText(string text, Type type);
  }

  public class RelationalMapping
  {
    private static readonly Dictionary<Type, RelationalMapping> cache = new Dictionary<Type, RelationalMapping>();
    private static readonly Type[] simpleTypes = { typeof(string), typeof(int), typeof(long), typeof(short), typeof(byte),
      typeof(bool), typeof(DateTime), typeof(double), typeof(float), typeof(decimal), typeof(Guid) };

    private class Column
    {
      public string Name;
      public Type MemberType;
      public MemberInfo Member;
      public IRelationalMappingFieldConverter Converter;

      public object Get(object obj)
      {
        return Member is FieldInfo ? ((FieldInfo)Member).GetValue(obj) : ((PropertyInfo)Member).GetValue(obj, null);
      }

      public void Set(object obj, object value)
      {
        if (Member is FieldInfo) ((FieldInfo)Member).SetValue(obj, value);
        else ((PropertyInfo)Member).SetValue(obj, value, null);
      }
    }

    private readonly List<Column> columns = new List<Column>();

    public Type Type { get; private set; }
    public string Table { get; private set; }
    public string KeyColumn { get { return Table + "_id"; } }

    private RelationalMapping(Type type)
    {
      Type = type;
      for (Type t = type; t != null && Table == null; t = t.BaseType)
      {
        RelationalMappingTableAttribute a = (RelationalMappingTableAttribute)Attribute.GetCustomAttribute(t, typeof(RelationalMappingTableAttribute), false);
        if (a != null) Table = a.TableName ?? t.Name;
      }
      if (Table == null) throw new ArgumentException(type + " has no relational mapping table");
      for (Type t = type; t != null; t = t.BaseType)
      {
        BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        List<MemberInfo> members = new List<MemberInfo>(t.GetFields(flags));
        members.AddRange(t.GetProperties(flags));
        foreach (MemberInfo m in members)
        {
          RelationalMappingFieldAttribute a = (RelationalMappingFieldAttribute)Attribute.GetCustomAttribute(m, typeof(RelationalMappingFieldAttribute));
          bool related = m.IsDefined(typeof(RelationalMappingNonOwnedKeyRelationshipAttribute), false) || m.IsDefined(typeof(RelationalMappingOwnedKeyRelationshipAttribute), false);
          if (a == null && !related) continue;
          Column c = new Column { Member = m, MemberType = m is FieldInfo ? ((FieldInfo)m).FieldType : ((PropertyInfo)m).PropertyType };
          c.Name = a == null ? m.Name : a.FieldName ?? ColumnName(m.Name);
          if (a == null) c.Converter = new RelationalMappingIStorableFieldConverter();
          else if (a.Converter != null) c.Converter = (IRelationalMappingFieldConverter)Activator.CreateInstance(a.Converter);
          else if (ColumnType(c.MemberType) == typeof(string) && c.MemberType != typeof(string) && !c.MemberType.IsEnum)
            c.Converter = new RelationalMappingXmlSerializedFieldConverter();
          if (!columns.Exists(o => string.Equals(o.Name, c.Name, StringComparison.OrdinalIgnoreCase))) columns.Add(c);
        }
      }
    }

    public static RelationalMapping For(Type type)
    {
      lock (cache)
      {
        RelationalMapping m;
        if (!cache.TryGetValue(type, out m)) cache[type] = m = new RelationalMapping(type);
        return m;
      }
    }

    /// <summary>A member's column: trackingID is tracking_id, _costCenter is cost_center.</summary>
    public static string ColumnName(string member)
    {
      return Regex.Replace(member.TrimStart('_'), "(?<=[a-z0-9])([A-Z])", "_$1").ToLowerInvariant();
    }

    /// <summary>The column type of a member type: simple types as they are, enums and the rest as text.</summary>
    public static Type ColumnType(Type memberType)
    {
      Type t = Nullable.GetUnderlyingType(memberType) ?? memberType;
      return Array.IndexOf(simpleTypes, t) >= 0 ? t : typeof(string);
    }

    /// <summary>The data types of the loaded assemblies (and those they reference) that map to a table.</summary>
    public static List<RelationalMapping> ForTable(string table)
    {
      List<RelationalMapping> found = new List<RelationalMapping>();
      foreach (Type t in MappedTypes())
      {
        RelationalMapping m = For(t);
        if (string.Equals(m.Table, table, StringComparison.OrdinalIgnoreCase)) found.Add(m);
      }
      return found;
    }

    private static List<Type> mappedTypes;

    private static List<Type> MappedTypes()
    {
      if (mappedTypes != null) return mappedTypes;
      List<Assembly> assemblies = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
      foreach (Assembly a in assemblies.ToArray())
      {
        foreach (AssemblyName r in a.GetReferencedAssemblies())
        {
          try { assemblies.Add(Assembly.Load(r)); } catch (IOException) { }
        }
      }
      List<Type> types = new List<Type>();
      foreach (Assembly a in assemblies)
      {
        Type[] all;
        try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = Array.FindAll(e.Types, t => t != null); }
        foreach (Type t in all)
        {
          if (!t.IsAbstract && typeof(AbstractRelationalMappingObject).IsAssignableFrom(t) && !types.Contains(t)) types.Add(t);
        }
      }
      return mappedTypes = types;
    }

    /// <summary>Adds the key column and the columns of this type that the table lacks.</summary>
    public void AddColumns(DataTable table)
    {
      if (!table.Columns.Contains(KeyColumn)) table.Columns.Add(KeyColumn, typeof(string));
      foreach (Column c in columns)
      {
        if (table.Columns.Contains(c.Name)) continue;
        DataColumn column = table.Columns.Add(c.Name, c.Converter != null ? typeof(string) : ColumnType(c.MemberType));
        if (column.DataType == typeof(DateTime)) column.DateTimeMode = DataSetDateTime.Unspecified;
      }
    }

    public void ToRow(AbstractRelationalMappingObject obj, DataRow row)
    {
      row[KeyColumn] = obj.PrimaryKeyID;
      foreach (Column c in columns)
      {
        object v = c.Get(obj);
        if (v != null && c.Converter != null) v = c.Converter.ToText(v, c.MemberType);
        else if (v != null && c.MemberType.IsEnum) v = v.ToString();
        row[c.Name] = v ?? DBNull.Value;
      }
    }

    public AbstractRelationalMappingObject FromRow(DataRow row)
    {
      AbstractRelationalMappingObject obj = (AbstractRelationalMappingObject)Activator.CreateInstance(Type, true);
      obj.PrimaryKeyID = row[KeyColumn] as string;
      foreach (Column c in columns)
      {
        object v = row.Table.Columns.Contains(c.Name) ? row[c.Name] : DBNull.Value;
        if (v == DBNull.Value) continue;
        Type t = Nullable.GetUnderlyingType(c.MemberType) ?? c.MemberType;
        if (c.Converter != null) v = c.Converter.FromText((string)v, c.MemberType);
        else if (t.IsEnum) v = Enum.Parse(t, (string)v);
        c.Set(obj, v);
      }
      obj.NewObject = false;
      obj.MarkClean();
      return obj;
    }
  }

  /// <summary>Keeps a field's value in one text column, as XmlSerializer writes it.</summary>
  public class RelationalMappingXmlSerializedFieldConverter : IRelationalMappingFieldConverter
  {
    public string ToText(object value, Type type)
    {
      StringWriter w = new StringWriter();
      new XmlSerializer(type).Serialize(w, value);
      return w.ToString();
    }

    public object FromText(string text, Type type)
    {
      return new XmlSerializer(type).Deserialize(new StringReader(text));
    }
  }

  /// <summary>Keeps a storable value (a business time span ...) in one text column: its saved form in base64.</summary>
  public class RelationalMappingIStorableFieldConverter : IRelationalMappingFieldConverter
  {
    public string ToText(object value, Type type)
    {
      using (MemoryStream mem = new MemoryStream())
      {
        new BinaryFormatter().Serialize(mem, value);
        return Convert.ToBase64String(mem.ToArray());
      }
    }

    public object FromText(string text, Type type)
    {
      using (MemoryStream mem = new MemoryStream(Convert.FromBase64String(text)))
      {
        return new BinaryFormatter().Deserialize(mem);
      }
    }
  }
}
