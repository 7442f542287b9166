global using Employee = PRINENOR.Modules.DevTemplate.Core.Business.Employee;
// The maker's PRINENOR.FX.WebBase admin base pages that the dev-template pages derive from, written
// from their callers; VA.FX.WebBase is the same set under the other name. They keep the membership's
// sign-in: a visitor whom API.Passport doesn't know is sent to the membership's sign-in page.
using System;
using System.Web;
using System.Web.UI;
using Evvilio.CN.SysMembership;

namespace PRINENOR.FX.WebBase
{
    /// <summary>The request's query string, read as the pages need it.</summary>
    public class WebContext
    {
        /// <summary>The named query-string value as an int, or -1 when it is missing or not a number.</summary>
        public int GetIntFromQueryString(string name)
        {
            return int.TryParse(HttpContext.Current.Request.QueryString[name], out int value) ? value : -1;
        }
    }

    public class BasePage_Admin : Page
    {
        protected WebContext context = new WebContext();
        protected string userID, employeeNo, userRoleString;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (!API.Passport.Authenticate(ref userID, ref employeeNo, ref userRoleString))
            {
                Response.Redirect("/Login.aspx?ReturnUrl=" + HttpUtility.UrlEncode(Request.RawUrl), false);
                Response.End();
            }
        }
    }

    public class BasePage_Admin_EditList : BasePage_Admin
    {
        public int pageSize = 10;
    }

    public class BasePage_Admin_Edit : BasePage_Admin
    {
        /// <summary>flag is 0 when adding and 1 when editing.</summary>
        protected string GetSudMsg(int flag, string name)
        {
            return (flag == 0 ? "添加" : "修改") + "[" + name + "]成功！";
        }

        protected string GetErrorMsg(int flag, string message)
        {
            return (flag == 0 ? "添加" : "修改") + "失败：" + message;
        }
    }
}

namespace VA.FX.WebBase
{
    public class BasePage_Admin : PRINENOR.FX.WebBase.BasePage_Admin { }
    public class BasePage_Admin_Edit : PRINENOR.FX.WebBase.BasePage_Admin_Edit { }
    public class BasePage_Admin_EditList : PRINENOR.FX.WebBase.BasePage_Admin_EditList { }
}
