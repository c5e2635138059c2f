/*
 * Returns the ID of the top-level execution context attached to the current thread, the same
 * lookup ReportingServiceHelper performs.
 */
using LogicBase.Core;
using LogicBase.Core.ExecutionEngine;
using ExecutionEngine = LogicBase.Core.ExecutionEngine;

namespace BRINENOR.WorkflowExtensions.ProcessManager
{
	class SessionHelper
	{

		#region Report Information

		internal static string GetExecutionContextID()
		{
			TLExecutionContext tlec = ExecutionEngine.AbstractExecutionEngine.GetTopLevelContextFromThread();
			return tlec.ID;
		}

		#endregion

	}
}
