/*
 * Builds the tree of page and button privileges under one node privilege. LoadRootNodes takes the
 * valid privilege in the module whose ID equals ParentID as the single root level. AddChildNodes
 * then recursively attaches valid page-type and button-type children. Both methods append an
 * "id:parentID," entry to parentIDs for each node they add. Each node gets an icon by type and has
 * move and sort hidden. Delete is shown below the root but not on it. The tree is built only on
 * first load.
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

namespace Evvilio.CN.SysMembership.Web
{
    public class SubTree : BasePage
    {
        public int moduleID;
        public int parentID;
        /// <summary>Each shown privilege's own parent, as script object entries "id:parentID,".</summary>
        public string parentIDs = "";

        protected HtmlForm form1;
        protected Components.Controls.AspTreeView aspTreeView1;

        protected void Page_Load(object sender, EventArgs e)
        {

            try
            {
                moduleID = int.Parse(Request.QueryString["ModuleID"]);
            }
            catch
            {
                Response.Write("<div style='padding:5px;border:solid 1px #cccccc;background-color:#f5f5f5;font-size:14px;'>请选择一个系统模块！</font>");
                Response.End();
            }

            try 
	        {	        
		        parentID = int.Parse(Request.QueryString["ParentID"]);
	        }
	        catch
	        {
                Response.Write("<div style='padding:5px;border:solid 1px #cccccc;background-color:#f5f5f5;font-size:14px;'>参数[ParentID]传递错误！</font>");
                // Response.End stops the request, so the tree is never built with an unparsed ID.
                Response.End();
	        }

            if (!Page.IsPostBack)
            {
                LoadRootNodes();
            }
        }

        private void AddChildNodes(int parentID, Components.Controls.AspTreeNode parentNode)
        {
            // Node-type privileges are excluded by this query and are never descended into, so a
            // node-type child and everything below it are left out of the tree.
            DataTable dataTable = Components.Privilege.GetPrivilegeDataList("WHERE ModuleID=" + moduleID.ToString() + " AND ParentID=" + parentID + " AND (PrivilegeType=" + ((int)Components.Privilege.PrivilegeType.页面权限).ToString("d") + " OR PrivilegeType=" + ((int)Components.Privilege.PrivilegeType.按钮权限).ToString("d") + ")" + "  AND StateFlag=" + ((int)Components.Privilege.StateFlag.有效).ToString("d"));
            int count = dataTable.Rows.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    DataRow dr = dataTable.Rows[i];
                    Components.Controls.AspTreeNode node = new Components.Controls.AspTreeNode();
                    node.Value = dr["PrivilegeID"].ToString();
                    // A privilege 12 whose parent is 5 adds "12:5,". The string always ends with a
                    // trailing comma.
                    parentIDs += node.Value + ":" + dr["ParentID"] + ",";
                    node.Text = dr["PrivilegeName"].ToString();
                    node.Path = dr["PrivilegePath"].ToString();

                    node.ShowMove = false;
                    node.ShowSort = false;
                    node.ShowDeleteButton = true;

                    // A row of any other type keeps whatever icon AspTreeNode uses by default.
                    if (Convert.ToInt32(dr["PrivilegeType"]) == (int)Components.Privilege.PrivilegeType.页面权限)
                    {
                        node.NodeIcon = "icon-page.gif";
                    }
                    if (Convert.ToInt32(dr["PrivilegeType"]) == (int)Components.Privilege.PrivilegeType.按钮权限)
                    {
                        node.NodeIcon = "icon-btn.gif";
                    }

                    // The node's children are filled in before the node is attached to parentNode.
                    // The finished subtree ends up in the same place either way.
                    AddChildNodes(int.Parse(node.Value), node);
                    parentNode.Nodes.Add(node);

                }
            }
        }


        private void LoadRootNodes()
        {
            // Matches on PrivilegeID rather than ParentID, so the root level is the parent
            // privilege itself, not its children. This query has no type filter. If nothing
            // matches, the tree stays empty.
            DataTable dataTable = Components.Privilege.GetPrivilegeDataList("WHERE ModuleID=" + moduleID.ToString() + " AND PrivilegeID=" + parentID.ToString() + " AND StateFlag=" + ((int)Components.Privilege.StateFlag.有效).ToString("d")  );
            int count = dataTable.Rows.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    DataRow dr = dataTable.Rows[i];
                    Components.Controls.AspTreeNode node = new Components.Controls.AspTreeNode();
                    node.Value = dr["PrivilegeID"].ToString();
                    // The root's entry records its own parent, which lies outside the shown tree.
                    parentIDs += node.Value + ":" + dr["ParentID"] + ",";
                    node.Text = dr["PrivilegeName"].ToString();
                    node.Path = dr["PrivilegePath"].ToString();

                    node.ShowMove = false;
                    node.ShowSort = false;
                    // The root never gets a delete button. Edit is also hidden when the root is a
                    // node-type privilege; page or button roots keep AspTreeNode's default.
                    node.ShowDeleteButton = false;

                    if (Convert.ToInt32(dr["PrivilegeType"]) == (int)Components.Privilege.PrivilegeType.节点权限)
                    {
                        node.ShowEdit = false;
                    }
                    if (Convert.ToInt32(dr["PrivilegeType"]) == (int)Components.Privilege.PrivilegeType.页面权限)
                    {
                        node.NodeIcon = "icon-page.gif";
                    }
                    if (Convert.ToInt32(dr["PrivilegeType"]) == (int)Components.Privilege.PrivilegeType.按钮权限)
                    {
                        node.NodeIcon = "icon-btn.gif";
                    }

                    AddChildNodes(int.Parse(node.Value), node);
                    aspTreeView1.Nodes.Add(node);
                }
            }
        }
    }
}
