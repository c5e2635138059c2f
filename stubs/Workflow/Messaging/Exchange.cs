// Stand-in for the Workflow platform (host): the messaging exchange. "lme://host/queue" names one
// exchange per queue, kept in a DataSet that is read from and written back to <queue>.xml in the
// data folder (WorkflowSettings.DataFolder), so that the example, the web services and the tests see
// the same tables. Mapped data types are stored as rows of their tables; plain messages (SymQ) as
// rows of the table Message.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using LogicBase.Core.Messaging.Implementations;
using LogicBase.Core.Models.Workflow;

namespace LogicBase.Core.Messaging
{
  public class Message
  {
    public Message() { }

    public Message(object payLoad)
    {
      PayLoad = payLoad;
    }

    /// <summary>The message's key in the exchange (set when it is put or read).</summary>
    public string ID { get; set; }
    public object PayLoad { get; set; }
  }

  public interface IMessageExchange
  {
    string Put(Message message);
    Message[] Get(Type type, ExchangeAttributeQuery[] queries, MessageQueryType queryType);
    Message[] Get(Type type, int maxCount);
    bool Contains(string id);
    void Remove(string id);
    long GetCount(Type type);
    Message Get(string id);
    Message[] Get(ExchangeAttributeQuery[] queries, MessageQueryType queryType);
  }

  public static class MessageExchangeFactory
  {
    private static readonly Dictionary<string, RelationalMapperExchange> exchanges = new Dictionary<string, RelationalMapperExchange>();

    /// <summary>The exchange of the queue that ends the connection string ("lme://host/queue", or the queue name alone).</summary>
    public static IMessageExchange GetExchange(string connectionString)
    {
      if (string.IsNullOrEmpty(connectionString)) throw new ArgumentException("No exchange connection string");
      string queue = connectionString.TrimEnd('/');
      queue = queue.Substring(queue.LastIndexOf('/') + 1);
      string file = Path.GetFullPath(Path.Combine(WorkflowSettings.DataFolder, queue + ".xml"));
      lock (exchanges)
      {
        RelationalMapperExchange exchange;
        if (!exchanges.TryGetValue(file, out exchange)) exchanges[file] = exchange = new RelationalMapperExchange(queue, file);
        return exchange;
      }
    }
  }
}

namespace LogicBase.Core.Messaging.Implementations
{
  public class RelationalMapperExchange : IMessageExchange
  {
    private const string MessageTable = "Message";
    private readonly string file;
    private DataSet set;
    private DateTime loaded;

    public RelationalMapperExchange(string queue, string file)
    {
      this.file = file;
      set = new DataSet(queue);
    }

    #region the data file

    /// <summary>The tables as the file holds them now (read again when another process wrote it).</summary>
    private DataSet Tables()
    {
      DateTime written = File.Exists(file) ? File.GetLastWriteTimeUtc(file) : DateTime.MinValue;
      if (written == loaded) return set;
      DataSet fresh = new DataSet(set.DataSetName);
      if (written != DateTime.MinValue)
      {
        DataSet raw = new DataSet();
        raw.ReadXml(file);
        foreach (DataTable rawTable in raw.Tables)
        {
          DataTable table = Table(fresh, rawTable.TableName, null);
          foreach (DataColumn c in rawTable.Columns)
          {
            if (!table.Columns.Contains(c.ColumnName) && c.ColumnMapping != MappingType.Hidden) table.Columns.Add(c.ColumnName, c.DataType);
          }
          foreach (DataRow r in rawTable.Rows)
          {
            DataRow row = table.NewRow();
            foreach (DataColumn c in rawTable.Columns)
            {
              if (c.ColumnMapping == MappingType.Hidden || r[c] == DBNull.Value) continue;
              Type type = table.Columns[c.ColumnName].DataType;
              string text = r[c] as string;
              row[c.ColumnName] = text == null ? r[c] : text == "" && type != typeof(string) ? DBNull.Value : QueryComparer.ConvertText(text, type);
            }
            table.Rows.Add(row);
          }
        }
      }
      set = fresh;
      loaded = written;
      return set;
    }

