/*
 * Writes one stylesheet link: CssFileFullPath verbatim when set, otherwise CssFile under the
 * current theme's stylesheets folder, and nothing when both are empty.
 */
using Evvilio.CN.SysMembership.Components.Config;
using System.Web.UI;

namespace Evvilio.CN.SysMembership.Components.Controls
{
    /// <summary>
    /// 控制页面样式表载入 Server Control
    /// </summary>
    [ToolboxData("<{0}:Stylesheet runat=\"server\" id=\"stylesheet1\" ></{0}:Stylesheet>")]
    public class Stylesheet : Control
    {
        protected override void Render(HtmlTextWriter output)
        {
            // CssFileFullPath wins over CssFile. Example: CssFile "main.css" with the Default
            // theme, on a page beside Theme.config, gives
            // "App_Themes/Default/Stylesheets/main.css".
            if (CssFileFullPath.Length != 0)
            {
                output.Write("<link href=\"" + CssFileFullPath + "\" type=\"text/css\" rel=\"Stylesheet\" />\n");
            }
            else
            {
                if (CssFile != string.Empty)
                {
                    // Reading CurrentTheme builds a new Theme, which locates Theme.config and may
                    // parse it during render.
                    output.Write("<link href=\"" + ThemeConfig.CurrentTheme.StylesheetsFolder + "/" + CssFile + "\" type=\"text/css\" rel=\"Stylesheet\" />\n");
                }

            }
        }

        public string CssFile
        {
            get
            {
                // Both properties live in view state and read as empty strings when unset.
                object val = ViewState["CssFile"];
                if (val != null)
                {
                    return val.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set { ViewState["CssFile"] = value; }
        }

        public string CssFileFullPath
        {
            get
            {
                object val = ViewState["CssFileFullPath"];
                if (val != null)
                {
                    return val.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set { ViewState["CssFileFullPath"] = value; }
        }
    }
}
