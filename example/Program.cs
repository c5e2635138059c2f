using System;
using LogicBase.Core.Data;
using LogicBase.Core.Models.Workflow;

namespace Example
{
  /// <summary>
  /// Runs a model file as the Workflow host would, and prints, for each component, the path it
  /// took and every variable it added or changed. Exits non-zero where a component failed.
  /// </summary>
  public static class Program
  {
    public static int Main(string[] args)
    {
      if (args.Length == 1 && args[0] == "--form")
      {
        Console.WriteLine(FormExample.Render());
        return 0;
      }
      if (args.Length == 2 && args[0] == "--label")
      {
        FormExample.PaintLabel(args[1]);
        Console.WriteLine(args[1]);
        return 0;
      }
      if (args.Length != 1)
      {
        Console.Error.WriteLine("usage: mono example.exe <model file> | --form | --label <png file>");
        return 2;
      }
      OrchestrationData data = new OrchestrationData();
      int failed = 0;
      foreach (ComponentRun run in new WorkflowExecutionEngine().RunModel(args[0], data))
      {
        Console.WriteLine("== " + run.ComponentName);
        foreach (var reason in run.InvalidReasons ?? new LogicBase.Framework.InvalidReason[0])
        {
          Console.WriteLine("   invalid (" + reason.Level + "): " + reason.Reason);
        }
        if (run.Error != null)
        {
          Console.WriteLine("   failed: " + run.Error.GetType().Name + ": " + run.Error.Message);
          failed++;
          continue;
        }
        Console.WriteLine("   path: " + (run.Path ?? "(single path)"));
        foreach (var variable in run.ChangedVariables)
        {
          Console.WriteLine("   " + variable.Key + " = " + variable.Value.Replace("\n", "\n     "));
        }
      }
      return failed == 0 ? 0 : 1;
    }
  }
}
