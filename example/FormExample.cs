/*
 * Shows two uses of the form components: Render builds a positioned note box with a themed style
 * and returns its HTML, and PaintLabel draws a themed label through its designer into a PNG file.
 * Each method builds its own theme, so nothing is shared between calls.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Web.UI.WebControls;
using LogicBase.Components.FormBuilder;
using LogicBase.Components.FormBuilder.Core;
using LogicBase.Components.FormBuilder.Core.Themes;
using LogicBase.Components.FormBuilder.Designer;
using LogicBase.Core.Data;
using SD.WorkflowExtensions.FormBuilder;

namespace Example
{
  /// <summary>A form component made on the ServiceDesk form components: a text box showing a text.</summary>
  public class NoteBoxComponent : ServiceDeskGraphicalFormComponent, IFormComponentWithStyle
  {
    public string Text { get; set; }
    /// <summary>
    /// The theme built in Render uses this same string as its key.
    /// </summary>
    public string StyleKey { get { return "notebox"; } }
    public ComponentStyleCollection Style { get; set; }

    public ComponentStyleCollection DefaultStyle
    {
      // A fresh collection is built on each read, so edits to the returned object are lost on the
      // next get.
      get { ComponentStyleCollection s = new ComponentStyleCollection(); s["border"] = "1px solid gray"; return s; }
    }
  }

  public class NoteBoxRenderer : ServiceDeskFormComponentRenderer<NoteBoxComponent>
  {
    protected override WebControl DoCreateControl()
    {
      // Text is copied when the control is created, so later changes to the component do not reach
      // this TextBox.
      return new TextBox { Text = Component.Text };
    }
  }

  /// <summary>Renders a note box on a form to HTML (run: mono example.exe --form).</summary>
  public static class FormExample
  {
    public static string Render()
    {
      // The note sits at left 10, top 20 and measures 200 by 24.
      NoteBoxComponent note = new NoteBoxComponent { Text = "Printer jammed", ComponentLocation = new Point(10, 20), ComponentSize = new Size(200, 24) };
      note.SupportsOverride = true;
      note.OverflowBehaviour = ControlOverflowBehaviour.Hidden;
      Theme theme = new Theme();
      theme.ComponentStyles["notebox"] = new ComponentStyleCollection();
      theme.ComponentStyles["notebox"]["color"] = "navy";
      FormBuilderComponentRenderer form = new FormBuilderComponentRenderer(theme, new OrchestrationData());
      // The pair hands the component and its renderer together to one Render call, and that call's
      // string is returned unchanged.
      return form.Render(new KeyValuePair<IFormComponent, IFormComponentRenderer>(note, new NoteBoxRenderer()));
    }

    /// <summary>Paints a label of a themed form as the designer shows it, into a PNG file (run: mono example.exe --label label.png).</summary>
    public static void PaintLabel(string path)
    {
      Theme theme = new Theme();
      theme.ComponentStyles["label"] = new ComponentStyleCollection();
      theme.ComponentStyles["label"]["background-color"] = "#FFFFE0";
      theme.ComponentStyles["label"]["color"] = "#000080";
      theme.ComponentStyles["label"]["font-size"] = "20px";
      theme.ComponentStyles["label"]["padding"] = "6px";
      LabelComponent label = new LabelComponent { Text = "Printer jammed", Model = new FormModel { Theme = theme }, ComponentSize = new Size(200, 40) };
      // The designer takes the label's size, so the bitmap is 200 by 40 pixels; both are disposed
      // when the block ends, after the file is written.
      using (ServiceDeskLabelComponentUIDesigner designer = new ServiceDeskLabelComponentUIDesigner { Size = label.ComponentSize })
      using (Bitmap bitmap = new Bitmap(designer.Width, designer.Height))
      {
        designer.Site = new DesignerSite(designer);
        designer.Component = label;
        designer.DrawToBitmap(bitmap, designer.ClientRectangle);
        bitmap.Save(path, ImageFormat.Png);
      }
    }
  }
}
