// Stand-in for the Workflow platform (host): its log, which writes to standard error, and the
// execution engine's thread context.
using System;

namespace LogicBase.Framework
{
  public class Log
  {
    private string name;

    public Log(string name)
    {
      this.name = name;
    }

    public Log(Type type)
      : this(type.FullName)
    {
    }

    public bool IsDebugEnabled { get { return true; } }

    private void Write(string level, object source, string text)
    {
      Console.Error.WriteLine("[" + level + "] " + name + ": " + text);
    }

    public void LogDebug(object source, string text) { Write("DEBUG", source, text); }
    public void LogWarn(object source, string text) { Write("WARN", source, text); }
    public void LogError(object source, string text) { Write("ERROR", source, text); }
    public void LogError(object source, Exception ex) { Write("ERROR", source, ex.ToString()); }
    public void LogError(object source, Exception ex, string text) { Write("ERROR", source, text + ": " + ex); }
  }
}

namespace LogicBase.Core.ExecutionEngine
{
  public abstract class AbstractExecutionEngine
  {
    [ThreadStatic]
    private static object context;

    /// <summary>The context of the workflow that runs on this thread; throws where none runs.</summary>
    public static object GetContextFromThread()
    {
      if (context == null) throw new InvalidOperationException("No workflow runs on this thread");
      return context;
    }

    /// <summary>The top-level context of the workflow that runs on this thread (the engine sets it).</summary>
    public static TLExecutionContext GetTopLevelContextFromThread()
    {
      return (TLExecutionContext)GetContextFromThread();
    }

    public static void SetContextOnThread(object value)
    {
      context = value;
    }
  }
}
