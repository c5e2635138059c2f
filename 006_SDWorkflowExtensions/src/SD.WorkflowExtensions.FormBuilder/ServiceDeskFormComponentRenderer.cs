/*
 * Builds the ASP.NET web control for a graphical form component, styles it from the component and
 * the form theme, and hands it to the form renderer. PreInit stores the renderer and the component
 * and picks a control ID. It then asks the subclass for its control through DoCreateControl, wraps
 * that control in a span, and applies position, size, overflow, style and popup font in a fixed
 * order. SetParent later attaches the span to the page. Load adds custom events on the first
 * request only, then runs the subclass hook. The other protected helpers build URLs, responses,
 * tooltips, popup scripts and client function names from the same control ID.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using LogicBase.Components.FormBuilder;
using LogicBase.Components.FormBuilder.Core;
using LogicBase.Components.FormBuilder.Core.Themes;
using LogicBase.Core;
using LogicBase.Core.Data.DataTypes;
using LogicBase.Framework;

namespace SD.WorkflowExtensions.FormBuilder
{
	public abstract partial class ServiceDeskFormComponentRenderer<T> : IFormComponentRenderer where T : ServiceDeskGraphicalFormComponent
	{
		/// <summary>
		/// Set in PreInit and only read afterwards, so Context, Component, ControlId and the
		/// helpers see null until PreInit has run.
		/// </summary>
		private FormBuilderComponentRenderer formRenderer;
		private T component;
		private WebControl control;
		private HtmlGenericControl wrapper;
		private string controlId;
		private string clientValueChangedFunctionName;

		/// <summary>
		/// Called once from PreInit, after the wrapper exists but before the ID is assigned, so any
		/// ID a subclass sets here is overwritten.
		/// </summary>
		protected abstract WebControl DoCreateControl();
        
		void IFormComponentRenderer.PreInit(FormBuilderComponentRenderer formRenderer, IFormComponent component, int id)
		{
			this.formRenderer = formRenderer;
			this.component = (T) component;

			// The ID is chosen in this order: an explicit ControlID, then a short id-based name
			// when the form has no user scripts, then type name plus component Id. For example, Id
			// "a-b" on type X gives "X__a_b", which keeps hyphens out of the client function names
			// built from this ID.
			if (!string.IsNullOrEmpty(component.ControlID))
				controlId = component.ControlID;
			else if (!formRenderer.HasUserScripts)
				controlId = string.Format("l{0}b", id);
			else
				controlId = component.GetType().Name + "__" + ((IOrchestrationComponent) component).Id.Replace("-", "_");

			// The span holds the control and any popup host, and it is the element SetParent adds
			// to the page.
			wrapper = new HtmlGenericControl("span");


            // The wrapper ID follows the same user-scripts switch as the control ID.
            if (formRenderer.HasUserScripts)
                wrapper.ID = "Spanwrapper_" + controlId;
            else
                wrapper.ID = "s" + id.ToString();

            control = DoCreateControl();
            control.ID = controlId;
            control.Attributes["name"] = control.ID;

			ApplyPosition();
			ApplySize();
			ApplyOverflow();
			// A subclass that already called ApplyStyle inside DoCreateControl, for example on an
			// inner control, has set styleApplied, so the outer control is not styled a second
			// time.
			if (!styleApplied)
				ApplyStyle(control);

			wrapper.Controls.Add(control);

            // The popup host is only added here, so a subclass must touch PopupHost during
            // DoCreateControl for it to be placed after the control in the wrapper.
            if (popupHost != null)
            {
                this.ApplyFont(popupHost);
                wrapper.Controls.Add(popupHost);
            }
		}

		void IFormComponentRenderer.ClientInit()
		{
			ClientInit();
		}

		void IFormComponentRenderer.SetParent(Control parent)
		{
			parent.Controls.Add(wrapper);
		}

		WebControl IFormComponentRenderer.Control
		{
			get { return control; }
		}

		bool IFormComponentRenderer.RenderInvalidReasons(InvalidReason[] reasons)
		{
			return RenderInvalidReasons(reasons);
		}

		void IFormComponentRenderer.Load()
		{
			// Custom events are wired only on the initial request and not on postbacks, while the
			// subclass Load runs on every request.
			if (!formRenderer.IsPostBack)
			{
				AddCustomEvents();
			}

			Load();
		}

		/// <summary>
		/// The default renders no reasons and reports false.
		/// </summary>
		public virtual bool RenderInvalidReasons(InvalidReason[] reasons)
		{
			return false;
		}

		protected virtual void Load()
		{
		}

		protected virtual void PreRender()
		{
		}

		protected FormBuilderComponentRenderer Context
		{
			get { return formRenderer; }
		}

		protected T Component
		{
			get { return component; }
		}

		protected string ControlId
		{
			get { return controlId; }
		}

		private void ApplySize()
		{
			// Only resizable components get an explicit width and height; other components keep
			// the control's own sizing.
			IResizableFormComponent resizable = component as IResizableFormComponent;
			if (resizable != null)
			{
				control.Width = resizable.ComponentSize.Width;
				control.Height = resizable.ComponentSize.Height;
			}
		}

		private void ApplyOverflow()
		{
			ServiceDeskGraphicalFormComponent gfc = (ServiceDeskGraphicalFormComponent) component;
			// Overflow is set only when SupportsOverride is true. An enum value outside the three
			// cases leaves overflow unset.
			if (gfc != null && gfc.SupportsOverride)
			{
				switch (gfc.OverflowBehaviour)
				{
					case ControlOverflowBehaviour.Visible:
						control.Style.Add("overflow", "visible");
						break;
					case ControlOverflowBehaviour.Hidden:
						control.Style.Add("overflow", "hidden");
						break;
					case ControlOverflowBehaviour.Auto:
						control.Style.Add("overflow", "auto");
						break;
				}
			}
		}

		/// <summary>
		/// Set by ApplyStyle even when the component has no style, and checked by PreInit to skip
		/// its own styling call.
		/// </summary>
		private bool styleApplied;

		protected void ApplyStyle(WebControl target)
		{
			styleApplied = true;

			IFormComponentWithStyle formComponentWithStyle = component as IFormComponentWithStyle;
			if (formComponentWithStyle == null)
				return;

			Theme theme = formRenderer.Theme;
			ComponentStyleCollection themeStyle = theme.ComponentStyles[formComponentWithStyle.StyleKey];
			ComponentStyleCollection finalStyle;

			// An explicit Style is used as it is. Otherwise a new collection takes only those
			// DefaultStyle entries that the theme leaves empty, so theme values win over defaults.
			// For example, a default background-color is dropped when the theme sets one.
			if (formComponentWithStyle.Style != null)
			{
				finalStyle = formComponentWithStyle.Style;
			}
			else
			{
				finalStyle = new ComponentStyleCollection();
				foreach (KeyValuePair<string, string> item in formComponentWithStyle.DefaultStyle)
				{
					if (string.IsNullOrEmpty(themeStyle[item.Key]))
						finalStyle[item.Key] = item.Value;
				}
			}

			// A background image in the explicit style switches styling to the embedded theme.
			if (formComponentWithStyle.Style != null && !string.IsNullOrEmpty(formComponentWithStyle.Style.BackgroundImage))
				theme = formRenderer.EmbeddedTheme;

			if (!string.IsNullOrEmpty(formComponentWithStyle.StyleKey))
				target.CssClass = Theme.GetClassName(formComponentWithStyle.StyleKey);

			finalStyle.ApplyStyles(theme, target);
		}

		protected void ApplyFont(WebControl target)
		{
			// Walks from this component up its Owner chain, applying each level's own style and
			// then its theme style. The inner ApplyFont fills only empty keys, so the first value
			// found wins: the component's own style, then its theme, then each owner in turn.
			for (IFormComponent formComponent = (IFormComponent) component; formComponent != null; formComponent = formComponent.Owner as IFormComponent)
			{
				IFormComponentWithStyle fcws = formComponent as IFormComponentWithStyle;
				if (fcws != null)
				{
					ApplyFont(target, fcws.Style);
					ApplyFont(target, formRenderer.Theme.ComponentStyles[fcws.StyleKey]);
				}
			}
		}

		private static void ApplyFont(WebControl control, ComponentStyleCollection styles)
		{
			if (styles == null)
				return;

			foreach (KeyValuePair<string, string> item in styles)
			{
				// Only font-* keys and color are copied, and a value already on the control is
				// never replaced.
				if (item.Key.StartsWith("font-", StringComparison.OrdinalIgnoreCase) || 
                    (item.Key.Equals("color", StringComparison.OrdinalIgnoreCase)))
				{
					if (String.IsNullOrEmpty(control.Style[item.Key]))
						control.Style[item.Key] = item.Value;
				}
			}
		}

		protected static void ApplyImageScaling(ImageDisplayOptions scaling, IResizableFormComponent component, FileDataType imageData, WebControl control)
		{
			// Only Expand and Shrink change the size; any other option returns at once.
			if (scaling != ImageDisplayOptions.Expand && scaling != ImageDisplayOptions.Shrink)
				return;

			Size imageSize = component.ComponentSize;
            // If the bytes cannot be read as a bitmap, imageSize stays equal to the component
            // size. Expand then uses the component size, and Shrink sees equal ratios and changes
            // nothing.
            try
            {
                using (MemoryStream ms = new MemoryStream(imageData.Contents))
                {
                    using (Bitmap bmp = new Bitmap(ms))
                    {
                        imageSize = bmp.Size;
                    }
                }
            }
            catch 
            {
            }

			if (scaling == ImageDisplayOptions.Expand)
			{
				control.Width = imageSize.Width;
				control.Height = imageSize.Height;
			}
			else
			{
				// Shrink fits the image's aspect ratio inside the component. For example, an image
				// of 400x200 (ratio 2.0) in a 100x100 component (ratio 1.0) is wider, so Height
				// becomes 200*100/400 = 50 and Width is left unchanged. Equal ratios leave both
				// dimensions alone.
				float imageAspectRatio = (float) imageSize.Width/(float) imageSize.Height;
				float componentAspectRatio = (float) component.ComponentSize.Width/(float) component.ComponentSize.Height;

				if (imageAspectRatio > componentAspectRatio)
					control.Height = (int) ((float) imageSize.Height*component.ComponentSize.Width/imageSize.Width);
				else if (imageAspectRatio < componentAspectRatio)
					control.Width = (int) ((float) imageSize.Width*component.ComponentSize.Height/imageSize.Height);
			}
		}

		protected string GetResourceUrl(string resourcePath)
		{
			if (string.IsNullOrEmpty(resourcePath))
				return resourcePath;

			// For example, ".\img\a.png" becomes "\img\a.png", then "/img/a.png", then
			// ApplicationPath + "/img/a.png". A path without a leading slash, such as "img/a.png",
			// gets one inserted.
			if (resourcePath[0] == '.')
				resourcePath = resourcePath.Substring(1);
			resourcePath = resourcePath.Replace('\\', '/');
			if (resourcePath[0] != '/')
				resourcePath = string.Format("{0}/{1}", formRenderer.Page.Request.ApplicationPath, resourcePath);
			else
				resourcePath = string.Format("{0}{1}", formRenderer.Page.Request.ApplicationPath, resourcePath);
			return HttpUtility.UrlDecode(resourcePath);
		}

		protected string GetResourceDownloadUrl()
		{
			string url = formRenderer.Page.Request.RawUrl;
			// Adds the control ID as a query parameter, starting with '?' or '&' depending on
			// whether the raw URL already has a query.
			if (url.IndexOf('?') < 0)
				return string.Format("{0}?{1}={2}", url, "tllbsfb_get", controlId);
			
			return string.Format("{0}&{1}={2}", url, "tllbsfb_get", controlId);
		}

		protected void SendFileDataRespone(FileDataType fileData, string contentType)
		{
			HttpContext context = formRenderer.Http;
			// Clears any buffered page output so that only the file bytes are sent. A null
			// fileData sends an empty body with the given content type. Response.End then stops
			// the rest of the request.
			context.Response.Clear();
			context.Response.ContentType = contentType;
			if (fileData != null)
				context.Response.OutputStream.Write(fileData.Contents, 0, fileData.Contents.Length);
			context.Response.Flush();
			context.Response.End();
		}

		protected void SetToolTip(WebControl control, AsciiMergeDataType merge)
		{
			string text = merge.GetMergedData(formRenderer.Data, "not found");
			// Empty merged text leaves any existing tooltip in place.
			if (string.IsNullOrEmpty(text))
				return;
			control.ToolTip = text;
		}

		protected string GetOpenInNewWindowScript(string url, int width, int height, bool resizable, bool toolBar, bool statusBar, bool menuBar)
		{
			// For example, width 400, height 300, resizable true and the other flags false give
			// "window.open('url','_blank','height=300,width=400,resizable=yes,toolbar=no,status=no,menubar=no');return
			// false;". A size of zero or less is left out, and the trailing return false cancels
			// the clicked element's default action.
			string script = "window.open('{0}','_blank','{1}{2}resizable={3},toolbar={4},status={5},menubar={6}');return false;";
			return string.Format(script,
			                     url,
			                     height <= 0 ? string.Empty : string.Concat("height=", height, ","),
			                     width <= 0 ? string.Empty : string.Concat("width=", width, ","),
			                     resizable ? "yes" : "no",
			                     toolBar ? "yes" : "no",
			                     statusBar ? "yes" : "no",
			                     menuBar ? "yes" : "no");
		}

		protected string ClientValueChangedFunctionName
		{
			get
			{
				// Built on first use and cached, for example "X__a_bchg".
				if (clientValueChangedFunctionName == null)
					clientValueChangedFunctionName = string.Format("{0}chg", controlId);

				return clientValueChangedFunctionName;
			}
		}

		protected string ClientValueChangedFunctionCall
		{
			get { return ClientValueChangedFunctionName + "()"; }
		}

		protected string ClientGetValueFunctionName
		{
			get
			{
				// This name is not cached and follows the same user-scripts switch as the control
				// ID.
				if (formRenderer.HasUserScripts)
					return string.Format("GetValueOfComponent{0}", controlId);
				return string.Format("{0}get", controlId);
			}
		}

		private Panel popupHost;

		protected Control PopupHost
		{
			get
			{
				// Created on first access as a panel placed absolutely at the top-left with
				// z-index 105.
				if (popupHost == null)
				{
					popupHost = new Panel();
					popupHost.Style.Value = "z-index:105;position:absolute;left:0px;top:0px;";
				}
				return popupHost;
			}
		}
	}
}
