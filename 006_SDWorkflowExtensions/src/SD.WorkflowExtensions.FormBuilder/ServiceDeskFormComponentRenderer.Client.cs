/*
 * Places the control's wrapper absolutely at the component's stored location and sends browser
 * change events to a client function call.
 */
using System.Web.UI.WebControls;

namespace SD.WorkflowExtensions.FormBuilder
{
	public abstract partial class ServiceDeskFormComponentRenderer<T>
	{
		private void ApplyPosition()
		{
			wrapper.Style.Add("position", "absolute");
			// A location of (10, 20) gives left:10px and top:20px.
			wrapper.Style.Add("left", component.ComponentLocation.X + "px");
			wrapper.Style.Add("top", component.ComponentLocation.Y + "px");
		}

		protected virtual void ClientInit()
		{
		}

		private void AddCustomEvents()
		{
			control.Attributes["onchange"] = ClientValueChangedFunctionCall;
		}
	}
}
