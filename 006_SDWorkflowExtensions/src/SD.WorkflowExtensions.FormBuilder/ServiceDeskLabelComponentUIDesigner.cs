/*
 * Draws a label component on the Windows Forms design surface. OnComponentChanged sets BackColor
 * from the merged style's background-color and falls back to Transparent when that color
 * translates to empty. OnPaint draws in layers: the theme background image first, then borders,
 * which together with padding shrink the drawing rectangle. It then draws the optional required
 * character, which also takes space from the text area, then the text, and finally a dashed
 * outline showing the control bounds.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using LogicBase.Components.FormBuilder;
using LogicBase.Components.FormBuilder.Core;
using LogicBase.Components.FormBuilder.Core.Themes;
using LogicBase.Components.FormBuilder.Designer;
using LogicBase.Components.FormBuilder.Designer.Helpers;
using LogicBase.Framework;

namespace LogicBase.Components.FormBuilder
{

    [DesignerAttribute(typeof(LogicBase.Components.FormBuilder.Designer.ComponentDesigner))]
    public class ServiceDeskLabelComponentUIDesigner : ComponentDesignerUI
    {
        public ServiceDeskLabelComponentUIDesigner()
        {
            // UserPaint makes OnPaint do all the drawing, and SupportsTransparentBackColor permits
            // the Transparent BackColor set in OnComponentChanged.
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
        }

        protected virtual string GetText()
        {
            // The stored text uses "<br>" for line breaks, and these become newlines for drawing.
            return ((LabelComponent)Component).Text.Replace("<br>", "\n");
        }

        protected override void OnComponentChanged(EventArgs e)
        {
            base.OnComponentChanged(e);

            ComponentStyleCollection style = GetMergedStyle();
            Color c = System.Drawing.ColorTranslator.FromHtml(style["background-color"]);
            if (c.IsEmpty)
                c = Color.Transparent;

            BackColor = c;
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            ImageCacheService imageCache = (ImageCacheService)GetService(typeof(ImageCacheService));

            string text = GetText();
            ComponentStyleCollection style = GetMergedStyle();
            Rectangle r = ClientRectangle;
            Theme theme = ((IFormModel)Component.Model).Theme;
            BackgroundInfo backgroundInfo = new BackgroundInfo(style);

            Image image = imageCache.GetImage(theme.Images[backgroundInfo.BackgroundImageID]);
            // A missing image means no background is drawn.
            if (image != null)
            {
                // The fill starts at the top-left at the image's natural size. Each repeat flag
                // widens or heightens it to the full client width or height.
                Rectangle imageRect = new Rectangle(r.Left, r.Top, image.Width, image.Height);
                if (backgroundInfo.RepeatImageHorizontaly)
                    imageRect.Width = r.Width;
                if (backgroundInfo.RepeatImageVeticaly)
                    imageRect.Height = r.Height;

                FormStyleHelper.FillTexturedRectangle(theme, g, imageRect, backgroundInfo.BackgroundImageID);
            }

            // draw borders
            BorderHelper.DrawBorders(g, ref r, style);

            // extract padding
            PaddingHelper.ExtractPaddings(ref r, style);
            r.Width += 1;
            r.Height += 1;

            // required character
            LabelComponent labelComponent = Component as LabelComponent;
            if (labelComponent != null && labelComponent.ShowRequiredCharacter)
            {
                using (Font font = StyleHelper.GetFont(style))
                {
                    string characterText = labelComponent.RequiredCharacter ?? String.Empty;
                    Size characterSize = System.Windows.Forms.TextRenderer.MeasureText(characterText, font);
                    Rectangle characterRect = r;

                    // Before the label, the character keeps the full rectangle and so draws at the
                    // left edge, while the text area moves right by the character width. This
                    // happens only if the character is narrower than the area.
                    if (labelComponent.RequiredCharacterLocation == RequiredCharacterLocationOptions.BeforeLabel)
                    {
                        if (characterSize.Width < r.Width)
                        {
                            r.X += characterSize.Width;
                            r.Width -= characterSize.Width;
                        }
                    }
                    else
                    {
                        // After the label, text too wide to leave room puts the character at the
                        // right edge. Otherwise the character sits right after the text. For
                        // example, with a width of 200, text 150 and character 10, 150 <= 190, so
                        // the character starts 150 in and is 50 wide, and the text area narrows to
                        // 190.
                        Size textSize = System.Windows.Forms.TextRenderer.MeasureText(text, font);
                        if ((textSize.Width) > (r.Width - characterSize.Width))
                        {
                            characterRect.X = characterRect.Right - characterSize.Width;
                            characterRect.Width = characterSize.Width;
                        }
                        else
                        {
                            characterRect.X += textSize.Width;
                            characterRect.Width = r.Right - characterRect.X;
                        }

                        if (characterSize.Width < r.Width)
                        {
                            r.Width -= characterSize.Width;
                        }
                    }

                    System.Windows.Forms.TextRenderer.DrawText(g, characterText, font, characterRect, labelComponent.RequiredCharacterColor);
                }
            }

            // draw control
            TextHelper.DrawText(g, style, r, text);


            // The dashed outline is drawn last, over everything else, to mark the control's full
            // bounds.
            using (System.Drawing.Pen dashPen = new System.Drawing.Pen(System.Drawing.SystemColors.ControlDark))
            {
                dashPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                g.DrawRectangle(dashPen, 0, 0, Width - 1, Height - 1);
            
            }
        }
    }
}
