// Stand-in for the Workflow platform (host): the Form Builder's components, their styles and
// themes, and the renderer that turns the components of a form into web controls and HTML.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LogicBase.Components.FormBuilder.Core;
using LogicBase.Components.FormBuilder.Core.Themes;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Framework;

namespace LogicBase.Components.FormBuilder.Core
{
  public interface IFormComponent
  {
    /// <summary>The id its control takes on the page; empty for one the renderer makes.</summary>
    string ControlID { get; }
    /// <summary>The component (a panel, the form) that holds it.</summary>
    object Owner { get; }
    /// <summary>The form model it belongs to.</summary>
    object Model { get; }
  }

  public interface IResizableFormComponent : IFormComponent
  {
    Size ComponentSize { get; }
  }

  public interface IFormComponentWithStyle
  {
    /// <summary>The key of its style in the theme.</summary>
    string StyleKey { get; }
    /// <summary>The style set on the component; null where it takes the theme's.</summary>
    ComponentStyleCollection Style { get; }
    ComponentStyleCollection DefaultStyle { get; }
  }

  public interface IFormModel
  {
    Theme Theme { get; }
  }

  /// <summary>A form: the model its components belong to, with its theme.</summary>
  public class FormModel : IFormModel
  {
    public Theme Theme { get; set; }
  }

  public enum ControlOverflowBehaviour { Default, Visible, Hidden, Auto }

  public enum ImageDisplayOptions { Normal, Expand, Shrink }

  public enum RequiredCharacterLocationOptions { BeforeLabel, AfterLabel }
}

namespace LogicBase.Components.FormBuilder
{
  /// <summary>A component placed on a form at a location.</summary>
  [Serializable]
  public abstract class AbstractGraphicalFormComponent : AbstractOrchestrationComponent, IFormComponent
  {
    public string ControlID { get; set; }
    public object Owner { get; set; }
    public object Model { get; set; }
    public Point ComponentLocation { get; set; }
  }

  [Serializable]
  public abstract class AbstractResizableGraphicalFormComponent : AbstractGraphicalFormComponent, IResizableFormComponent
  {
    public Size ComponentSize { get; set; }
    public ControlOverflowBehaviour OverflowBehaviour { get; set; }
  }

  [Serializable]
  public class LabelComponent : AbstractResizableGraphicalFormComponent, IFormComponentWithStyle
  {
    public string Text { get; set; }
    public bool ShowRequiredCharacter { get; set; }
    public string RequiredCharacter { get; set; }
    public RequiredCharacterLocationOptions RequiredCharacterLocation { get; set; }
    public Color RequiredCharacterColor { get; set; }
    public string StyleKey { get { return "label"; } }
    public ComponentStyleCollection Style { get; set; }
    public ComponentStyleCollection DefaultStyle { get { return new ComponentStyleCollection(); } }
  }

  /// <summary>Makes the web control of one component of a form.</summary>
  public interface IFormComponentRenderer
  {
    void PreInit(FormBuilderComponentRenderer formRenderer, IFormComponent component, int id);
    void ClientInit();
    void SetParent(Control parent);
    WebControl Control { get; }
    bool RenderInvalidReasons(InvalidReason[] reasons);
    void Load();
  }

  /// <summary>The renderer of a form: its theme, its data and page, and the components it renders.</summary>
  public class FormBuilderComponentRenderer
  {
    private int lastId;

    public FormBuilderComponentRenderer(Theme theme, IData data)
    {
      Theme = theme;
      EmbeddedTheme = theme;
      Data = data;
    }

    public Theme Theme { get; set; }
    /// <summary>The theme of components that embed their own images.</summary>
    public Theme EmbeddedTheme { get; set; }
    public IData Data { get; private set; }
    public bool HasUserScripts { get; set; }
    public bool IsPostBack { get; set; }
    public Page Page { get; set; }
    public HttpContext Http { get { return HttpContext.Current; } }

    /// <summary>Renders components onto a form panel, each by its renderer, as the form's page does; answers the HTML.</summary>
    public string Render(params KeyValuePair<IFormComponent, IFormComponentRenderer>[] components)
    {
      Panel form = new Panel();
      foreach (KeyValuePair<IFormComponent, IFormComponentRenderer> c in components)
      {
        c.Value.PreInit(this, c.Key, ++lastId);
        c.Value.ClientInit();
        c.Value.SetParent(form);
        c.Value.Load();
      }
      StringWriter html = new StringWriter();
      form.RenderControl(new HtmlTextWriter(html));
      return html.ToString();
    }
  }
}

namespace LogicBase.Components.FormBuilder.Core.Themes
{
  /// <summary>CSS styles by name (background-color, font-size ...); a missing one reads as null.</summary>
  [Serializable]
  public class ComponentStyleCollection : IEnumerable<KeyValuePair<string, string>>
  {
    private readonly Dictionary<string, string> styles = new Dictionary<string, string>();

    public string this[string name]
    {
      get { string value; return styles.TryGetValue(name, out value) ? value : null; }
      set { styles[name] = value; }
    }

    public string BackgroundImage
    {
      get { return this["background-image"]; }
    }

    /// <summary>Sets these styles on a control.</summary>
    public void ApplyStyles(Theme theme, WebControl target)
    {
      foreach (KeyValuePair<string, string> item in styles) target.Style[item.Key] = item.Value;
    }

    public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return styles.GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
  }

  /// <summary>The styles of a theme by style key; a key it lacks reads as an empty style.</summary>
  [Serializable]
  public class ComponentStyleDictionary
  {
    private readonly Dictionary<string, ComponentStyleCollection> styles = new Dictionary<string, ComponentStyleCollection>();

    public ComponentStyleCollection this[string styleKey]
    {
      get { ComponentStyleCollection s; return styleKey != null && styles.TryGetValue(styleKey, out s) ? s : new ComponentStyleCollection(); }
      set { styles[styleKey] = value; }
    }
  }

  /// <summary>The images of a theme (their bytes) by id; an id it lacks reads as null.</summary>
  [Serializable]
  public class ThemeImageCollection
  {
    private readonly Dictionary<string, byte[]> images = new Dictionary<string, byte[]>();

    public byte[] this[string id]
    {
      get { byte[] image; return id != null && images.TryGetValue(id, out image) ? image : null; }
      set { images[id] = value; }
    }
  }

  /// <summary>The look of a form: the style of each kind of component, and its images.</summary>
  [Serializable]
  public class Theme
  {
    private readonly ComponentStyleDictionary componentStyles = new ComponentStyleDictionary();
    private readonly ThemeImageCollection images = new ThemeImageCollection();

    public ComponentStyleDictionary ComponentStyles { get { return componentStyles; } }
    public ThemeImageCollection Images { get { return images; } }

    /// <summary>The CSS class of a style key.</summary>
    public static string GetClassName(string styleKey)
    {
      return "fb_" + styleKey;
    }
  }
}