    private void Save()
    {
      Directory.CreateDirectory(Path.GetDirectoryName(file));
      set.WriteXml(file, XmlWriteMode.IgnoreSchema);
      loaded = File.GetLastWriteTimeUtc(file);
    }

    /// <summary>A table, made with the columns of the data types that map to it where it is new.</summary>
    private static DataTable Table(DataSet set, string name, RelationalMapping mapping)
    {
      DataTable table = set.Tables[name];
      if (table == null)
      {
        table = set.Tables.Add(name);
        foreach (RelationalMapping m in RelationalMapping.ForTable(name)) m.AddColumns(table);
      }
      if (mapping != null) mapping.AddColumns(table);
      return table;
    }

    private DataTable Table(string name)
    {
      return Table(Tables(), name, null);
    }

    private DataTable Table(RelationalMapping mapping)
    {
      return Table(Tables(), mapping.Table, mapping);
    }

    #endregion

    #region data types and messages

    /// <summary>Stores the payload: a mapped object as the row of its key (added or replaced), else a plain message; answers the key.</summary>
    public string Put(Message message)
    {
      AbstractRelationalMappingObject obj = message.PayLoad as AbstractRelationalMappingObject;
      DataTable table;
      DataRow row;
      if (obj != null)
      {
        obj.BeforeSave();
        RelationalMapping mapping = RelationalMapping.For(obj.GetType());
        table = Table(mapping);
        row = Find(table, mapping.KeyColumn, obj.PrimaryKeyID) ?? table.NewRow();
        mapping.ToRow(obj, row);
        obj.NewObject = false;
        obj.MarkClean();
        message.ID = obj.PrimaryKeyID;
      }
      else
      {
        table = Table(MessageTable);
        if (!table.Columns.Contains("Message_id")) table.Columns.AddRange(new[] { new DataColumn("Message_id"), new DataColumn("type"), new DataColumn("payload") });
        row = Find(table, "Message_id", message.ID) ?? table.NewRow();
        message.ID = message.ID ?? Guid.NewGuid().ToString();
        StringWriter w = new StringWriter();
        new XmlSerializer(message.PayLoad.GetType()).Serialize(w, message.PayLoad);
        row["Message_id"] = message.ID;
        row["type"] = message.PayLoad.GetType().AssemblyQualifiedName;
        row["payload"] = w.ToString();
      }
      if (row.RowState == DataRowState.Detached) table.Rows.Add(row);
      Save();
      return message.ID;
    }

    private static DataRow Find(DataTable table, string column, string key)
    {
      foreach (DataRow r in table.Rows)
      {
        if (key != null && key.Equals(r[column] as string)) return r;
      }
      return null;
    }

    private Message ToMessage(DataRow row, string table)
    {
      if (table == MessageTable)
      {
        Type type = Type.GetType((string)row["type"], true);
        return new Message(new XmlSerializer(type).Deserialize(new StringReader((string)row["payload"]))) { ID = (string)row["Message_id"] };
      }
      return null;
    }

    /// <summary>The objects of a type whose attributes (columns) match all or any of the queries; no queries: all of them.</summary>
    public Message[] Get(Type type, ExchangeAttributeQuery[] queries, MessageQueryType queryType)
    {
      List<WhereCondition> conditions = new List<WhereCondition>();
      foreach (ExchangeAttributeQuery q in queries ?? new ExchangeAttributeQuery[0])
      {
        conditions.Add(new FieldWhereCondition(q.Attribute.Name, q.QueryType, q.Attribute.Value));
      }
      AbstractWhereSet where = queryType == MessageQueryType.MatchAny && conditions.Count > 0
        ? (AbstractWhereSet)new OrWhereSet(conditions.ToArray()) : new AndWhereSet(conditions.ToArray());
      return Messages(Objects(type, where, 0));
    }

