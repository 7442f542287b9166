/*
 * Lets the signed-in user change their own password. Page_Load copies the base page's userID into
 * a private field on every request, so the submit handler, which runs on a postback, can use it.
 * On first load it also checks that the user still exists and shows the ID read-only.
 * btnSubmit_Click compares the two new-password entries, passes the old and new password to
 * Components.User.ChangeSelfPassword, and shows either a success alert or the returned error text.
 * The Cancel and Back image buttons both redirect to UserEditList.aspx.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Evvilio.CN.SysMembership.WebComponents;
using Evvilio.CN.SysMembership.Components;
using Evvilio.CN.SysMembership.Components.Model;
using Evvilio.CN.SysMembership.Components.Utils;

namespace Evvilio.CN.SysMembership.Web
{
    public class ChangeSelfPassword : BasePage
    {
        /// <summary>
        /// Set in Page_Load on every request, postbacks included, because btnSubmit_Click reads it
        /// and it is not kept between requests.
        /// </summary>
        private string userID;

        protected HtmlHead Head1;
        protected Literal Literal1;
        protected HtmlForm form1;
        protected Components.Controls.CurrLocation CurrLocation1;
        protected TextBox txtUserID;
        protected RequiredFieldValidator rfvRoleName;
        protected TextBox txtPassword;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected TextBox txtNewPassword;
        protected RequiredFieldValidator RequiredFieldValidator2;
        protected TextBox txtReNewPassword;
        protected RequiredFieldValidator RequiredFieldValidator3;
        protected Button btnSubmit;
        protected Label lblResult;
        protected ValidationSummary ValidationSummary2;

        private void Page_Load(object sender, EventArgs e)
        {
            userID = base.userID;
            if (!Page.IsPostBack)
            {
                UserInfo u = Components.User.GetUserInfo(userID);
                // An empty UserID on the returned UserInfo is treated as "no such user".
                // Response.End then stops the page before the ID box is filled.
                if (String.IsNullOrEmpty(u.UserID))
                {
                    JsHelper.Alert_Back("该用户不存在或已经删除!");
                    Response.End();
                }
                txtUserID.Text = userID;
                // The box is only for display. The submit handler uses the userID field, not
                // txtUserID.Text.
                txtUserID.ReadOnly = true;
            }
        }



        public void btnSubmit_Click(Object sender, EventArgs e)
        {

            string oldPassword = txtPassword.Text.Trim();
            string newPassword = txtNewPassword.Text.Trim();
            string reNewPassword = txtReNewPassword.Text.Trim();

            // The two entries are compared only when the trimmed new password is non-empty. Both
            // are trimmed first, so "abc " and "abc" count as equal.
            if ((newPassword.Length > 0) && (newPassword != reNewPassword))
            {
                JsHelper.Alert(Page, "两次输入的密码不一致!");
                return;
            }

            try
            {
                string errorMsg = string.Empty;
                // errorMsg is passed by ref. When the call returns false, it holds the text shown
                // to the user.
                if(Components.User.ChangeSelfPassword(userID, oldPassword, newPassword, ref errorMsg))
                {
                    JsHelper.Alert(Page, "密码已修改！");
                }
                else
                {
                    JsHelper.Alert(Page, errorMsg);
                }
                
            }
            catch
            {
                // Any exception from the change call becomes one generic failure alert, and its
                // details are not shown.
                JsHelper.Alert(Page, "密码修改失败！");
            }
        }




        /// <summary>
        /// Cancel and Back below both lead to the same list page.
        /// </summary>
        protected void imgBtnCancel_Click(object sender, ImageClickEventArgs e)
        {
            Response.Redirect("UserEditList.aspx");
        }
        protected void imgBtnBack_Click(object sender, ImageClickEventArgs e)
        {
            Response.Redirect("UserEditList.aspx");
        }
    }
}
