/*
 * Adds or edits a role's name and description. Page_Load sets flag to 1 when a RoleID is given. On
 * the first request in edit mode it fills the text boxes and keeps the role's StateFlag and stored
 * name in ViewState. btnSubmit_Click encodes and cleans the input, then calls Role.AddRole with
 * state 1 or Role.UpdateRole with the kept state and old name.
 */
using System;
using System.Data;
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
using Evvilio.CN.SysMembership.WebComponents;

namespace Evvilio.CN.SysMembership.Web
{
    /// <summary>
    /// 角色管理类
    /// </summary>
    public partial class RoleEdit : BasePage
    {

        /// <summary>
        /// 0 means add and 1 means edit; it is set from the query string on every request,
        /// postbacks included.
        /// </summary>
        public int flag = 0;
        int roleID;

        private void Page_Load(object sender, System.EventArgs e)
        {
            #region Get RoleID
            try
            {
                roleID = int.Parse(Request.QueryString["RoleID"]);
            }
            catch
            {
                roleID = -1;
            }
            #endregion

            #region Get Operation Type
            if (roleID != -1)
            {
                flag = 1;
            }
            #endregion

            #region Init Page
            if (!Page.IsPostBack)
            {
                if (flag == 1)
                {
                    DataRow dr = Role.GetRoleRow(roleID);
                    if (dr == null)
                    {
                        JsHelper.Alert_Back("该记录不存在或已经删除!");
                        Response.End();
                    }

                    this.txtRoleName.Text = Server.HtmlDecode(dr["RoleName"].ToString());
                    this.txtRoleDesc.Text = Server.HtmlDecode(dr["RoleDesc"].ToString());
                    // For the role named 系统管理员 only the description can be changed here; its name
                    // box is locked.
                    if (txtRoleName.Text == "系统管理员")
                    {
                        txtRoleName.Enabled = false;
                    }

                    // The form has no state control, so the stored StateFlag is kept for the
                    // update and cast back to int in btnSubmit_Click; the stored name goes along
                    // as the old name.
                    ViewState["RoleStateFlag"] = dr["StateFlag"];
                    ViewState["RoleName"] = dr["RoleName"].ToString();
                }
            }
            #endregion

            #region 加载页面标题栏
            if (flag == 0)
            {
                CurrLocation1.InnerText += "/添加角色";
                lblOperation.Text = "添加角色";
            }
            else
            {
                CurrLocation1.InnerText += "/编辑角色";
                lblOperation.Text = "编辑角色";
            }
            #endregion
        }

        #region 保存&取消
        public void btnSubmit_Click(object sender, System.EventArgs e)
        {
            if (!Page.IsValid)
            {
                JsHelper.Alert(this.Page, "表单数据未通过校验！");
                return;
            }

            // After encoding, "|" is dropped and "," becomes a full-width comma. Example: a|b,c
            // becomes ab，c.
            string roleName = Server.HtmlEncode(txtRoleName.Text.Trim()).Replace("|", "").Replace(",", "，"); ;
            string roleDesc = Server.HtmlEncode(this.txtRoleDesc.Text.Trim());
            // New roles always start with state 1; in edit mode this is replaced by the kept
            // value.
            int stateFlag = 1;
            try
            {
                string errorInfo = string.Empty;
                if (flag == 0)
                {
                    if (Role.AddRole(roleName, roleDesc, stateFlag, ref errorInfo))
                    {
                        // Redirects to this page without the query string, so it reopens as an
                        // empty add form.
                        JsHelper.Alert_Redirect("添加成功!", Request.CurrentExecutionFilePath);
                    }
                    else
                    {
                        JsHelper.Alert(this.Page, "添加失败："+errorInfo);
                    }
                }
                else
                {
                    stateFlag = (int)ViewState["RoleStateFlag"];
                    string oldRoleName = ViewState["RoleName"].ToString();
                    if (Role.UpdateRole(roleID, roleName, oldRoleName, roleDesc, stateFlag, ref errorInfo))
                    {
                        JsHelper.Alert(this.Page, "保存成功!");
                    }
                    else
                    {
                        JsHelper.Alert(this.Page, "保存失败："+errorInfo);
                    }
                }
            }
            catch (Exception)
            {

                JsHelper.Alert(this.Page,"保存失败!");
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Returns to the role list and ends this request.
            Response.Redirect("RoleEditList.aspx", true);
        }
        #endregion
    }
}
