/*
 * Adds or edits one menu-type privilege in a module. Page_Load reads ModuleID and PrivilegeID on
 * every request and sets flag to 1 (edit) when PrivilegeID is positive. On the first request
 * InitPage fills the parent dropdown through the recursive LoadPrivilegeTree and, in edit mode,
 * copies the stored row into the controls and ViewState. btnSubmit_Click reads the controls back
 * and calls Privilege.UpdatePrivilege or Privilege.AddPrivilege with PrivilegeType.Menu. On edit
 * it carries PageURL and BtnID over from ViewState; on add they stay empty.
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
    /// 权限修改类
    /// </summary>
    public partial class PrivilegeEdit : BasePage
    {
        private int moduleID;
        private int privilegeID;
        /// <summary>
        /// 0 means add and 1 means edit; it is recomputed from the query string on each request
        /// rather than kept in ViewState.
        /// </summary>
        private int flag = 0;

        private void Page_Load(object sender, System.EventArgs e)
        {
            #region Get ModuleID
            try
            {
                // On a missing or bad ModuleID, moduleID stays 0, the label asks for a module and
                // submit is disabled.
                moduleID = int.Parse(Request.QueryString["ModuleID"]);
                lblSysModule.Text = Module.GetModuleNameByID(moduleID);
            }
            catch
            {
                lblSysModule.Text = "<font color='red'>请选择一个系统模块！</font>";
                btnSubmit.Enabled = false;
            }
            #endregion

            #region Get PrivilegeID
            try
            {
                privilegeID = int.Parse(Request.QueryString["PrivilegeID"]);
            }
            catch
            {
                // -1 marks no PrivilegeID; zero or negative values also leave the page in add
                // mode.
                privilegeID = -1;
            }
            if (privilegeID > 0)
            {
                flag = 1;
            }
            if (flag == 1)
            {
                this.CurrLocation1.InnerText += "/编辑权限";
                lblOperation.Text = "编辑权限";
                // The row holding rbnOprOption is hidden in edit mode, since that choice is read
                // only on the add path.
                trOprOption.Visible = false;
            }
            else
            {
                this.CurrLocation1.InnerText += "/添加权限";
            }
            #endregion

            #region Init Page
            if (!Page.IsPostBack)
            {
                InitPage();
            }
            #endregion
        }

        /// <summary>
        /// 初始化页面数据
        /// </summary>
        private void InitPage()
        {
            // The tree is loaded first and the root option is inserted at index 0 afterwards, so
            // 根权限 (value 0) heads the list above the depth-first items.
            LoadPrivilegeTree(0);
            ddlPrivilegeList.Items.Insert(0, new ListItem("根权限", "0"));

            lblActType.Text = "<span style='font-size:16px;font-family:微软雅黑;font-weight:bold;'>添加</span>  新权限";
            btnSubmit.Text = " 提交 ";

            if (flag > 0)
            {
                DataRow dr = Privilege.GetPrivilegeRow(privilegeID);
                if (dr == null)
                {
                    JsHelper.Alert_Back("该记录不存在或已经删除！");
                    Response.End();
                }

                try
                {
                    ddlPrivilegeList.ClearSelection();
                    // FindByValue returns null when the parent is not listed, and setting Selected
                    // on it throws into the catch below.
                    ddlPrivilegeList.Items.FindByValue(dr["ParentID"].ToString()).Selected = true;
                }
                catch
                {
                    // A parent left out of the list (e.g. disabled) is added, so that a save keeps it.
                    string parentID = dr["ParentID"].ToString();
                    DataRow parentRow = Privilege.GetPrivilegeRow(int.Parse(parentID));
                    // When the parent row itself is gone, its raw ID is shown as the text; the
                    // added item goes at the end without indentation.
                    ddlPrivilegeList.Items.Add(new ListItem(parentRow == null ? parentID : parentRow["PrivilegeName"].ToString(), parentID));
                    ddlPrivilegeList.SelectedValue = parentID;
                }

                // Decoding reverses the HtmlEncode applied in btnSubmit_Click, so the text boxes
                // show what the user typed.
                txtPrivilegeName.Text = Server.HtmlDecode(dr["PrivilegeName"].ToString());
                txtPrivilegeDesc.Text = Server.HtmlDecode(dr["PrivilegeDesc"].ToString());

                txtDefaultPageURL.Text = dr["DefaultPageURL"].ToString();
                txtIcon.Text = dr["Icon"].ToString();
                txtGroupNum.Text = dr["GroupNum"].ToString();

                // A stored value that matches no option throws inside FindByValue(...).Selected
                // and is ignored; after ClearSelection the list falls back to its first item.
                try
                {
                    ddlState.ClearSelection();
                    ddlState.Items.FindByValue(dr["StateFlag"].ToString()).Selected = true;
                }
                catch { }
                try
                {
                    ddlPrivType.ClearSelection();
                    ddlPrivType.Items.FindByValue(dr["IsDevPriv"].ToString()).Selected = true;
                }
                catch { }
                try
                {
                    ddlTarget.ClearSelection();
                    ddlTarget.Items.FindByValue(dr["Target"].ToString()).Selected = true;
                }
                catch { }

                // PageURL and BtnID have no controls on this form; btnSubmit_Click reads them back
                // so an update passes them on unchanged.
                ViewState["PageURL"] = dr["PageURL"].ToString();
                ViewState["BtnID"] = dr["BtnID"].ToString();
                ViewState["DefaultPageURL"] = dr["DefaultPageURL"].ToString();
                ViewState["StateFlag"] = dr["StateFlag"];
                ViewState["Icon"] = dr["Icon"];
                ViewState["GroupNum"] = dr["GroupNum"];
                ViewState["IsDevPriv"] = dr["IsDevPriv"];

                lblActType.Text = "<span style='font-size:16px;font-family:微软雅黑;font-weight:bold;'>修改</span>  权限";
                btnSubmit.Text = " 保存 ";
            }
        }

        /// <summary>
        /// 递归加载权限树
        /// </summary>
        /// <param name="parentID"></param>
        private void LoadPrivilegeTree(int parentID)
        {
            // Runs one query per level for enabled Menu rows of this module under parentID,
            // appending each row and then recursing into it, so children directly follow their
            // parent. A disabled menu is left out together with its whole subtree, which is how an
            // edited privilege's parent can be missing from the list.
            DataTable privilegeList = Privilege.GetPrivilegeDataList("WHERE ModuleID=" + moduleID.ToString() + " AND ParentID=" + parentID + " AND PrivilegeType=" + (int)Privilege.PrivilegeType.Menu + " AND StateFlag=" + (int)Privilege.StateFlag.Enable);
            int count = privilegeList.Rows.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    DataRow dr = privilegeList.Rows[i];

                    ListItem item = new ListItem();
                    item.Text = FormatDropDownItemText(dr["PrivilegeName"].ToString(), (int)dr["PrivilegeDepth"]);
                    item.Value = dr["PrivilegeID"].ToString();
                    ddlPrivilegeList.Items.Add(item);

                    LoadPrivilegeTree(int.Parse(dr["PrivilegeID"].ToString()));
                }
            }
        }

        /// <summary>
        /// 格式化 DropDownList 项目前面的名称
        /// </summary>
        /// <param name="itemText"></param>
        /// <returns></returns>
        private string FormatDropDownItemText(string itemText, int depth)
        {
            // Indents by two full-width spaces per depth level plus two more, so even depth 0 sits
            // right of the root option. Example: depth 1 gives four full-width spaces before the
            // name; depth 0 or below gives two.
            string itemTextPre = string.Empty;
            for (int i = 0; i < depth; i++)
            {
                itemTextPre += "　　";
            }
            itemText = itemTextPre + "　　" + itemText;
            return itemText;
        }

        #region 保存&取消

        public void btnSubmit_Click(object sender, System.EventArgs e)
        {
            string privilegeName = Server.HtmlEncode(this.txtPrivilegeName.Text.Trim());
            string privilegeDesc = Server.HtmlEncode(this.txtPrivilegeDesc.Text.Trim());
            int parentID = int.Parse(this.ddlPrivilegeList.SelectedValue);
            string pageURL = string.Empty;
            string btnID = string.Empty;
            string defaultPageURL = txtDefaultPageURL.Text.Trim();
            string target = ddlTarget.SelectedValue;
            int stateFlag = int.Parse(ddlState.SelectedValue);
            string icon = txtIcon.Text.Trim();
            string groupNum = txtGroupNum.Text.Trim();
            string isDevPriv = ddlPrivType.SelectedValue;
            try
            {
                // Only checks that the group number parses; it is still passed on as text.
                // Example: "abc" or an empty box becomes "1", while "3" is kept.
                int.Parse(groupNum);
            }
            catch
            {
                groupNum = "1";
            }
            try
            {
                if (flag > 0)
                {
                    pageURL = ViewState["PageURL"].ToString();
                    btnID = ViewState["BtnID"].ToString();
                    string errorInfo = string.Empty;
                    if (!Privilege.UpdatePrivilege(moduleID, privilegeID, parentID, privilegeName, privilegeDesc, pageURL, btnID,
                        Privilege.PrivilegeType.Menu, defaultPageURL, target, stateFlag, icon, groupNum, isDevPriv, ref errorInfo))
                    {
                        // Failures stay on the form with the message inline and the cancel button
                        // hidden; the early return skips the redirect.
                        this.lblResult.Text = "<font color='red'>操作失败！" + errorInfo + "</font>";
                        btnCancel.Visible = false;
                        return;
                    }

                    JsHelper.Alert_Redirect("保存成功！", "PrivilegeList.aspx?ModuleID=" + moduleID.ToString());
                }
                else
                {
                    string errorInfo = string.Empty;
                    if (!Privilege.AddPrivilege(moduleID, parentID, privilegeName, privilegeDesc, pageURL, btnID,
                        Privilege.PrivilegeType.Menu, defaultPageURL, target, stateFlag, icon, groupNum, isDevPriv, ref errorInfo))
                    {
                        this.lblResult.Text = "<font color='red'>操作失败！" + errorInfo + "</font>";
                        btnCancel.Visible = false;
                        return;
                    }

                    // Index 0 returns to the list; any other choice stays on the page, reports
                    // success and clears the fields so another sibling can be added with the same
                    // parent and settings.
                    if (rbnOprOption.SelectedIndex == 0)
                    {
                        JsHelper.Alert_Redirect("添加成功！", "PrivilegeList.aspx?ModuleID=" + moduleID.ToString());
                    }
                    else
                    {
                        this.lblResult.Text = "添加节点权限[" + privilegeName + "]成功！";
                        ResetControls();
                    }
                }
            }
            catch (Exception ex)
            {
                if (flag > 0)
                {
                    JsHelper.Alert_Back("更新失败！" + ex.Message);
                }
                else
                {
                    JsHelper.Alert_Back("添加失败！");
                }
            }
        }
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Returns to the list filtered by moduleID, which is 0 when the query string had none.
            Response.Redirect("PrivilegeList.aspx?ModuleID=" + moduleID.ToString(), true);
        }
        #endregion

        /// <summary>
        /// 重置表单元素
        /// </summary>
        private void ResetControls()
        {
            // Clears only the per-privilege texts; parent, target, state, type, icon and group
            // number stay as chosen for the next add.
            txtPrivilegeName.Text = string.Empty;
            txtPrivilegeDesc.Text = string.Empty;
            txtDefaultPageURL.Text = string.Empty;
        }
    }
}
