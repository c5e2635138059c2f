/*
 * Builds, from the current request, a target that points a caller at the
 * CheckTimeoutsAndEscalations method of WorkflowManagementService.asmx under this same
 * application.
 */
using System;
using LogicBase.Core.Data;
using LogicBase.Core.Models;
using LogicBase.Framework;
using System.Net.NetworkInformation;
using System.Web;
using System.Web.Services;

namespace Default
{
	[WebService(Namespace = "www.workflow.example")]
	public class AutoInvokeDelegateService : System.Web.Services.WebService
	{
		[WebMethod]
		public virtual WebMethodTarget GetAutoInvokeTarget()
		{
			// Keeps only the scheme, host and port; the application path is appended next so the
			// URL stays on this deployment.
			string wsurl = Context.Request.Url.GetLeftPart(UriPartial.Authority);
			wsurl += Context.Request.ApplicationPath + "/" + "WorkflowManagementService.asmx";

			string target = "CheckTimeoutsAndEscalations";
			return new WebMethodTarget(wsurl, target);
		}
	}
}
