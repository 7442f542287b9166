/*
 * Shows a browser alert with the given text. It either registers a startup script on a Page or
 * writes a script block straight into the current response, optionally followed by going back,
 * closing the window, opening a URL or redirecting.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evvilio.CN.SysMembership.Components.Utils
{
    public class JsHelper
    {
        public static void Alert(Page page, string s)
        {
            // Double quotes are swapped for another character because the message is placed inside
            // a double-quoted JavaScript string.
            s = s.Replace("\"", "‘");
            // Because the type and key are fixed, a second registration during the same request is
            // ignored, so only the first alert appears.
            page.ClientScript.RegisterStartupScript(page.GetType(), "RegMes", "<script>alert(\"" + s + "\")</script>");
        }

        public static void Alert_Back(string s)
        {
            s = s.Replace("\"", "‘");
            HttpContext.Current.Response.Write("<script language=Javascript>alert(\"" + s + "\");window.history.go(-1);</script>");
        }

        public static void Alert_Close(string s)
        {
            s = s.Replace("\"", "‘");
            HttpContext.Current.Response.Write("<script language=Javascript>alert(\"" + s + "\");window.close();</script>");
        }

        public static void Alert_Close_Open(string s, string newWindowUrl)
        {
            s = s.Replace("\"", "‘");
            HttpContext.Current.Response.Write("<script language=Javascript>alert(\"" + s + "\");window.close();window.open('" + newWindowUrl + "');</script>");
        }

        public static void Alert_Redirect(string s, string targetUrl)
        {
            s = s.Replace("\"", "‘");
            HttpContext.Current.Response.Write("<script language=Javascript>alert(\"" + s + "\");window.location.href=\"" + targetUrl + "\";</script>");
        }
    }
}
