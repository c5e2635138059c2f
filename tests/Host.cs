using System.Collections.Generic;
using System.IO;
using LogicBase.Core.Data;
using LogicBase.Core.Models.Workflow;
using Xunit;

// the tests share the host's data folder (one setting for the process): they run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ServiceDesk.Tests
{
  /// <summary>Runs a model through the host's engine, as the example does.</summary>
  public static class Host
  {
    public static List<ComponentRun> Run(IData data, string modelBody)
    {
      // A fresh temp file per run, deleted in finally even when RunModel throws.
      string file = Path.GetTempFileName();
      try
      {
        // All the components go into one model and run against the same data.
        File.WriteAllText(file, "<model name=\"test\">" + modelBody + "</model>");
        return new WorkflowExecutionEngine().RunModel(file, data);
      }
      finally
      {
        File.Delete(file);
      }
    }

    /// <summary>Runs one component and answers the path it took; fails on an error.</summary>
    public static string RunOne(IData data, string component)
    {
      List<ComponentRun> runs = Run(data, component);
      Assert.Single(runs);
      Assert.Null(runs[0].Error);
      return runs[0].Path;
    }
  }
}
