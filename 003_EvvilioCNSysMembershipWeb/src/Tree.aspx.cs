/*
 * Builds a module's tree of valid node-type privileges. Page_Load parses ModuleID on every
 * request, stops with a message when it is not an integer, and builds the tree only on first load.
 * LoadRootNodes takes the top-level rows, those with ParentID 0. AddChildNodes then descends
 * depth-first with the same filter, so page and button privileges, and anything under them, never
 * appear.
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
    public class Tree : BasePage
    {
        public int moduleID;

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
                // Response.End stops the request, so LoadRootNodes never runs with an unparsed
                // moduleID.
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                LoadRootNodes();
            }
        }

        private void AddChildNodes(int parentID, Components.Controls.AspTreeNode parentNode)
        {
            // Uses the same filter as LoadRootNodes, but for any parent rather than 0.
            DataTable dataTable = Components.Privilege.GetPrivilegeDataList("WHERE ModuleID=" + moduleID.ToString() + " AND ParentID=" + parentID + " AND PrivilegeType=" + ((int)Components.Privilege.PrivilegeType.节点权限).ToString("d") + " AND StateFlag=" + ((int)Components.Privilege.StateFlag.有效).ToString("d"));
            int count = dataTable.Rows.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    DataRow dr = dataTable.Rows[i];
                    Components.Controls.AspTreeNode node = new Components.Controls.AspTreeNode();
                    node.Value = dr["PrivilegeID"].ToString();
                    node.Text = dr["PrivilegeName"].ToString();
                    node.Path = dr["PrivilegePath"].ToString();
                    // Unlike SubTree, no Show* flags or icons are set, so every node keeps
                    // AspTreeNode's defaults.
                    parentNode.Nodes.Add(node);
                    // Recursion for a branch ends when its query returns no rows.
                    AddChildNodes(int.Parse(node.Value), node);
                }
            }
        }


        private void LoadRootNodes()
        {
            // ParentID=0 marks the top-level privileges of the module.
            DataTable dataTable = Components.Privilege.GetPrivilegeDataList("WHERE ModuleID=" + moduleID.ToString() + " AND ParentID=0 AND PrivilegeType=" + ((int)Components.Privilege.PrivilegeType.节点权限).ToString("d") + " AND StateFlag=" + ((int)Components.Privilege.StateFlag.有效).ToString("d"));
            int count = dataTable.Rows.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    DataRow dr = dataTable.Rows[i];
                    Components.Controls.AspTreeNode node = new Components.Controls.AspTreeNode();
                    node.Value = dr["PrivilegeID"].ToString();
                    node.Text = dr["PrivilegeName"].ToString();
                    node.Path = dr["PrivilegePath"].ToString();
                    aspTreeView1.Nodes.Add(node);
                    AddChildNodes(int.Parse(node.Value), node);
                }
            }
        }
    }
}
