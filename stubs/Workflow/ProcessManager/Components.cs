// Stand-in for the Workflow platform (host): the bases of the components that call the Process
// Manager's web services (user management, profiles, workflow tasks): the session to call with,
// the Process Manager's base URL and the time-out, and the service's proxy.
using System;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Core.Ensemble;
using LogicBase.Core.Ensemble.Profile;
using LogicBase.Core.Ensemble.UserMan;
using LogicBase.Core.Ensemble.WorkflowTasks;
using LogicBase.Core.Utilities;
using LogicBase.Framework;

namespace LogicBase.Components.Ensemble
{
  [Serializable]
  public abstract class AbstractSinglePathEnsembleComponent : AbstractSinglePathProcessComponent
  {
    private VariableOrValueDataType sessionID = new VariableOrValueDataType(typeof(string));
    private VariableOrValueDataType timeout = new VariableOrValueDataType(typeof(int));
    private VariableOrValueDataType ensembleBaseURL = new VariableOrValueDataType(typeof(string));

    /// <summary>The session to call with; where none is given, the host opens its own.</summary>
    [VariableType(typeof(string))]
    public VariableOrValueDataType SessionID { get { return sessionID; } set { sessionID = value; } }

    /// <summary>The calls' time-out in milliseconds; the proxy's own where none is given.</summary>
    [VariableType(typeof(int))]
    public VariableOrValueDataType Timeout { get { return timeout; } set { timeout = value; } }

    /// <summary>The Process Manager's base URL; the workflow's (EnsembleHelper) where none is given.</summary>
    [VariableType(typeof(string))]
    public VariableOrValueDataType EnsembleBaseURL { get { return ensembleBaseURL; } set { ensembleBaseURL = value; } }

    protected string GetSessionID(IData data)
    {
      return SessionID.IsFilledIn() ? SessionID.GetValue<string>(data) : EnsembleHelper.GetHostSessionID();
    }

    protected string GetEnsembleBaseURL(IData data)
    {
      return EnsembleBaseURL.IsFilledIn() ? EnsembleBaseURL.GetValue<string>(data) : EnsembleHelper.GetBaseURL(data);
    }

    protected T Proxy<T>(IData data, string relativeUrl) where T : ProcessManagerProxy, new()
    {
      T proxy = new T();
      proxy.Url = GetEnsembleBaseURL(data) + relativeUrl;
      if (Timeout.IsFilledIn()) proxy.Timeout = Timeout.GetValue<int>(data);
      return proxy;
    }

    public override void WriteToStream(ObjectWriteStream stream)
    {
      base.WriteToStream(stream);
      stream.AddValue("SessionID", sessionID);
      stream.AddValue("Timeout", timeout);
      stream.AddValue("EnsembleBaseURL", ensembleBaseURL);
    }

    public override void ReadFromStream(ObjectReadStream stream)
    {
      base.ReadFromStream(stream);
      if (stream.ContainsValue("SessionID")) sessionID = stream.GetValue<VariableOrValueDataType>("SessionID");
      if (stream.ContainsValue("Timeout")) timeout = stream.GetValue<VariableOrValueDataType>("Timeout");
      if (stream.ContainsValue("EnsembleBaseURL")) ensembleBaseURL = stream.GetValue<VariableOrValueDataType>("EnsembleBaseURL");
    }
  }

  [Serializable]
  public abstract class AbstractSinglePathUsermanComponent : AbstractSinglePathEnsembleComponent
  {
    protected Userman GetProxy(IData data)
    {
      return Proxy<Userman>(data, "/Userman/Userman.asmx");
    }
  }

  [Serializable]
  public abstract class AbstractSinglePathProfilesComponent : AbstractSinglePathEnsembleComponent
  {
    protected ProfileService GetProxy(IData data)
    {
      return Proxy<ProfileService>(data, "/Profiles/ProfileService.asmx");
    }
  }

  [Serializable]
  public abstract class AbstractSinglePathWorkflowTasksComponent : AbstractSinglePathEnsembleComponent
  {
    protected WorkflowTaskService GetProxy(IData data)
    {
      return Proxy<WorkflowTaskService>(data, "/WorkflowTasks/WorkflowTaskService.asmx");
    }
  }
}
