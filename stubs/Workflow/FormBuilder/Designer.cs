// Stand-in for the Workflow platform (host): the Form Builder's designer, which shows each form
// component as a Windows Forms control drawn from its merged style, the site that answers its
// services, and its drawing helpers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using LogicBase.Components.FormBuilder.Core;
using LogicBase.Components.FormBuilder.Core.Themes;

namespace LogicBase.Components.FormBuilder.Designer
{
  /// <summary>The designer of a form component (informs the designer only).</summary>
  public class ComponentDesigner : System.Windows.Forms.Design.ControlDesigner
  {
  }

  /// <summary>The control that shows a form component in the designer.</summary>
  public class ComponentDesignerUI : Control
  {
    private IFormComponent component;

    public IFormComponent Component
    {
      get { return component; }
      set { component = value; OnComponentChanged(EventArgs.Empty); Invalidate(); }
    }

    protected virtual void OnComponentChanged(EventArgs e)
    {
    }

    /// <summary>The theme's style for the component's style key, with the component's own style over it.</summary>
    protected ComponentStyleCollection GetMergedStyle()
    {
      ComponentStyleCollection merged = new ComponentStyleCollection();
      IFormComponentWithStyle styled = component as IFormComponentWithStyle;
      IFormModel model = component == null ? null : component.Model as IFormModel;
      if (styled == null) return merged;
      if (model != null) foreach (KeyValuePair<string, string> item in model.Theme.ComponentStyles[styled.StyleKey]) merged[item.Key] = item.Value;
      foreach (KeyValuePair<string, string> item in styled.Style ?? styled.DefaultStyle) merged[item.Key] = item.Value;
      return merged;
    }
  }

  /// <summary>The site of a control in the designer: answers the designer's services (the image cache).</summary>
  public class DesignerSite : ISite
  {
    private readonly Helpers.ImageCacheService imageCache = new Helpers.ImageCacheService();

    public DesignerSite(IComponent component) { Component = component; }

    public IComponent Component { get; private set; }
    public IContainer Container { get { return null; } }
    public bool DesignMode { get { return true; } }
    public string Name { get; set; }

    public object GetService(Type serviceType)
    {
      return serviceType == typeof(Helpers.ImageCacheService) ? imageCache : null;
    }
  }
}

namespace LogicBase.Components.FormBuilder.Designer.Helpers
{
  /// <summary>Makes images from their bytes, once each.</summary>
  public class ImageCacheService
  {
    private readonly Dictionary<byte[], Image> images = new Dictionary<byte[], Image>();

    public Image GetImage(byte[] data)
    {
      if (data == null) return null;
      Image image;
      if (!images.TryGetValue(data, out image)) images[data] = image = Image.FromStream(new MemoryStream(data));
      return image;
    }
  }

  /// <summary>The background of a style: its image id and how the image repeats.</summary>
  public class BackgroundInfo
  {
    public BackgroundInfo(ComponentStyleCollection style)
    {
      BackgroundImageID = style["background-image"];
      string repeat = style["background-repeat"] ?? "repeat";
      RepeatImageHorizontaly = repeat == "repeat" || repeat == "repeat-x";
      RepeatImageVeticaly = repeat == "repeat" || repeat == "repeat-y";
    }

    public string BackgroundImageID { get; private set; }
    public bool RepeatImageHorizontaly { get; private set; }
    public bool RepeatImageVeticaly { get; private set; }
  }

  public static class StyleHelper
  {
    /// <summary>A length in pixels ("3px", "3"); 0 where none.</summary>
    public static int Pixels(string value)
    {
      int n;
      return value != null && int.TryParse(value.Replace("px", string.Empty).Trim(), out n) ? n : 0;
    }

    public static Font GetFont(ComponentStyleCollection style)
    {
      float size = Pixels(style["font-size"]);
      return new Font(style["font-family"] ?? "Arial", size > 0 ? size : 10, GraphicsUnit.Pixel);
    }

    public static Color GetColor(string value, Color otherwise)
    {
      return string.IsNullOrEmpty(value) ? otherwise : ColorTranslator.FromHtml(value);
    }
  }

  public static class FormStyleHelper
  {
    public static void FillTexturedRectangle(Theme theme, Graphics g, Rectangle r, string imageId)
    {
      using (Image image = Image.FromStream(new MemoryStream(theme.Images[imageId])))
      using (TextureBrush brush = new TextureBrush(image))
      {
        g.FillRectangle(brush, r);
      }
    }
  }

  public static class BorderHelper
  {
    /// <summary>Draws the style's border (border-width, border-color) and takes it off the rectangle.</summary>
    public static void DrawBorders(Graphics g, ref Rectangle r, ComponentStyleCollection style)
    {
      int width = StyleHelper.Pixels(style["border-width"]);
      if (width <= 0) return;
      using (Pen pen = new Pen(StyleHelper.GetColor(style["border-color"], Color.Black), width))
      {
        g.DrawRectangle(pen, r.X + width / 2, r.Y + width / 2, r.Width - width, r.Height - width);
      }
      r.Inflate(-width, -width);
    }
  }

  public static class PaddingHelper
  {
    /// <summary>Takes the style's padding off the rectangle.</summary>
    public static void ExtractPaddings(ref Rectangle r, ComponentStyleCollection style)
    {
      int padding = StyleHelper.Pixels(style["padding"]);
      r.Inflate(-padding, -padding);
    }
  }

  public static class TextHelper
  {
    public static void DrawText(Graphics g, ComponentStyleCollection style, Rectangle r, string text)
    {
      using (Font font = StyleHelper.GetFont(style))
      {
        TextRenderer.DrawText(g, text, font, r, StyleHelper.GetColor(style["color"], Color.Black), TextFormatFlags.WordBreak);
      }
    }
  }
}
