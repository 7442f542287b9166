/*
 * Moves a privilege, with its place in the tree, to another module. Page_Load parses PrivilegeID
 * on every request. On first load it shows the privilege's type, current module and path, and
 * fills the module list with every other module. Picking a target module fills the parent list
 * with that module's valid node privileges as an indented tree, with a root entry of value 0 at
 * the top. Submit reads the target module and the privilege type back from view state. It refuses
 * button-type privileges and page-type ones aimed at the root, then calls
 * MovePrivilegeBetweenModules and closes the window on success.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Evvilio.CN.SysMembership.WebComponents;
using Evvilio.CN.SysMembership.Components.Model;

namespace Evvilio.CN.SysMembership.Web.Privilege1 
{
    public class PrivilegeMove : BasePage
    {
        /// <summary>
        /// privilegeID is re-parsed on every request. moduleID is set only in
        /// ddlModuleList_OnSelectedIndexChanged and used by LoadPrivilegeTree in that same request.
        /// </summary>
        int privilegeID;
        int moduleID;

        protected HtmlHead Head1;
        protected Literal Literal1;
        protected HtmlForm form1;
        protected Components.Controls.CurrLocation CurrLocation1;
        protected Label lblActType;
        protected Label lblPrivilegeInfo;
        protected Label lblPrivilegeType;
        protected Label lblCurrModule;
        protected DropDownList ddlModuleList;
        protected RequiredFieldValidator RequiredFieldValidator2;
        protected DropDownList ddlPrivilegeList;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected Button btnSubmit;
        protected Button btnCancel;
        protected Label lblResult;
        protected ValidationSummary ValidationSummary1;

        private void Page_Load(object sender, EventArgs e)
        {

            try
            {
                privilegeID = int.Parse(Request.QueryString["PrivilegeID"]);
            }
            catch
            {
                Response.Write("<div style='padding:5px;border:solid 1px #cccccc;background-color:#f5f5f5;font-size:14px;'>参数[PrivilegeID]传递错误！</font>");
                // Response.End stops the request here, so no handler runs with an unparsed ID.
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                // LoadPrivilegeInfo must run before LoadModules, because it stores the
                // CurrModuleID that LoadModules reads.
                LoadPrivilegeInfo(privilegeID);
                LoadModules();
            }
        }

        private void LoadPrivilegeInfo(int privilegeID)
        {
            DataRow dr = Components.Privilege.GetPrivilegeRow(privilegeID);
            int type = Convert.ToInt32(dr["PrivilegeType"]);
            // Kept in view state so btnSubmit_Click can check the type without loading the row
            // again.
            ViewState["PrivilegeType"] = type;
            if (type == (int)Components.Privilege.PrivilegeType.节点权限)
            {
                lblPrivilegeType.Text = "节点权限";
            }
            else if (type == (int)Components.Privilege.PrivilegeType.页面权限)
            {
                lblPrivilegeType.Text = "页面权限";
            }
            else if (type == (int)Components.Privilege.PrivilegeType.按钮权限)
            {
                lblPrivilegeType.Text = "按钮权限";
            }
            else
            {
                lblPrivilegeType.Text = "未知";
            }

            // The module ID is read with Convert.ToInt32 for the name lookup and stored as text
            // for LoadModules' filter.
            lblCurrModule.Text = Components.Module.GetModuleNameByID(Convert.ToInt32(dr["ModuleID"]));
            ViewState["CurrModuleID"] = dr["ModuleID"].ToString();
            lblPrivilegeInfo.Text = Components.Privilege.GetPrivilegePath(privilegeID, "/");

        }

        /// <summary>
        /// Fills ddlPrivilegeList depth-first. Each node is added and its children follow
        /// immediately, so the list order matches tree order. Only valid node-type privileges of
        /// moduleID are listed. Recursion ends when a query returns no rows.
        /// </summary>
        private void LoadPrivilegeTree(int parentID)
        {
            DataTable dataTable = Components.Privilege.GetPrivilegeDataList("WHERE ModuleID=" + moduleID.ToString() + " AND ParentID=" + parentID + " AND PrivilegeType=" + ((int)Components.Privilege.PrivilegeType.节点权限).ToString("d") + " AND StateFlag=" + ((int)Components.Privilege.StateFlag.有效).ToString("d"));
            int count = dataTable.Rows.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    DataRow dr = dataTable.Rows[i];
                    ListItem item = new ListItem();
                    // The (int) cast requires PrivilegeDepth to come back as a boxed Int32.
                    item.Text = FormatDropDownItemText(dr["PrivilegeName"].ToString(), (int)dr["PrivilegeDepth"]);
                    item.Value = dr["PrivilegeID"].ToString();
                    ddlPrivilegeList.Items.Add(item);
                    LoadPrivilegeTree(int.Parse(dr["PrivilegeID"].ToString()));
                }
            }
        }

        /// <summary>
        /// Prefixes two full-width spaces per depth level, plus two more. Depth 0 gives two
        /// full-width spaces before the name, and depth 2 gives six.
        /// </summary>
        private string FormatDropDownItemText(string itemText, int depth)
        {
            string temp = string.Empty;
            for (int j = 0; j < depth; j++)
            {
                temp = temp + "　　";
            }
            itemText = temp + "　　" + itemText;
            return itemText;

        }

        private void LoadModules()
        {
            // The current module is excluded, so a privilege can only be moved to a different
            // module.
            DataTable dataTable = Components.Module.GetModuleDataList("WHERE ModuleID<>" + ViewState["CurrModuleID"].ToString());
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                string id = dataTable.Rows[i]["ModuleID"].ToString();
                string name = dataTable.Rows[i]["ModuleName"].ToString();
                ListItem item = new ListItem();
                item.Text = name;
                item.Value = id;
                ddlModuleList.Items.Add(item);
            }
            // The placeholder has an empty value and sits at index 0, which the change handler
            // skips.
            ddlModuleList.Items.Insert(0, new ListItem("请选择目标模块", ""));
        }

        protected void ddlModuleList_OnSelectedIndexChanged(Object sender, EventArgs e)
        {
            // Choosing the placeholder again leaves the previously loaded parent list unchanged.
            if (ddlModuleList.SelectedIndex > 0)
            {
                moduleID = int.Parse(ddlModuleList.SelectedValue);
                // Saved because the moduleID field does not survive to the submit postback.
                ViewState["TargetModuleID"] = moduleID;
                ddlPrivilegeList.Items.Clear();
                LoadPrivilegeTree(0);
                // Inserted after the tree is built so it is always first. Its value 0 means "no
                // parent", the same ParentID value that Tree.aspx uses for top-level nodes.
                ddlPrivilegeList.Items.Insert(0, new ListItem("根权限", "0"));
            }
        }

        public void btnSubmit_Click(Object sender, EventArgs e)
        {
            int TargetModuleID = (int)ViewState["TargetModuleID"];
            int TargetParentID = int.Parse(ddlPrivilegeList.SelectedValue);

            // Compared as text: the int stored in view state is turned back into a string and
            // matched against the enum value's decimal string.
            if (ViewState["PrivilegeType"].ToString() == ((int)Components.Privilege.PrivilegeType.按钮权限).ToString("d"))
            {
                lblResult.Text = "转移失败！不能转移按钮权限！";
                return;
            }
            // A page-type privilege may be moved only under an existing node, not to ParentID 0.
            if (ViewState["PrivilegeType"].ToString() == ((int)Components.Privilege.PrivilegeType.页面权限).ToString("d") && TargetParentID == 0)
            {
                lblResult.Text = "转移失败！不能将页面直接转移到根节点下！";
                return;
            }

            if (Components.Privilege.MovePrivilegeBetweenModules(privilegeID, TargetModuleID, TargetParentID))
            {
                // On success, the script is written straight into the response, which alerts and
                // then closes the window.
                Response.Write("<script>alert('转移成功！');window.close();</script>");
            }
            else
            {
                lblResult.Text = "转移失败！";
            }
        }

        public void btnCancel_Click(Object sender, EventArgs e)
        {
            Response.Write("<script>window.close();</script>");

        }
    }
}
