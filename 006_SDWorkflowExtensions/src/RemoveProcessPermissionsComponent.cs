/*
 * Defines an internal class whose only member is an empty parameterless constructor.
 */
namespace BRINENOR.WorkflowExtensions.ProcessManager
{
	internal class RemoveProcessPermissionsComponent
	{
		public RemoveProcessPermissionsComponent()
			: base() {
		}
	}
}
