/*
 * Edits four site colors and writes them both to Theme.config and into a generated stylesheet.
 * Page_Load shows the current AppTheme values on the first request. btnSubmit_Click passes the
 * typed values and btnReset_Click passes fixed defaults to UpdateTheme. UpdateTheme validates all
 * four values with IsColorValue, updates the matching elements under ThemeConfig in the XML file,
 * then rebuilds common.css from template.css by replacing placeholders. Both handlers redirect to
 * this page on success and show the error in lblResult otherwise.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Evvilio.CN.SysMembership.Components;
using Evvilio.CN.SysMembership.Components.Utils;
using System.Data.SqlClient;
using Evvilio.CN.SysMembership.Components.Controls;
using System.Xml;
using System.Text.RegularExpressions;
using Evvilio.CN.SysMembership.WebComponents;


namespace Evvilio.CN.SysMembership.Web
{
    /// <summary>
    /// 修改主题设置窗体类
    /// </summary>
    public partial class ThemeConfig : BasePage
    {
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                txtMainTextColor.Text = AppTheme.MainTextColor;
                txtMainBgColor.Text = AppTheme.MainBgColor;
                txtMainBorderColor.Text = AppTheme.MainBorderColor;
                txtCommentTextColor.Text = AppTheme.CommentTextColor;
            }
        }

        #region 保存&取消
        public void btnSubmit_Click(object sender, System.EventArgs e)
        {
            // ThreadAbortException is caught separately so it never reaches lblResult; the runtime
            // raises it again at the end of that catch.
            try
            {
                string mainTextColor = txtMainTextColor.Text.Trim();
                string mainBorderColor = txtMainBorderColor.Text.Trim();
                string mainBgColor = txtMainBgColor.Text.Trim();
                string commentTextColor = txtCommentTextColor.Text.Trim();

                string errorInfo =null;
                if (UpdateTheme(mainTextColor, mainBorderColor, mainBgColor, commentTextColor, ref errorInfo))
                {
                    JsHelper.Alert_Redirect("已保存！", Request.CurrentExecutionFilePath);
                }
                else
                {
                    // Turns a failed update into an exception so the single catch below reports
                    // errorInfo.
                    throw new Exception(errorInfo);
                }
            }
            catch (System.Threading.ThreadAbortException)
            { }
            catch (Exception ex)
            {
                lblResult.Text = "<br /><font color='red'>保存失败！" + ex.Message + "</font>";
            }
        }
        public void btnReset_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Fixed defaults written on reset; they go through IsColorValue like user input.
                string mainTextColor = "#000000";
                string mainBorderColor = "#dddddd";
                string mainBgColor = "#f5f5f5";
                string commentTextColor = "#174B73";

                string errorInfo = null;
                if (UpdateTheme(mainTextColor, mainBorderColor, mainBgColor, commentTextColor, ref errorInfo))
                {
                    JsHelper.Alert_Redirect("已恢复默认！", Request.CurrentExecutionFilePath);
                }
                else
                {
                    throw new Exception(errorInfo);
                }
            }
            catch (System.Threading.ThreadAbortException)
            { }
            catch (Exception ex)
            {
                lblResult.Text = "<br /><font color='red'>恢复默认失败！" + ex.Message + "</font>";
            }
        }
        #endregion

        /// <summary>
        /// 更新主题配置
        /// </summary>
        /// <param name="mainTextColor"></param>
        /// <param name="mainBorderColor"></param>
        /// <param name="mainBgColor"></param>
        /// <returns></returns>
        private bool UpdateTheme(string mainTextColor, string mainBorderColor, string mainBgColor, string commentTextColor, ref string errorInfo)
        {
            // All four values are checked before any file is touched; one bad value fails the
            // whole update.
            if (!IsColorValue(mainTextColor) || !IsColorValue(mainBorderColor) || !IsColorValue(mainBgColor) || !IsColorValue(commentTextColor))
            {
                errorInfo = "颜色值格式不正确！";
                return false;
            }

            try
            {
                #region 更新主题配置文件
                // 更新主题配置文件
                string configFile = this.Server.MapPath("Theme.config");
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(configFile);

                string xPath_ThemeConfig = "//ThemeConfig";
                // The first ThemeConfig element anywhere in the file is used; if there is none,
                // xNode is null and the resulting exception becomes errorInfo.
                XmlNode xNode = xmldoc.SelectSingleNode(xPath_ThemeConfig);
                XmlNodeList themeItems = xNode.ChildNodes;
                if (themeItems.Count > 0)
                {
                    foreach (XmlNode item in themeItems)
                    {
                        // Names are matched without regard to case, so MainTextColor and
                        // maintextcolor both update. Other children are left alone, and a value
                        // with no matching element is not stored in the config but still reaches
                        // the CSS.
                        if (item.Name.ToLower() == "maintextcolor")
                        {
                            item.InnerText = mainTextColor;
                        }

                        if (item.Name.ToLower() == "mainbordercolor")
                        {
                            item.InnerText = mainBorderColor;
                        }

                        if (item.Name.ToLower() == "mainbgcolor")
                        {
                            item.InnerText = mainBgColor;
                        }

                        if (item.Name.ToLower() == "commenttextcolor")
                        {
                            item.InnerText = commentTextColor;
                        }
                    }
                }
                // The config is saved before the CSS is built, so a failure in the CSS step
                // returns false with the new colors already in Theme.config.
                xmldoc.Save(configFile);
                #endregion

                #region 更新样式文件
                // 生成样式文件
                string defaultCSSPath = Server.MapPath("App_Themes/Default/Stylesheets/template.css");
                string cssPath = Server.MapPath("App_Themes/Default/Stylesheets/common.css");
                // template.css is left unchanged; every occurrence of each placeholder is replaced
                // in a copy that overwrites common.css.
                string content = FSHelper.ReadFile(defaultCSSPath, "utf-8");
                string content_ret = content;
                content_ret = content_ret.Replace("{MainTextColor}", mainTextColor);
                content_ret = content_ret.Replace("{MainBorderColor}", mainBorderColor);
                content_ret = content_ret.Replace("{MainBgColor}", mainBgColor);
                content_ret = content_ret.Replace("{CommentTextColor}", commentTextColor);
                FSHelper.WriteFile(cssPath, content_ret, "utf-8");
                #endregion

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 判断是否为 CSS 颜色值（名称、#十六进制、rgb()/rgba()/hsl() 等）
        /// </summary>
        private static bool IsColorValue(string value)
        {
            // Allows only #, letters, digits, parentheses, commas, dots, percent signs and spaces.
            // "#174B73" and "rgb(1, 2, 3)" pass, while "red;" fails on the semicolon. Because the
            // pattern uses *, an empty string also matches.
            return value != null && Regex.IsMatch(value, @"^[#A-Za-z0-9(),.% ]*$");
        }
    }
}
