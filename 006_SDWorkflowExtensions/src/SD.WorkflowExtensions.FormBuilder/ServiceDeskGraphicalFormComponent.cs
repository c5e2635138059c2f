/*
 * Base for service-desk graphical form components, adding the SupportsOverride flag that the
 * renderer checks before applying overflow styling.
 */
using LogicBase.Components.FormBuilder;
using LogicBase.Components.FormBuilder.Core;
using LogicBase.Framework;

namespace SD.WorkflowExtensions.FormBuilder
{
	public abstract class ServiceDeskGraphicalFormComponent : AbstractResizableGraphicalFormComponent
	{
		private bool _supportsOverride;

		public bool SupportsOverride
		{
			get { return _supportsOverride; }
			set { _supportsOverride = value; }
		}
	}
}