    /// <summary>The first <paramref name="maxCount"/> objects of a type (or plain messages of that payload type).</summary>
    public Message[] Get(Type type, int maxCount)
    {
      if (typeof(AbstractRelationalMappingObject).IsAssignableFrom(type)) return Messages(Objects(type, new AndWhereSet(), maxCount));
      List<Message> found = new List<Message>();
      foreach (DataRow r in Table(MessageTable).Rows)
      {
        if (found.Count < maxCount && type.AssemblyQualifiedName == r["type"] as string) found.Add(ToMessage(r, MessageTable));
      }
      return found.ToArray();
    }

    /// <summary>The plain message of this id, or null.</summary>
    public Message Get(string id)
    {
      DataRow r = Find(Table(MessageTable), "Message_id", id);
      return r == null ? null : ToMessage(r, MessageTable);
    }

    /// <summary>
    /// The plain messages, in the order they were put, whose attributes match all (or, MatchAny, any)
    /// of the queries; a message's attribute is DataTypeOfPayload, its payload's type name.
    /// </summary>
    public Message[] Get(ExchangeAttributeQuery[] queries, MessageQueryType queryType)
    {
      List<Message> found = new List<Message>();
      foreach (DataRow r in Table(MessageTable).Rows)
      {
        Message m = ToMessage(r, MessageTable);
        Func<ExchangeAttributeQuery, bool> matches = q => q.Attribute.Name == "DataTypeOfPayload" && QueryComparer.Matches(m.PayLoad.GetType().FullName, q.QueryType, q.Attribute.Value);
        if (queryType == MessageQueryType.MatchAny ? queries.Any(matches) : queries.All(matches)) found.Add(m);
      }
      return found.ToArray();
    }

    /// <summary>Runs a select statement: one message whose payload is the DataSet of the rows found.</summary>
    public Message[] Get(SimpleSelectStatementQuery query)
    {
      return new[] { new Message(RunQuery(query.Statement)) };
    }

    public Array GetObjectsWhere(Type type, params WhereCondition[] conditions)
    {
      return Objects(type, new AndWhereSet(conditions), 0);
    }

    public Array GetAllObjects(Type type)
    {
      return Objects(type, new AndWhereSet(), 0);
    }

    public long GetCount(Type type)
    {
      if (typeof(AbstractRelationalMappingObject).IsAssignableFrom(type)) return Table(RelationalMapping.For(type)).Rows.Count;
      return Get(type, int.MaxValue).Length;
    }

    private Array Objects(Type type, WhereCondition where, int max)
    {
      RelationalMapping mapping = RelationalMapping.For(type);
      List<object> found = new List<object>();
      foreach (DataRow r in Table(mapping).Rows)
      {
        if ((max <= 0 || found.Count < max) && where.Matches(r)) found.Add(mapping.FromRow(r));
      }
      Array result = Array.CreateInstance(type, found.Count);
      for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
      return result;
    }

    private static Message[] Messages(Array objects)
    {
      List<Message> messages = new List<Message>();
      foreach (AbstractRelationalMappingObject o in objects) messages.Add(new Message(o) { ID = o.PrimaryKeyID });
      return messages.ToArray();
    }

    /// <summary>Whether any table holds a row (object or message) of this key.</summary>
    public bool Contains(string id)
    {
      foreach (DataTable t in Tables().Tables)
      {
        if (t.Columns.Contains(t.TableName + "_id") && Find(t, t.TableName + "_id", id) != null) return true;
      }
      return false;
    }

    /// <summary>Removes the rows of this key from every table.</summary>
    public void Remove(string id)
    {
      foreach (DataTable t in Tables().Tables)
      {
        DataRow r;
        while (t.Columns.Contains(t.TableName + "_id") && (r = Find(t, t.TableName + "_id", id)) != null) t.Rows.Remove(r);
      }
      Save();
    }

    /// <summary>Removes the object of this key from its type's table.</summary>
    public void DeleteObject(Type type, string id)
    {
      RelationalMapping mapping = RelationalMapping.For(type);
      DataTable t = Table(mapping);
      DataRow r;
      while ((r = Find(t, mapping.KeyColumn, id)) != null) t.Rows.Remove(r);
      Save();
    }

