// The maker's PRINENOR.Utils helpers that the dev-template pages call, written from their callers;
// VA.Utils is the same set under the other name.
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;

namespace PRINENOR.Utils
{
    public class SecurityHelper
    {
        /// <summary>
        /// Strips what could end a SQL literal or start another statement from a query-string value:
        /// quotes, comment marks and statement separators. Null gives "".
        /// </summary>
        public static string FiltrateSqlInjectionCharacters(string value)
        {
            return value == null ? string.Empty : Regex.Replace(value, @"'|--|;|/\*|\*/", "").Trim();
        }
    }

    public class StringHelper
    {
        public static string HtmlEncode(string value) { return HttpUtility.HtmlEncode(value); }

        public static string HtmlDecode(string value) { return HttpUtility.HtmlDecode(value); }

        public static bool IsNullOrEmpty(string value) { return string.IsNullOrEmpty(value); }
    }

    public class DateHelper
    {
        /// <summary>The date that stands for "no date" (SQL Server's smallest datetime).</summary>
        public static readonly DateTime NULL_DATE = new DateTime(1900, 1, 1);
    }

    public class Control
    {
        /// <summary>Renders a control (with its bound items) to HTML, as a callback answer.</summary>
        public string RenderControl(System.Web.UI.Control control)
        {
            using (var writer = new StringWriter())
            {
                control.RenderControl(new HtmlTextWriter(writer));
                return writer.ToString();
            }
        }
    }

    public class JsHelper2013
    {
        /// <summary>Runs the script in the browser once the page has loaded.</summary>
        public static void ExecClientScript(ClientScriptManager clientScript, System.Web.UI.Page page, string script)
        {
            clientScript.RegisterStartupScript(page.GetType(), Guid.NewGuid().ToString(), script, true);
        }
    }
}

namespace VA.Utils
{
    public class SecurityHelper : PRINENOR.Utils.SecurityHelper { }
    public class StringHelper : PRINENOR.Utils.StringHelper { }
    public class DateHelper : PRINENOR.Utils.DateHelper { }
    public class Control : PRINENOR.Utils.Control { }
    public class JsHelper2013 : PRINENOR.Utils.JsHelper2013 { }
}
