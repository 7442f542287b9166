/*
 * Deletes one privilege and then sends the browser on. Page_Load refuses any request that is not a
 * POST. It parses PrivilegeID from the query string, using -1 when the value is missing or not a
 * number, and calls Components.Privilege.DeletePrivilege. It then redirects to ReturnURL when
 * IsLocalUrl accepts that value, and to the application root otherwise.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Evvilio.CN.SysMembership.WebComponents;
using Evvilio.CN.SysMembership.Components.Model;
using Evvilio.CN.SysMembership.Components.Utils;

namespace Evvilio.CN.SysMembership.Web
{
    public class DelPrivilege : BasePage
    {
        int privilegeID;
        private void Page_Load(object sender, EventArgs e)
        {
            // The trees post to this page; a plain GET deletes nothing.
            if (Request.HttpMethod != "POST")
            {
                JsHelper.Alert_Back("请从权限树删除！");
                Response.End();
            }
            try
            {
                // A missing parameter makes int.Parse throw on null, and a non-number throws a
                // format error. Both cases land in the catch below.
                privilegeID = int.Parse(Request.QueryString["PrivilegeID"]);
            }
            catch
            {
                privilegeID = -1;
            }
            try
            {
                Components.Privilege.DeletePrivilege(privilegeID);
            }
            catch
            {
                JsHelper.Alert_Back("删除失败！");
            }

            string returnUrl = Request.QueryString["ReturnURL"];
            if (returnUrl != null)
            {
                // ReturnURL carries '|' in place of '&' so that its own query string survives
                // inside this page's query string. For example, "List.aspx?A=1|B=2" becomes
                // "List.aspx?A=1&B=2".
                returnUrl = returnUrl.Replace("|", "&");
            }
            if (IsLocalUrl(returnUrl))
            {
                Response.Redirect(returnUrl, true);
            }
            else
            {
                Response.Redirect("~/", true);
            }

        }

        /// <summary>
        /// Accepts only relative targets. It rejects null or empty input, any control character or
        /// backslash, a leading "//", and any ':' that appears before the first '/', '?' or '#'.
        /// For example, "Tree.aspx?x=a:b" passes because its colon comes after '?', while
        /// "javascript:x" fails.
        /// </summary>
        private static bool IsLocalUrl(string url)
        {
            if (String.IsNullOrEmpty(url))
            {
                return false;
            }
            foreach (char c in url)
            {
                if (Char.IsControl(c) || c == '\\')
                {
                    return false;
                }
            }
            if (url.StartsWith("//"))
            {
                return false;
            }
            int end = url.IndexOfAny(new char[] { '/', '?', '#' });
            string head = end < 0 ? url : url.Substring(0, end);
            return head.IndexOf(':') < 0;

        }
    }
}
