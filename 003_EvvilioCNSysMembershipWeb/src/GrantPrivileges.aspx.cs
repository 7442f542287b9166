/*
 * Grants a role the privileges of one module through a checkbox tree, plus a flag for global data
 * privileges. Page_Load reads RoleID on every request. On the first request it shows the role and
 * resolves ModuleID, then either asks for a module or loads the current user's privileges in that
 * module along with the role's granted IDs. LoadRootNodes and AddChildNodes build the tree from
 * those rows by following ParentID links. On postback those fields stay null, and btnSubmit_Click
 * uses only the tree's checked nodes, roleID and the ModuleID kept in ViewState.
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
using Evvilio.CN.SysMembership.Components.Controls;
using System.Collections.Generic;
using Evvilio.CN.SysMembership.WebComponents;
using Evvilio.CN.SysMembership.Components.Utils;

namespace Evvilio.CN.SysMembership.Web
{
    /// <summary>
    /// 角色授权类
    /// </summary>
    public partial class GrantPrivileges : BasePage
    {
        /// <summary>
        /// Rows with PrivilegeID, ParentID, PrivilegeName and PrivilegeType; filled only on the
        /// first request for a chosen module, and read by the tree builders.
        /// </summary>
        public DataTable UserAllPrivilegesOfModule;
        /// <summary>
        /// Privilege IDs held as strings so they can be matched directly against TreeNode.Value;
        /// the tree builders accept null here.
        /// </summary>
        public List<string> privilegeIDs;

        /// <summary>
        /// Parsed from the query string on every request, postbacks included, since it is not kept
        /// in ViewState.
        /// </summary>
        int roleID;
        /// <summary>
        /// Kept in ViewState so btnSubmit_Click and FormatModuleName see it on postbacks; reading
        /// it before any set unboxes null and throws.
        /// </summary>
        public int ModuleID
        {
            set
            {
                ViewState["ModuleID"] = value;
            }
            get
            {
                return (int)ViewState["ModuleID"];
            }
        }

        private void Page_Load(object sender, System.EventArgs e)
        {
            #region Get Params

            try
            {
                // A missing or non-numeric RoleID makes int.Parse throw, and the catch writes an
                // error box and ends the response.
                roleID = int.Parse(Request.QueryString["RoleID"]);
            }
            catch
            {
                this.Response.Write("<div style='padding:5px;border:solid 1px #cccccc;background-color:#f5f5f5;font-size:14px;'>参数[RoleID]传递错误！</font>");
                Response.End();
            }
            #endregion

            if (!Page.IsPostBack)
            {
                DataRow drRole = Role.GetRoleRow(roleID);
                if (drRole == null)
                {
                    JsHelper.Alert_Back("该角色不存在或已经删除!");
                    Response.End();
                }

                lblRoleName.Text = drRole["RoleName"].ToString();
                lblRoleDesc.Text = drRole["RoleDesc"].ToString();

                // Only a non-null value whose text is "1" checks the box; DBNull, 0 or any other
                // value leaves it unchecked.
                if (drRole["HasGlobalDataPrivs"] != null && drRole["HasGlobalDataPrivs"] != DBNull.Value && drRole["HasGlobalDataPrivs"].ToString() == "1")
                {
                    this.ckbDataPriv.Checked = true;
                }
                else
                {
                    this.ckbDataPriv.Checked = false;
                }

                #region Init Page
                try
                {
                    // -1 marks that no module was chosen, whether ModuleID is absent or not a
                    // number.
                    ModuleID = int.Parse(Request.QueryString["ModuleID"]);
                }
                catch
                {
                    ModuleID = -1;
                }
                if (ModuleID == -1)
                {
                    DataTable moduleListTable = Module.GetModuleDataList();
                    int moduleCount = moduleListTable.Rows.Count;
                    // With exactly one module the page reloads with that ModuleID, and endResponse
                    // true stops this request; zero or several modules show the prompt and hide
                    // the tree and submit button.
                    if (moduleCount == 1)
                    {
                        Response.Redirect(Request.CurrentExecutionFilePath + "?RoleID=" + roleID.ToString() + "&ModuleID=" + moduleListTable.Rows[0]["ModuleID"].ToString(), true);
                    }
                    else
                    {
                        this.lblNote.Text = "<div style='padding:5px;line-height:150%;font-size:14px;'>请选择一个模块，以便对当前角色赋予该模块下内容的管理权限！</div>";
                        TreeView1.Visible = false;
                        btnSubmit.Visible = false;
                    }
                }
                else
                {
                    TreeView1.Visible = true;
                    // Rows come from a lookup keyed by this.userID and ModuleID, so what the tree
                    // offers depends on the logged-in user as well as the module.
                    UserAllPrivilegesOfModule = GetUserAllPrivilegesOfModule();
                    privilegeIDs = Role.GetPrivilegeIDsOfRole(roleID, ModuleID);

                    if (UserAllPrivilegesOfModule.Rows.Count > 0)
                    {
                        LoadRootNodes();
                        lblModuleInfo.Text = "[" + Module.GetModuleNameByID(ModuleID) + "]模块下的节点权限数据";
                        btnSubmit.Visible = true;
                    }
                    else
                    {
                        if (isAdministrator)
                        {
                            this.lblNote.Text = "<div style='padding:5px;font-size:14px;'>模块[" + Module.GetModuleNameByID(ModuleID) + "]下没有权限数据！</div>";
                        }
                        else
                        {
                            this.lblNote.Text = "<div style='padding:5px;font-size:14px;'>您没有对模块[" + Module.GetModuleNameByID(ModuleID) + "]中内容的管理权限！</div>";
                        }
                        btnSubmit.Visible = false;
                    }
                }
                #endregion

                LoadModules();
            }
            TreeView1.Attributes.Add("onclick", "OnCheckEvent()");
        }
        private DataTable GetUserAllPrivilegesOfModule()
        {
            return Evvilio.CN.SysMembership.Components.User.GetUserAllPrivilegesOfModule(this.userID, ModuleID);
        }



        /// <summary>
        /// Depth-first: takes the rows whose ParentID equals parentID, adds one node per row under
        /// parentNode, and recurses with that row's PrivilegeID, stopping at rows with no children.
        /// The ParentID links must form a tree. Page and Operation rows get their own icons and
        /// collapse their parent, so a menu holding such rows starts folded. Example: menu 5 with
        /// page child 12 gives node 5 collapsed and node 12 with icon-page.gif.
        /// </summary>
        private void AddChildNodes(int parentID, TreeNode parentNode)
        {
            DataRow[] list = UserAllPrivilegesOfModule.Select(" ParentID=" + parentID);
            int count = list.Length;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    DataRow dr = list[i];
                    TreeNode tn = new TreeNode();
                    tn.Value = dr["PrivilegeID"].ToString();
                    tn.Text = dr["PrivilegeName"].ToString();
                    if (privilegeIDs != null && privilegeIDs.Contains(tn.Value))
                    {
                        tn.Checked = true;
                    }
                    tn.ImageUrl = "../Images/Controls/AspTreeView/li.gif";
                    if (dr["PrivilegeType"].ToString() == ((int)Privilege.PrivilegeType.Page).ToString("d") || dr["PrivilegeType"].ToString() == ((int)Privilege.PrivilegeType.Operation).ToString("d"))
                    {
                        parentNode.Collapse();
                        if (dr["PrivilegeType"].ToString() == ((int)Privilege.PrivilegeType.Page).ToString("d"))
                        {
                            tn.ImageUrl = "../Images/Controls/AspTreeView/icon-page.gif";
                        }
                        if (dr["PrivilegeType"].ToString() == ((int)Privilege.PrivilegeType.Operation).ToString("d"))
                        {
                            tn.ImageUrl = "../Images/Controls/AspTreeView/icon-btn.gif";
                        }
                    }

                    parentNode.ChildNodes.Add(tn);
                    AddChildNodes(int.Parse(tn.Value), tn);
                }
            }
        }

        /// <summary>
        /// Builds the top level from rows with ParentID 0 and hands each to AddChildNodes; root
        /// nodes keep the plain li.gif icon and are not collapsed here.
        /// </summary>
        private void LoadRootNodes()
        {
            DataRow[] list = UserAllPrivilegesOfModule.Select(" ParentID=0");
            int count = list.Length;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    DataRow dr = list[i];

                    TreeNode tn = new TreeNode();
                    tn.Value = dr["PrivilegeID"].ToString();
                    tn.Text = dr["PrivilegeName"].ToString();
                    tn.ImageUrl = "../Images/Controls/AspTreeView/li.gif";

                    if (privilegeIDs != null && privilegeIDs.Contains(tn.Value))
                    {
                        tn.Checked = true;
                    }
                    this.TreeView1.Nodes.Add(tn);
                    AddChildNodes(int.Parse(tn.Value), tn);
                }
            }
        }
        private void LoadModules()
        {
            DataTable moduleListTable = Module.GetModuleDataList();
            int modulesCount = moduleListTable.Rows.Count;
            if (modulesCount > 0)
            {
                rpModules.DataSource = moduleListTable;
                rpModules.DataBind();
            }
            else
            {
                this.lblNote_Module.Text = "没有模块！";
            }
        }

        #region 保存&取消
        protected void btnSubmit_Click(object sender, System.EventArgs e)
        {
            // This local list shadows the field; CheckedNodes includes checked nodes at every
            // depth, each contributing its PrivilegeID value.
            List<string> privilegeIDs = new List<string>();
            foreach (TreeNode tn in TreeView1.CheckedNodes)
            {
                privilegeIDs.Add(tn.Value);
            }
            try
            {
                // The data flag is saved only after the privilege grant succeeds; a failed flag
                // update after a successful grant gets its own message, and any exception falls to
                // the generic failure alert.
                if (Role.GrantPrivileges(roleID, ModuleID, privilegeIDs))
                {
                    string hasGlobalDataPrivs = ckbDataPriv.Checked ? "1" : "0";
                    if (Role.UpdateDataPrivs(roleID, hasGlobalDataPrivs))
                    {
                        JsHelper.Alert(this.Page, "已保存！");
                    }
                    else
                    {
                        JsHelper.Alert(this.Page, "菜单操作权限保存成功，但数据权限保存失败！");
                    }
                }
                else
                {
                    JsHelper.Alert_Back("保存失败！");
                }
            }
            catch
            {
                JsHelper.Alert_Back("保存失败！");
            }
        }
        #endregion

        /// <summary>
        /// Returns the link HTML for one module entry; the relative href stays on this page and
        /// passes both IDs, and the current ModuleID is shown bold and italic. Example: moduleID 3
        /// and roleID 7 give href '?ModuleID=3&amp;RoleID=7'.
        /// </summary>
        public string FormatModuleName(int moduleID, string moduleName)
        {
            if (ModuleID == moduleID)
            {
                return "<em><b><a href='?ModuleID=" + moduleID.ToString() + "&RoleID=" + roleID.ToString() + "'>" + moduleName + "</a></b></em>";
            }
            else
            {
                return "<a href='?ModuleID=" + moduleID.ToString() + "&RoleID=" + roleID.ToString() + "'>" + moduleName + "</a>";
            }
        }
    }
}
