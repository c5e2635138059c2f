/*
 * Declares a contract whose implementers expose one parameterless Init call.
 */
namespace BRINENOR.WorkflowExtensions.FormBuilder
{
	public interface IClientValueProvider
	{
		void Init();
	}
}
