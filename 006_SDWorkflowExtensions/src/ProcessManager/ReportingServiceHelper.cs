/*
 * Builds reporting storage gateway web service clients and keeps per-execution report state in the
 * global storage of the current thread's top-level execution context. Client URLs come either from
 * the ensemble base URL after setup or from the ENSEMBLE_URL entry of the passed data. A running
 * sequence number and the current process report are stored under fixed keys in that storage, so
 * calls sharing one top-level context see the same values. The sequence is created at zero on
 * first read, and increments and report saves are serialized by separate static locks.
 */
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.ExecutionEngine;
using LogicBase.Core.Utilities;
using ExecutionEngine = LogicBase.Core.ExecutionEngine;

using LogicBase.Core.Ensemble.ReportingStorageGateway;

namespace BRINENOR.WorkflowExtensions.ProcessManager
{
	/// <summary>
	/// This class is aimed at helping REPORT creation with auxiliary methods for conveinent usage and quicker time to market
	/// </summary>
	public class ReportingServiceHelper
	{
		/// <summary>
		/// Static, so the lock is shared across all execution contexts; it keeps the read,
		/// increment and write in GetNextSequence from interleaving.
		/// </summary>
		private static readonly object lockGen = new object();
		/// <summary>
		/// Keeps the exists check and the following add or set in SaveProcessReportInIData from
		/// interleaving.
		/// </summary>
		private static readonly object lockSave = new object();
		/// <summary>
		/// Storage key for the sequence counter, held as a boxed long.
		/// </summary>
		private static readonly string _repGenDataID = "____runtime_report_sequence_generator";
		/// <summary>
		/// Storage key for the saved LogProcessReport, read back by GetLogProcessFromIData.
		/// </summary>
		private static readonly string _repDataID = "____runtime_report_process";

		private const string _rep_debug_DataID = "____runtime_report_process_debug";
		/// <summary>
		/// Cached client shared by every caller of the parameterless
		/// GetReportingStorageGatewayService.
		/// </summary>
		private static ReportingStorageGatewayService reportsService;

		/// <summary>
		/// Gets the URL for the report service
		/// </summary>
		internal static string GetReportsURL()
		{
			LogicBase.Core.SetupEnsembleAttribute.DoSetup();
			return EnsembleHelper.GetBaseURL() + "/Reports/ReportingStorageGatewayService.asmx";
		}

		/// <summary>
		/// Gets data.ENSEMBLE_URL + "/Reports/ReportingStorageGatewayService.asmx" Url.
		/// </summary>
		public static string GetReportsURL(IData data)
		{
			return data[Constants.ENSEMBLE_URL].ToString() + "/Reports/ReportingStorageGatewayService.asmx";
		}

		/// <summary>
		/// Static method to return the report service object
		/// </summary>
		public static ReportingStorageGatewayService GetReportingStorageGatewayService()
		{
			// The URL is fixed when the client is first built; later calls return the same
			// instance without re-reading the base URL.
			if (reportsService == null)
			{
				reportsService = new ReportingStorageGatewayService();
				reportsService.Url = ProcessManager.ReportingServiceHelper.GetReportsURL();
			}
			
			return reportsService;
		}

		/// <summary>
		/// Static method to return the report service object using the URL passed in the IData
		/// </summary>
		public static ReportingStorageGatewayService GetReportingStorageGatewayService(IData data)
		{
			// A new client on each call, so each one takes its URL from the data it was given.
			ReportingStorageGatewayService s = new ReportingStorageGatewayService();
			s.Url = BRINENOR.WorkflowExtensions.ProcessManager.ReportingServiceHelper.GetReportsURL(data);
			return s;
		}

		public static string GetExecutionContextID()
		{
			TLExecutionContext tlec = ExecutionEngine.AbstractExecutionEngine.GetTopLevelContextFromThread();
			return tlec.ID;
		}

		public static LogProcessReport GetLogProcessFromIData()
		{
			// The as cast yields null when the stored value is not a LogProcessReport.
			return ExecutionEngine.AbstractExecutionEngine.GetTopLevelContextFromThread().GlobalStorageData[ReportingServiceHelper._repDataID] as LogProcessReport;
		}

		private static void Initialize()
		{
			// Uses Add rather than the indexer, so callers check Exists first, as
			// GetCurrentSequence does.
			ExecutionEngine.AbstractExecutionEngine.GetTopLevelContextFromThread().GlobalStorageData.Add(ReportingServiceHelper._repGenDataID, 0L);
		}

		public static long GetCurrentSequence()
		{
			if (!ExecutionEngine.AbstractExecutionEngine.GetTopLevelContextFromThread().GlobalStorageData.Exists(ReportingServiceHelper._repGenDataID)) ReportingServiceHelper.Initialize();
			// The cast needs a boxed long, which is what Initialize and GetNextSequence store.
			return (long)ExecutionEngine.AbstractExecutionEngine.GetTopLevelContextFromThread().GlobalStorageData[ReportingServiceHelper._repGenDataID];
		}

		public static long GetNextSequence()
		{
			lock (lockGen)
			{
				// Example: on a new context the current value is created as 0, so this call stores
				// and returns 1; the next call returns 2.
				long num = ReportingServiceHelper.GetCurrentSequence() + 1;
				ExecutionEngine.AbstractExecutionEngine.GetTopLevelContextFromThread().GlobalStorageData[_repGenDataID] = num;
				return num;
			}
		}

		public static void SaveProcessReportInIData(LogProcessReport report)
		{
			lock (lockSave)
			{
				// Add is used on the first save and the indexer afterwards, so a later report
				// replaces the earlier one.
				if (!ExecutionEngine.AbstractExecutionEngine.GetTopLevelContextFromThread().GlobalStorageData.Exists(_repDataID))
					ExecutionEngine.AbstractExecutionEngine.GetTopLevelContextFromThread().GlobalStorageData.Add(_repDataID, report);
				else ExecutionEngine.AbstractExecutionEngine.GetTopLevelContextFromThread().GlobalStorageData[_repDataID] = report;
			}
		}
	}
}
