/*
 * Supplies an empty data-handler array through the LogicBase data-handlers attribute, so the
 * attribute reports no handlers.
 */
namespace BRINENOR.WorkflowExtensions.Properties
{
	internal sealed class AssemblyDataHandlersAttribute : LogicBase.Core.Data.DataHandlersAttribute
	{
		private static readonly LogicBase.Core.Data.IDataHandler[] dataHandlers =
			new LogicBase.Core.Data.IDataHandler[0];

		public override LogicBase.Core.Data.IDataHandler[] DataHandlers
		{
			get { return dataHandlers; }
		}
	}
}
