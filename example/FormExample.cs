using System.Collections.Generic;
using System.Drawing;
using System.Web.UI.WebControls;
using LogicBase.Components.FormBuilder;
using LogicBase.Components.FormBuilder.Core;
using LogicBase.Components.FormBuilder.Core.Themes;
using LogicBase.Core.Data;
using SD.WorkflowExtensions.FormBuilder;

namespace Example
{
  /// <summary>A form component made on the ServiceDesk form components: a text box showing a text.</summary>
  public class NoteBoxComponent : ServiceDeskGraphicalFormComponent, IFormComponentWithStyle
  {
    public string Text { get; set; }
    public string StyleKey { get { return "notebox"; } }
    public ComponentStyleCollection Style { get; set; }

    public ComponentStyleCollection DefaultStyle
    {
      get { ComponentStyleCollection s = new ComponentStyleCollection(); s["border"] = "1px solid gray"; return s; }
    }
  }

  public class NoteBoxRenderer : ServiceDeskFormComponentRenderer<NoteBoxComponent>
  {
    protected override WebControl DoCreateControl()
    {
      return new TextBox { Text = Component.Text };
    }
  }

  /// <summary>Renders a note box on a form to HTML (run: mono example.exe --form).</summary>
  public static class FormExample
  {
    public static string Render()
    {
      NoteBoxComponent note = new NoteBoxComponent { Text = "Printer jammed", ComponentLocation = new Point(10, 20), ComponentSize = new Size(200, 24) };
      note.SupportsOverride = true;
      note.OverflowBehaviour = ControlOverflowBehaviour.Hidden;
      Theme theme = new Theme();
      theme.ComponentStyles["notebox"] = new ComponentStyleCollection();
      theme.ComponentStyles["notebox"]["color"] = "navy";
      FormBuilderComponentRenderer form = new FormBuilderComponentRenderer(theme, new OrchestrationData());
      return form.Render(new KeyValuePair<IFormComponent, IFormComponentRenderer>(note, new NoteBoxRenderer()));
    }
  }
}
