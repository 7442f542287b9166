/*
 * Adds or edits one page-type or button-type privilege under a parent privilege of a module.
 * Page_Load reads the required ModuleID and ParentID, plus an optional PrivilegeID whose positive
 * value switches to edit mode. On the first request, InitPage puts the parent into the parent
 * dropdown. In edit mode it also copies the stored record into the controls and keeps
 * DefaultPageURL and GroupNum in view state for the save. Changing the type radio list refills the
 * dropdown, and btnSubmit_Click saves through Privilege.AddPrivilege or UpdatePrivilege, rebuilds
 * the dropdown and can reload the tree in the parent frame.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evvilio.CN.SysMembership.Components;
using Evvilio.CN.SysMembership.Components.Controls;
using Evvilio.CN.SysMembership.Components.Utils;
using Evvilio.CN.SysMembership.WebComponents;

namespace Evvilio.CN.SysMembership.Web
{
    /// <summary>
    /// SubPrivilegeEdit 的摘要说明。
    /// </summary>
    public class SubPrivilegeEdit : BasePage
    {
        /// <summary>
        /// These values are read from the query string on every request, because page fields do not
        /// survive between requests.
        /// </summary>
        private int moduleID;
        private int parentID;
        private int privilegeID;
        /// <summary>
        /// 0 means add and 1 means edit. It is set only when PrivilegeID parses to a value above 0,
        /// so a missing, invalid, zero or negative id means add.
        /// </summary>
        private int flag;

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Label lblActType;
        protected RadioButtonList rbnPrivilegeType;
        protected Label lblParentPrivDesc;
        protected DropDownList ddlPrivilegeList;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected TextBox txtPrivilegeName;
        protected RequiredFieldValidator rfvPrivilegeNamee;
        protected TextBox txtPrivilegeDesc;
        protected System.Web.UI.HtmlControls.HtmlTableRow trPageURL;
        protected TextBox txtPageURL;
        protected RequiredFieldValidator RequiredFieldValidator2;
        protected System.Web.UI.HtmlControls.HtmlTableRow tr3;
        protected DropDownList ddlState;
        protected System.Web.UI.HtmlControls.HtmlTableRow tr4;
        protected DropDownList ddlPrivType;
        protected System.Web.UI.HtmlControls.HtmlTableRow trBtnID;
        protected TextBox txtBtnID;
        protected RequiredFieldValidator RequiredFieldValidator3;
        protected CheckBox chkRefreshTree;
        protected Button btnSubmit;
        protected Button btnCancel;
        protected Label lblResult;
        protected ValidationSummary ValidationSummary1;

        private void Page_Load(object sender, EventArgs e)
        {
            // ModuleID and ParentID are required: a missing or non-numeric value writes an error
            // block and Response.End stops the request. PrivilegeID is optional and falls back to
            // -1.
            try
            {
                moduleID = int.Parse(Request.QueryString["ModuleID"]);
            }
            catch
            {
                Response.Write("<div style='padding:5px;border:solid 1px #cccccc;background-color:#f5f5f5;font-size:14px;'>参数[ModuleID]传递错误！</font>");
                Response.End();
            }

            try
            {
                parentID = int.Parse(Request.QueryString["ParentID"]);
            }
            catch
            {
                Response.Write("<div style='padding:5px;border:solid 1px #cccccc;background-color:#f5f5f5;font-size:14px;'>参数[ParentID]传递错误！</font>");
                Response.End();
            }

            try
            {
                privilegeID = int.Parse(Request.QueryString["PrivilegeID"]);
            }
            catch
            {
                privilegeID = -1;
            }

            if (privilegeID > 0)
            {
                flag = 1;	//修改
            }

            // Controls are filled only on the first request, so postback handlers work with the
            // values the user submitted.
            if (!Page.IsPostBack)
            {
                InitPage();
            }
        }

        private void InitPage()
        {
            // The dropdown starts with only the parent, at index 0. ParentID must name an existing
            // privilege, because its row's columns are read directly.
            DataRow parentRow = Privilege.GetPrivilegeRow(parentID);
            ListItem myItem = new ListItem();
            myItem.Text = parentRow["PrivilegeName"].ToString();
            myItem.Value = parentRow["PrivilegeID"].ToString();
            ddlPrivilegeList.Items.Insert(0, myItem);

            lblActType.Text = "<span style='font-size:16px;font-family:微软雅黑;font-weight:bold;'>添加</span>  新权限";
            btnSubmit.Text = " 提交 ";
            // These defaults are for add mode. The edit branch below replaces the heading and
            // button text and shows Cancel.
            btnCancel.Visible = false;

            trPageURL.Visible = false;
            trBtnID.Visible = false;

            if (flag > 0)
            {
                DataRow myRow = Privilege.GetPrivilegeRow(privilegeID);
                // A missing record sends an alert-and-back script and ends the request before any
                // control is filled.
                if (myRow == null)
                {
                    JsHelper.Alert_Back("该记录不存在或已经删除！");
                    Response.End();
                }

                // FindByValue returns null when no item has the value, and the
                // NullReferenceException that follows is swallowed, leaving the selection cleared.
                // The dropdown holds only the parent here, so a match happens only when the stored
                // ParentID equals the page's ParentID.
                try
                {
                    ddlPrivilegeList.ClearSelection();
                    ddlPrivilegeList.Items.FindByValue(myRow["ParentID"].ToString()).Selected = true;
                }
                catch
                { }

                try
                {
                    rbnPrivilegeType.ClearSelection();
                    rbnPrivilegeType.Items.FindByValue(myRow["PrivilegeType"].ToString()).Selected = true;
                }
                catch
                { }

                // btnSubmit_Click stores the name and description HTML-encoded, so they are
                // decoded for editing. For example, stored "A&amp;B" shows as "A&B" and is encoded
                // again on save.
                this.txtPrivilegeName.Text = Server.HtmlDecode(myRow["PrivilegeName"].ToString());
                this.txtPrivilegeDesc.Text = Server.HtmlDecode(myRow["PrivilegeDesc"].ToString());
                this.txtPageURL.Text = myRow["PageURL"].ToString();
                this.txtBtnID.Text = myRow["BtnID"].ToString();

                try
                {
                    ddlState.ClearSelection();
                    ddlState.Items.FindByValue(myRow["StateFlag"].ToString()).Selected = true;
                }
                catch
                { }

                try
                {
                    ddlPrivType.ClearSelection();
                    ddlPrivType.Items.FindByValue(myRow["IsDevPriv"].ToString()).Selected = true;
                }
                catch
                { }

                // DefaultPageURL and GroupNum have no input controls. They are kept in view state
                // so an update can send the stored DefaultPageURL and GroupNum back unchanged.
                this.ViewState["DefaultPageURL"] = myRow["DefaultPageURL"].ToString();
                this.ViewState["GroupNum"] = myRow["GroupNum"];

                lblActType.Text = "<span style='font-size:16px;font-family:微软雅黑;font-weight:bold;'>修改</span>  权限";
                btnSubmit.Text = " 保存 ";
                btnCancel.Visible = true;
            }

            // Row visibility follows the radio selection. Index 0 (page) shows the URL row and
            // index 1 (button) shows the button-id row; with nothing selected, both stay hidden.
            if (rbnPrivilegeType.SelectedIndex == 0)
            {
                trPageURL.Visible = true;
            }

            if (rbnPrivilegeType.SelectedIndex == 1)
            {
                trBtnID.Visible = true;
            }
        }

        /// <summary>
        /// Fills ddlPrivilegeList depth-first with the module's Normal-state page and button
        /// privileges below parentID. Each child comes right after its parent, one level deeper.
        /// Only items that pass the filter are searched further, so a stopped privilege hides its
        /// subtree.
        /// </summary>
        private void LoadPrivilegeTree(int parentID, int spaceCnt)
        {
            DataTable dt = Privilege.GetPrivilegeDataList(
                "WHERE ModuleID=" + moduleID.ToString()
                + " AND ParentID=" + parentID
                + " AND (PrivilegeType="
                + ((int)Privilege.PrivilegeType.Page).ToString("d")
                + " OR PrivilegeType="
                + ((int)Privilege.PrivilegeType.Btn).ToString("d")
                + ")  AND StateFlag="
                + ((int)Privilege.StateFlag.Normal).ToString("d")
                );
            int cnt = dt.Rows.Count;
            if (cnt > 0)
            {
                for (int i = 0; i < cnt; i++)
                {
                    DataRow myRow = dt.Rows[i];

                    ListItem myItem = new ListItem();
                    myItem.Text = FormatDropDownItemText(myRow["PrivilegeName"].ToString(), spaceCnt);
                    myItem.Value = myRow["PrivilegeID"].ToString();
                    ddlPrivilegeList.Items.Add(myItem);

                    int newSpaceCnt = spaceCnt + 1;
                    LoadPrivilegeTree(int.Parse(myRow["PrivilegeID"].ToString()), newSpaceCnt);
                }
            }
        }

        #region 方法定义

        /// <summary>
        /// Depth d gives 2·(d+1) full-width spaces before the text: two at depth 0 and four at
        /// depth 1.
        /// </summary>
        private string FormatDropDownItemText(string itemText, int depth)
        {
            string sSpace = string.Empty;

            for (int i = 0; i < depth; i++)
            {
                sSpace += "　　";
            }

            itemText = sSpace + "　　" + itemText;

            return itemText;
        }

        #region 修改父权限

        public void btnSubmit_Click(object sender, EventArgs e)
        {
            // Trimming and HTML-encoding here pair with the decode in InitPage.
            string privilegeName = Server.HtmlEncode(this.txtPrivilegeName.Text.Trim());
            string privilegeDesc = Server.HtmlEncode(this.txtPrivilegeDesc.Text.Trim());
            // The selected value becomes the saved ParentID, whatever the dropdown holds now: the
            // parent alone, a page list after a type change, or the reloaded tree.
            int newParentID = int.Parse(ddlPrivilegeList.SelectedValue);

            Privilege.PrivilegeType privType = Privilege.PrivilegeType.Page;
            string pageURL = string.Empty;
            string notAllowPageURL = string.Empty;
            string btnID = string.Empty;
            // Page is the default type. Index 0 keeps it and takes the URL, and index 1 switches
            // to Btn and takes the button id. Only the chosen type's field is sent; the other
            // stays empty.
            if (rbnPrivilegeType.SelectedIndex == 0)
            {
                privType = Privilege.PrivilegeType.Page;
                pageURL = this.txtPageURL.Text.Trim();
            }

            if (rbnPrivilegeType.SelectedIndex == 1)
            {
                privType = Privilege.PrivilegeType.Btn;
                btnID = this.txtBtnID.Text.Trim();
            }

            // For an add, DefaultPageURL and notAllowPageURL are sent empty.
            string defaultPageURL = string.Empty;

            int state = int.Parse(ddlState.SelectedValue);
            // These two go in the call's Icon and GroupNum places: a new privilege gets group "1",
            // an update keeps the stored group (below).
            string groupNum = "";
            string orderID = "1";

            string isDevPriv = ddlPrivType.SelectedValue;

            try
            {
                // An edit sends back the DefaultPageURL and GroupNum that InitPage stored in view
                // state. If they are absent, ToString throws and the catch shows the update-failed
                // alert.
                if (flag > 0)
                {
                    //修改
                    defaultPageURL = this.ViewState["DefaultPageURL"].ToString();
                    orderID = this.ViewState["GroupNum"].ToString();

                    string strErr = string.Empty;
                    if (!Privilege.UpdatePrivilege(
                        moduleID, privilegeID, newParentID,
                        privilegeName,
                        privilegeDesc,
                        pageURL,
                        btnID,
                        privType,
                        defaultPageURL,
                        notAllowPageURL,
                        state,
                        groupNum,
                        orderID,
                        isDevPriv,
                        ref strErr
                        ))
                    {
                        // A false return shows the reason from strErr and returns before the
                        // dropdown is rebuilt or the tree script is added.
                        lblResult.Text = "<font color='red'>操作失败！" + strErr + "</font>";
                        this.btnCancel.Visible = false;
                        return;
                    }
                }
                else
                {
                    string strErr = string.Empty;
                    if (!Privilege.AddPrivilege(
                        moduleID, newParentID,
                        privilegeName,
                        privilegeDesc,
                        pageURL,
                        btnID,
                        privType,
                        defaultPageURL,
                        notAllowPageURL,
                        state,
                        groupNum,
                        orderID,
                        isDevPriv,
                        ref strErr
                        ))
                    {
                        lblResult.Text = "<font color='red'>操作失败！" + strErr + "</font>";
                        this.btnCancel.Visible = false;
                        return;
                    }
                    // The text boxes are cleared only after a successful add. The type, state and
                    // parent choices stay set for the next entry.
                    this.ResetControls();
                }
                lblResult.Text = "<br /><font color='green'>操作成功！[权限名称：" + privilegeName
                    + "]</font>";

                // Rebuilds the dropdown as the parent followed by its indented page and button
                // tree, then selects the saved parent again.
                ReloadPrivilegeTree(newParentID.ToString());
                this.btnCancel.Visible = false;

                // The script points the parent window's left frame at SubTree.aspx for this
                // ModuleID and the page's ParentID. The current time in Random makes the URL
                // different on every refresh, and the registration check keeps the key from being
                // added twice.
                if (chkRefreshTree.Checked)
                {
                    if (!Page.ClientScript.IsStartupScriptRegistered(GetType(), "SCRIPT_RefreshSubPrivilegeTree"))
                    {
                        Page.ClientScript.RegisterStartupScript(GetType(), "SCRIPT_RefreshSubPrivilegeTree",
                            "window.parent.leftFrame.location='"
                            + "SubTree.aspx?ModuleID=" + moduleID.ToString()
                            + "&ParentID=" + parentID.ToString()
                            + "&Random=" + Server.UrlEncode(System.DateTime.Now.ToString())
                            + "'", true);
                    }
                }
            }
            catch
            {
                // Any exception in the try block, including one from the save calls or from
                // missing view state, ends in a back-navigation alert. The alert says update or
                // add according to flag.
                if (flag > 0)
                {
                    JsHelper.Alert_Back("更新失败！");
                }
                else
                {
                    JsHelper.Alert_Back("添加失败！");
                }
            }
        }

        #endregion

        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Reloads this page without PrivilegeID, so flag stays 0 and an empty add form opens
            // for the same module and parent. Passing true ends the current response.
            Response.Redirect(Request.CurrentExecutionFilePath
                + "?ModuleID=" + moduleID.ToString()
                + "&ParentID=" + parentID.ToString(), true);
        }

        /// <summary>
        /// Clears the list, loads the tree under the page's ParentID, then inserts the parent at
        /// index 0 so it comes first. If nodeID is not among the items, the lookup's exception is
        /// swallowed and nothing stays selected.
        /// </summary>
        private void ReloadPrivilegeTree(string nodeID)
        {
            this.ddlPrivilegeList.Items.Clear();

            int spaceCnt = 0;
            LoadPrivilegeTree(parentID, spaceCnt);

            DataRow parentRow = Privilege.GetPrivilegeRow(parentID);
            ListItem myItem = new ListItem();
            myItem.Text = parentRow["PrivilegeName"].ToString();
            myItem.Value = parentRow["PrivilegeID"].ToString();
            ddlPrivilegeList.Items.Insert(0, myItem);

            try
            {
                this.ddlPrivilegeList.ClearSelection();
                this.ddlPrivilegeList.Items.FindByValue(nodeID).Selected = true;
            }
            catch
            { }
        }

        private void ResetControls()
        {
            this.txtPrivilegeName.Text = string.Empty;
            this.txtPrivilegeDesc.Text = string.Empty;
            this.txtPageURL.Text = string.Empty;
            this.txtBtnID.Text = string.Empty;
        }

        protected void rbnPrivilegeType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Page type: the dropdown is cut down to the parent alone.
            if (rbnPrivilegeType.SelectedIndex == 0)
            {
                trPageURL.Visible = true;
                trBtnID.Visible = false;

                //读取父权限
                this.lblParentPrivDesc.Text = "父 权 限";
                this.ddlPrivilegeList.Items.Clear();
                DataRow parentRow = Privilege.GetPrivilegeRow(parentID);
                ListItem myItem = new ListItem();
                myItem.Text = parentRow["PrivilegeName"].ToString();
                myItem.Value = parentRow["PrivilegeID"].ToString();
                ddlPrivilegeList.Items.Insert(0, myItem);
            }

            // Button type: the dropdown instead lists the page privileges below the parent, so the
            // chosen page becomes the button's parent. If there are no such pages, the list stays
            // empty.
            if (rbnPrivilegeType.SelectedIndex == 1)
            {
                trPageURL.Visible = false;
                trBtnID.Visible = true;

                //读取PAGE列表
                this.lblParentPrivDesc.Text = "所属页面";
                int spaceCnt = 0;
                this.ddlPrivilegeList.Items.Clear();
                LoadPrivilegePages(parentID, spaceCnt);
            }
        }

        /// <summary>
        /// Walks depth-first through Normal-state Page privileges below parentID. It goes down only
        /// through pages, so pages under a button are not listed. Item text is the bare name with
        /// no indentation.
        /// </summary>
        private void LoadPrivilegePages(int parentID, int spaceCnt)
        {
            DataTable dt = Privilege.GetPrivilegeDataList(
                "WHERE ModuleID=" + moduleID.ToString()
                + " AND ParentID=" + parentID
                + " AND (PrivilegeType="
                + ((int)Privilege.PrivilegeType.Page).ToString("d")
                + ")  AND StateFlag="
                + ((int)Privilege.StateFlag.Normal).ToString("d")
                );
            int cnt = dt.Rows.Count;
            if (cnt > 0)
            {
                for (int i = 0; i < cnt; i++)
                {
                    DataRow myRow = dt.Rows[i];

                    ListItem myItem = new ListItem();
                    myItem.Text = myRow["PrivilegeName"].ToString();
                    myItem.Value = myRow["PrivilegeID"].ToString();
                    ddlPrivilegeList.Items.Add(myItem);

                    int newSpaceCnt = spaceCnt + 1;
                    LoadPrivilegePages(int.Parse(myRow["PrivilegeID"].ToString()), newSpaceCnt);
                }
            }
        }

        #endregion

    }
}
