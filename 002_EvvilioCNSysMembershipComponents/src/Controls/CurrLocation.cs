/*
 * Writes the current-location box at the top of a page. Content is chosen by precedence: InnerHTML
 * if set, written as is; otherwise InnerText after a fixed label; otherwise the control's own
 * child content. ParseChildren(false) turns markup between the tags into child controls, which
 * base.Render outputs. All three properties live in view state and read as empty strings when
 * unset. Height decides whether a height style is added.
 */
using System;
using System.Web.UI;
using System.ComponentModel;

namespace Evvilio.CN.SysMembership.Components.Controls
{
    /// <summary>
    /// 绘制当前页显示在页面上部的当前位置信息（一般和地图合用）。CustomControl
    /// </summary>
    [DefaultProperty("InnerHTML")]
    [ParseChildren(false)]
    [PersistChildren(true)]
    [ToolboxData("<{0}:CurrLocation runat=server />")]
    [Designer("System.Web.UI.Design.WebControls.PreviewControlDesigner, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public class CurrLocation : Control
    {
        /// <summary>
        /// InnerHTML is written without encoding, so it must already be the intended markup;
        /// InnerText is likewise written without encoding after the label.
        /// </summary>
        protected override void Render(HtmlTextWriter output)
        {
            if (!string.IsNullOrEmpty(InnerHTML))
            {
                output.WriteLine("<div class=\"currLocation\">");
                output.Write(InnerHTML);
                output.WriteLine("</div>");
            }
            else
            {
                if (!string.IsNullOrEmpty(InnerText))
                {
                    // With no height the text sits in a paragraph; with one, a padded bold div of
                    // that height replaces it. Example: Height "30" gives height:30px.
                    if(string.IsNullOrEmpty(Height))
                    {
                        output.WriteLine("<div class=\"currLocation\">");
                        output.WriteLine("<p>");

                        output.WriteLine("    当前位置：" + InnerText);

                        output.WriteLine("</p>");
                        output.WriteLine("</div>");
                    }
                    else
                    {
                        output.WriteLine("<div class=\"currLocation\">");
                        output.WriteLine("<div style='padding:5px;padding-top:7px;height:" + Height + ";font-weight:bold;color:;'>");

                        output.WriteLine("    当前位置：" + InnerText);

                        output.WriteLine("</div>");
                        output.WriteLine("</div>");
                    }
                }
                else
                {
                    // Child-content path: the optional height goes on the outer div itself, not on
                    // an inner one.
                    if (string.IsNullOrEmpty(Height))
                    {
                        output.WriteLine("<div class=\"currLocation\">");
                        base.Render(output);
                        output.WriteLine("</div>");
                    }
                    else
                    {
                        output.WriteLine("<div class=\"currLocation\" style='height:" + Height + ";'>");
                        base.Render(output);
                        output.WriteLine("</div>");
                    }
                }
            }
        }

        /// <summary>
        /// 属性：高度
        /// </summary>
        public string Height
        {
            get
            {
                // Unset returns an empty string, which Render treats as no height.
                object val = ViewState["Height"];
                if (val == null)
                {
                    return string.Empty;
                }
                // A bare number gets "px" added, so "30" becomes "30px"; "2em", "50%" or "" stay
                // as they are.
                double number;
                // Parsing uses the invariant culture, so "1.5" counts as a number on any server
                // locale and becomes "1.5px".
                if (double.TryParse(val.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
                {
                    return val.ToString() + "px";
                }
                return val.ToString();
            }
            set { ViewState["Height"] = value; }
        }


        /// <summary>
        /// 属性：文本
        /// </summary>
        public string InnerHTML
        {
            get
            {
                // Stored as given; the getter only maps a missing entry to an empty string.
                object val = ViewState["InnerHTML"];
                if (val != null)
                {
                    return val.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set { ViewState["InnerHTML"] = value; }
        }

        /// <summary>
        /// 属性：文本
        /// </summary>
        public string InnerText
        {
            get
            {
                // Same storage as InnerHTML, but Render writes this value after the location
                // label.
                object val = ViewState["InnerText"];
                if (val != null)
                {
                    return val.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set { ViewState["InnerText"] = value; }
        }
    }
}
