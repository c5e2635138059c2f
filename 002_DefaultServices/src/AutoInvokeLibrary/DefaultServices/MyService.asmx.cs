/*
 * Exposes web methods that start a new workflow run and query existing ones. Both start methods
 * build a fresh engine and new orchestration data, then start at the "Primary" entry: one returns
 * the engine's string result, and the other returns both IDs the engine reports. The remaining
 * methods pass straight through to static WorkflowServices calls, and the query methods are keyed
 * by a workflow tracking ID.
 */
using System.Web;
using System.Web.Services;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.Models.Workflow;

using LogicBase.Core.Models;
using System.Net.NetworkInformation;
using LogicBase.Framework;

namespace Default
{
	[WebService(Namespace = "www.workflow.example")]
	public class MyService : System.Web.Services.WebService
	{
		[WebMethod]
		[LogTraceExtension]
		public string Execute ()
		{
			WorkflowExecutionEngine engine = new WorkflowExecutionEngine ();

			LogicBase.Core.Data.OrchestrationData data = new LogicBase.Core.Data.OrchestrationData (false, true);

			return engine.Start (data, "Primary");
		}

		[WebMethod]
		[LogTraceExtension]
		public TrackingIDAndProcessID ExecuteAndReturnPID ()
		{
			WorkflowExecutionEngine engine = new WorkflowExecutionEngine ();

			LogicBase.Core.Data.OrchestrationData data = new LogicBase.Core.Data.OrchestrationData (false, true);

			TrackingIDProcessIDResultHolder results = engine.StartAndReturnAllIDs (data, "Primary");

			// The engine's ReportProcessID ends up in the ProcessID field.
			return new TrackingIDAndProcessID (results.WorkflowTrackingID, results.ReportProcessID);
		}

		/// <summary>
		/// Return shape for ExecuteAndReturnPID, carried to the caller through its two public
		/// fields.
		/// </summary>
		public struct TrackingIDAndProcessID
		{
			public string WorkflowTrackingID;
			public string ProcessID;

			public TrackingIDAndProcessID (string workflowTrackingID, string reportProcessID)
			{
				WorkflowTrackingID = workflowTrackingID;
				ProcessID = reportProcessID;
			}
		}

		[WebMethod]
		[LogTraceExtension]
		public bool CheckTimeoutsAndEscalations ()
		{
			return WorkflowServices.CheckTimeoutsAndEscalations ();
		}

		[WebMethod]
		[LogTraceExtension]
		public WorkStatus TrackStatus (string workflowTrackingId)
		{
			return WorkflowServices.TrackStatus (workflowTrackingId);
		}

		[WebMethod]
		[LogTraceExtension]
		public WorkflowTaskResult[] GetCurrentWorkflowTasks (string workflowTrackingId)
		{
			return WorkflowServices.GetCurrentWorkflowTasks (workflowTrackingId);
		}

		[WebMethod]
		[LogTraceExtension]
		public string[] GetCurrentWorkflowTaskIDs (string workflowTrackingId)
		{
			return WorkflowServices.GetCurrentWorkflowTaskIDs (workflowTrackingId);
		}

		[WebMethod]
		[LogTraceExtension]
		public bool CheckAutoStart ()
		{
			// Passes null as the only argument, because this web method takes no input.
			return WorkflowServices.CheckAutoStart (null);
		}
	}
}
