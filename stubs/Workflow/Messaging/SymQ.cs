// Stand-in for the Workflow platform (host): SymQ's queue names, and the exchange configuration kept
// as a plain message on the configuration queue (in its data file, like every exchange here).
using System;
using System.Collections.Generic;

namespace Alvovio.SymQ
{
  public static class SymQConstants
  {
    /// <summary>The queue that holds the exchanges' configuration.</summary>
    public const string Q_CONFIG = "lme://localhost/SymQConfiguration";
  }
}

namespace Alvovio.Workflow.Runtime.Services.Common
{
  public enum KeyGenerationStrategy
  {
    GUID,
    COMPOUND_KEY
  }

  /// <summary>An exchange kept in a SQL database.</summary>
  [Serializable]
  public class SqlExchangeConfiguration
  {
    public SqlExchangeConfiguration() { }

    public SqlExchangeConfiguration(string name, bool isDefault, bool createTables, KeyGenerationStrategy keyStrategy, string connectionString)
    {
      Name = name;
      IsDefault = isDefault;
      CreateTables = createTables;
      KeyStrategy = keyStrategy;
      ConnectionString = connectionString;
    }

    public string Name { get; set; }
    public bool IsDefault { get; set; }
    public bool CreateTables { get; set; }
    public KeyGenerationStrategy KeyStrategy { get; set; }
    public string ConnectionString { get; set; }
  }

  /// <summary>The configured exchanges, by name: adding one of a name already there replaces it.</summary>
  [Serializable]
  public class ExchangeConfiguration
  {
    public List<SqlExchangeConfiguration> Exchanges = new List<SqlExchangeConfiguration>();

    public void AddExchangeConfiguration(SqlExchangeConfiguration configuration)
    {
      Exchanges.RemoveAll(e => e.Name == configuration.Name);
      Exchanges.Add(configuration);
    }
  }
}
