/*
 * Picks the page theme from the visitor's "ThemeName" cookie and exposes that theme's folder paths
 * and four colours. CurrentTheme maps the cookie value, ignoring case, to Theme_Default or
 * Theme_Orange, and falls back to Theme_Default for a missing, empty or unknown value. Every read
 * builds a new Theme. Its constructor finds Theme.config next to the current page or one folder
 * up, and takes the four colours from a cached array if one is stored under its key, otherwise
 * from the file. Subclasses only supply ThemeName, which the folder properties append to the
 * App_Themes path.
 */
using System;
using System.Web;
using System.Xml;
using System.Data.SqlClient;
using System.IO;
using System.Web.Caching;

namespace Evvilio.CN.SysMembership.Components.Config
{
    public class ThemeConfig
    {
        /// <summary>
        /// 获得当前用户选择的主题
        /// </summary>
        public static Theme CurrentTheme
        {
            get
            {
                Theme currTheme = null;

                //cookie中的主题名无对应主题时使用Default
                HttpCookie themeNameCookie = HttpContext.Current.Request.Cookies["ThemeName"];
                // Example: a cookie value "ORANGE" gives Theme_Orange, and "blue" gives
                // Theme_Default.
                if (themeNameCookie != null && !string.IsNullOrEmpty(themeNameCookie.Value))
                {

                    if (themeNameCookie.Value.ToLower() == "default")
                    {
                        currTheme = new Theme_Default();
                    }
                    else if (themeNameCookie.Value.ToLower() == "orange")
                    {
                        currTheme = new Theme_Orange();
                    }
                    else
                    {
                        currTheme = new Theme_Default();
                    }
                }

                //如果读不到，则为用户自动选择一个主题，现在默认是Default

                if (currTheme == null)
                {
                    currTheme = new Theme_Default();
                }

                return currTheme;
            }
        }
    }

    public class Theme
    {
        //App_Themes文件夹所在位置
        private string rootFolder = "App_Themes/";

        public Theme()
        {
            //获取有效路径
            string filePath = HttpContext.Current.Server.MapPath("Theme.config");
            // MapPath resolves a relative name against the current request's folder, and only one
            // level up is tried. Prefixing rootFolder with "../" keeps the theme folder URLs
            // relative to the page, e.g. "../App_Themes/Default". If neither file exists, the
            // reader below throws once it starts reading.
            if (!File.Exists(filePath))
            {
                rootFolder = "../" + rootFolder;
                filePath = HttpContext.Current.Server.MapPath("../Theme.config");
            }


            //取CSS信息并设置MainBorderColor,MainBgColor,MainTextColor,CommentTextColor
            string[] values = null;

            HttpContext context = HttpContext.Current;
            string cacheKey = "EVVILIO_CN_SYSMEMBERSHIP_THEMECONFIG";

            if (context.Cache[cacheKey] != null)
            {
                values = (string[])context.Cache[cacheKey];
            }
            else
            {
                values = new string[4];

                // Each colour is matched by element name in lower case, and ReadString takes that
                // element's text. A repeated element overwrites the earlier value.
                XmlTextReader xmlReader = new XmlTextReader(filePath);
                xmlReader.XmlResolver = null;
                xmlReader.MoveToContent(); //跳过一些空元素，如declaration元素
                while (xmlReader.Read())
                {
                    string tempStr = xmlReader.Name.ToLower();

                    if (tempStr == "mainbordercolor" && xmlReader.NodeType == XmlNodeType.Element)
                    {
                        values[0] = xmlReader.ReadString();
                    }

                    if (tempStr == "mainbgcolor" && xmlReader.NodeType == XmlNodeType.Element)
                    {
                        values[1] = xmlReader.ReadString();
                    }

                    if (tempStr == "maintextcolor" && xmlReader.NodeType == XmlNodeType.Element)
                    {
                        values[2] = xmlReader.ReadString();
                    }

                    if (tempStr == "commenttextcolor" && xmlReader.NodeType == XmlNodeType.Element)
                    {
                        values[3] = xmlReader.ReadString();
                    }
                }
                xmlReader.Close();

                //验证数据
                if (string.IsNullOrEmpty(values[0]))
                {
                    // A missing or empty colour stops theme construction with an exception naming
                    // that element. These checks run only on freshly parsed values, not on an
                    // array taken from the cache.
                    throw new Exception("未能读取到有效的[MainBorderColor]值！");
                }
                if (string.IsNullOrEmpty(values[1]))
                {
                    throw new Exception("未能读取到有效的[MainBgColor]值！");
                }
                if (string.IsNullOrEmpty(values[2]))
                {
                    throw new Exception("未能读取到有效的[MainTextColor]值！");
                }
                if (string.IsNullOrEmpty(values[3]))
                {
                    throw new Exception("未能读取到有效的[CommentTextColor]值！");
                }
            }

            //设置属性
            MainBorderColor = values[0];
            MainBgColor = values[1];
            MainTextColor = values[2];
            CommentTextColor = values[3];
        }

        /// <summary>
        /// 主题名
        /// </summary>
        public virtual string ThemeName
        {
            // The base theme has an empty name, so its ThemeFolder is just the App_Themes folder
            // itself.
            get { return string.Empty; }
        }

        /// <summary>
        /// 当前主题主目录
        /// </summary>
        public string ThemeFolder
        {
            // Example: Theme_Default on a page beside Theme.config gives "App_Themes/Default", and
            // StylesheetsFolder then gives "App_Themes/Default/Stylesheets".
            get { return rootFolder + ThemeName; }
        }

        /// <summary>
        /// 当前主题样式表目录
        /// </summary>
        public string StylesheetsFolder
        {
            get { return ThemeFolder + "/Stylesheets"; }
        }

        /// <summary>
        /// 当前主题图片目录
        /// </summary>
        public string ImagesFolder
        {
            get { return ThemeFolder + "/Images"; }
        }

        public virtual string MainBgColor { get;  set; }

        public virtual string MainBorderColor { get; set; }

        public virtual string MainTextColor { get; set; }

        public virtual string CommentTextColor { get;  set; }
    }

    public class Theme_Default : Theme
    {
        public override string ThemeName
        {
            get
            {
                return "Default";
            }
        }
    }

    public class Theme_Orange : Theme
    {
        /// <summary>
        /// 橙色
        /// </summary>
        public override string ThemeName
        {
            get
            {
                return "Orange";
            }
        }
    }
}