    #endregion

    #region statements

    public DataSet RunQuery(SelectStatement statement)
    {
      SimpleSelectStatement simple = statement as SimpleSelectStatement;
      DataTable source = simple != null ? Table(simple.Table) : Join((JoinSelectStatement)statement);
      WhereCondition where = simple != null ? (WhereCondition)new AndWhereSet(simple.WhereSets) : ((JoinSelectStatement)statement).WhereConditions;
      DataTable result = new DataTable(simple != null ? simple.Table : "Result");
      List<string> fields = simple != null && simple.Fields != null ? simple.Fields : null;
      if (fields == null)
      {
        fields = new List<string>();
        foreach (DataColumn c in source.Columns) fields.Add(c.ColumnName);
      }
      foreach (string f in fields)
      {
        string name = f.Substring(f.LastIndexOf('.') + 1);
        if (!result.Columns.Contains(name)) result.Columns.Add(name, source.Columns.Contains(f) ? source.Columns[f].DataType : typeof(string));
      }
      foreach (DataRow r in source.Rows)
      {
        if (simple != null && simple.Top > 0 && result.Rows.Count >= simple.Top) break;
        if (!where.Matches(r)) continue;
        DataRow row = result.NewRow();
        foreach (string f in fields)
        {
          string name = f.Substring(f.LastIndexOf('.') + 1);
          if (source.Columns.Contains(f) && row[name] == DBNull.Value) row[name] = r[f];
        }
        if (simple != null && simple.Distinct && result.Select().Any(o => o.ItemArray.SequenceEqual(row.ItemArray))) continue;
        result.Rows.Add(row);
      }
      DataSet answer = new DataSet();
      answer.Tables.Add(result);
      return answer;
    }

    /// <summary>The rows of the joined tables, each column named alias.column.</summary>
    private DataTable Join(JoinSelectStatement statement)
    {
      DataTable joined = Qualified(statement.Table);
      foreach (JoinSelectStatement.JoinDefinition join in statement.JoinList)
      {
        DataTable right = Qualified(join.Table);
        DataTable next = joined.Clone();
        foreach (DataColumn c in right.Columns) next.Columns.Add(c.ColumnName, c.DataType);
        foreach (DataRow l in joined.Rows)
        {
          bool any = false;
          foreach (DataRow r in right.Rows)
          {
            DataRow row = next.NewRow();
            foreach (DataColumn c in joined.Columns) row[c.ColumnName] = l[c];
            foreach (DataColumn c in right.Columns) row[c.ColumnName] = r[c];
            if (!join.On.Matches(row)) continue;
            next.Rows.Add(row);
            any = true;
          }
          if (!any && join.Type == JoinSelectStatement.JoinType.LeftOuter)
          {
            DataRow row = next.NewRow();
            foreach (DataColumn c in joined.Columns) row[c.ColumnName] = l[c];
            next.Rows.Add(row);
          }
        }
        joined = next;
      }
      return joined;
    }

    private DataTable Qualified(JoinSelectStatement.TableDefinition definition)
    {
      DataTable table = Table(definition.Table).Copy();
      foreach (DataColumn c in table.Columns) c.ColumnName = definition.Alias + "." + c.ColumnName;
      return table;
    }

    /// <summary>Runs an update: sets the fields of every row that matches; answers how many rows changed.</summary>
    public int RunUpdateQuery(NoReturnSqlStatement statement)
    {
      UpdateStatement update = (UpdateStatement)statement;
      DataTable table = Table(update.Table);
      int changed = 0;
      foreach (DataRow r in table.Rows)
      {
        if (!update.Where.Matches(r)) continue;
        foreach (FieldSetValue v in update.Values)
        {
          Type type = table.Columns[v.Field].DataType;
          r[v.Field] = v.Value == null ? DBNull.Value : v.Value.GetType() == type ? v.Value : QueryComparer.ConvertText(QueryComparer.Text(v.Value), type);
        }
        changed++;
      }
      Save();
      return changed;
    }

    #endregion
  }
}
