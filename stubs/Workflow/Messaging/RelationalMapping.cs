// Stand-in for the Workflow platform (host): the relational mapping attributes by which a data type
// names its table and fields in the messaging exchange, and the object they map.
using System;
using System.Collections.Generic;
using System.Reflection;
using LogicBase.Framework;

namespace LogicBase.Core.Messaging.Implementations
{
  public enum RelationshipUpdatePolicy
  {
    AlwaysUpdateIdentityFields,
    UpdateRelated,
    ALWAYS,
    NEVER
  }

  [AttributeUsage(AttributeTargets.Class, Inherited = false)]
  public class RelationalMappingTableAttribute : Attribute
  {
    private string tableName;

    public RelationalMappingTableAttribute() { }

    public RelationalMappingTableAttribute(string tableName)
    {
      this.tableName = tableName;
    }

    public string TableName { get { return tableName; } }
  }

  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
  public class RelationalMappingFieldAttribute : Attribute
  {
    private string fieldName;
    private string sqlType;
    private Type converter;

    public RelationalMappingFieldAttribute() { }

    public RelationalMappingFieldAttribute(string fieldName)
    {
      this.fieldName = fieldName;
    }

    public RelationalMappingFieldAttribute(Type converter)
    {
      this.converter = converter;
    }

    public RelationalMappingFieldAttribute(string fieldName, string sqlType)
      : this(fieldName)
    {
      this.sqlType = sqlType;
    }

    public RelationalMappingFieldAttribute(string fieldName, string sqlType, Type converter)
      : this(fieldName, sqlType)
    {
      this.converter = converter;
    }

    public string FieldName { get { return fieldName; } }
    public string SqlType { get { return sqlType; } }
    public Type Converter { get { return converter; } }
  }

  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
  public class RelationalMappingFieldIndexAttribute : Attribute
  {
    public RelationalMappingFieldIndexAttribute(string indexName, bool unique)
    {
      IndexName = indexName;
      Unique = unique;
    }

    public string IndexName { get; private set; }
    public bool Unique { get; private set; }
  }

  /// <summary>An array of mapped objects kept in their own table, each row pointing back at its owner by <c>KeyName</c>.</summary>
  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
  public class RelationalMappingNonOwnedKeyRelationshipAttribute : Attribute
  {
    public RelationalMappingNonOwnedKeyRelationshipAttribute(string keyName, bool cascadeDelete)
      : this(keyName, cascadeDelete, RelationshipUpdatePolicy.AlwaysUpdateIdentityFields)
    {
    }

    public RelationalMappingNonOwnedKeyRelationshipAttribute(string keyName, bool cascadeDelete, RelationshipUpdatePolicy policy)
    {
      KeyName = keyName;
      CascadeDelete = cascadeDelete;
      Policy = policy;
    }

    public string KeyName { get; private set; }
    public bool CascadeDelete { get; private set; }
    public RelationshipUpdatePolicy Policy { get; private set; }
  }

  /// <summary>One mapped object kept in its own table, its key held in the owner's field <c>KeyName</c>.</summary>
  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
  public class RelationalMappingOwnedKeyRelationshipAttribute : Attribute
  {
    public RelationalMappingOwnedKeyRelationshipAttribute(string keyName, bool cascadeDelete, RelationshipUpdatePolicy policy)
    {
      KeyName = keyName;
      CascadeDelete = cascadeDelete;
      Policy = policy;
    }

    public string KeyName { get; private set; }
    public bool CascadeDelete { get; private set; }
    public RelationshipUpdatePolicy Policy { get; private set; }
  }

  /// <summary>
  /// A data type that the relational mapper exchange keeps in its table: an id, a dirty flag,
  /// the hook before it is saved, and validation.
  /// </summary>
  [Serializable]
  public abstract class AbstractRelationalMappingObject
  {
    private string id = Guid.NewGuid().ToString();
    [NonSerialized]
    private bool dirty = true;
    [NonSerialized]
    private bool newObject = true;

    [System.Xml.Serialization.XmlIgnore]
    public string Id { get { return id; } set { id = value; } }

    [System.Xml.Serialization.XmlIgnore]
    public bool IsDirty { get { return dirty; } }

    /// <summary>The object's key in its table (its Id).</summary>
    [System.Xml.Serialization.XmlIgnore]
    public string PrimaryKeyID { get { return id; } set { id = value; } }

    /// <summary>Whether the object was made here rather than read from or stored in the exchange.</summary>
    [System.Xml.Serialization.XmlIgnore]
    public bool NewObject { get { return newObject; } set { newObject = value; } }

    public void MarkDirty()
    {
      dirty = true;
    }

    public void MarkClean()
    {
      dirty = false;
    }

    public virtual void BeforeSave()
    {
    }

    protected virtual InvalidReason[] RunValidation()
    {
      return null;
    }

    public InvalidReason[] Validate()
    {
      return RunValidation() ?? new InvalidReason[0];
    }

    private PropertyInfo[] EqualsProperties()
    {
      if (!Attribute.IsDefined(GetType(), typeof(CustomEqualsAttribute), true)) return null;
      return Array.FindAll(GetType().GetProperties(), p => Attribute.IsDefined(p, typeof(IncludeInEqualsAttribute), true));
    }

    /// <summary>A type marked [CustomEquals] is equal to another of its type whose [IncludeInEquals] properties are equal.</summary>
    public override bool Equals(object obj)
    {
      PropertyInfo[] props = EqualsProperties();
      if (props == null || obj == null || obj.GetType() != GetType()) return base.Equals(obj);
      foreach (PropertyInfo p in props)
      {
        if (!object.Equals(p.GetValue(this, null), p.GetValue(obj, null))) return false;
      }
      return true;
    }

    public override int GetHashCode()
    {
      PropertyInfo[] props = EqualsProperties();
      if (props == null) return base.GetHashCode();
      int hash = GetType().GetHashCode();
      foreach (PropertyInfo p in props)
      {
        object v = p.GetValue(this, null);
        hash = hash * 31 + (v == null ? 0 : v.GetHashCode());
      }
      return hash;
    }
  }
}
