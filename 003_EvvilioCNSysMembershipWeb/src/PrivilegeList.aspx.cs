/*
 * Lists the privilege tree of one module that the user picks from a module list. Page_Load reads
 * ModuleID from the query string, or uses -1 when it cannot be read. On the first request only, it
 * binds the module repeater and then the privilege repeater. BindData fills the Privileges table
 * with the module's top-level NodeAndBtn privileges and then, depth-first, their NodeAndBtn
 * descendants, so every row comes after its parent. The public Format and OutLink methods return
 * HTML strings for display.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evvilio.CN.SysMembership.Components;
using Evvilio.CN.SysMembership.Components.Controls;
using Evvilio.CN.SysMembership.Components.Utils;
using Evvilio.CN.SysMembership.WebComponents;

namespace Evvilio.CN.SysMembership.Web
{
    /// <summary>
    /// PrivilegeEditList 的摘要说明。
    /// </summary>
    public class PrivilegeEditList : BasePage
    {
        /// <summary>
        /// Holds the selected module's privileges with each parent before its children. It stays
        /// null until BindData runs with a valid module.
        /// </summary>
        public DataTable Privileges;
        /// <summary>
        /// A value of -1 means no module is selected, and FormatModuleName compares each entry
        /// against it.
        /// </summary>
        public int moduleID;

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected CurrLocation CurrLocation1;
        protected Label lblModuleInfo;
        protected Repeater rpModules;
        protected Label lblNote_Module;
        protected Repeater myRepeater;
        protected Label lblNote_Privilege;

        private void Page_Load(object sender, EventArgs e)
        {
            // A missing key, non-numeric text or a value outside the int range all end in the
            // catch and give -1.
            try
            {
                moduleID = Int32.Parse(Request.QueryString["ModuleID"]);
            }
            catch
            { 
                moduleID = -1;
            }

            if (!Page.IsPostBack)
            {
                this.BindModules();
                this.BindData();
            }
        }

        #region 绑定模块列表
        /// <summary>
        /// 绑定模块列表
        /// </summary>
        private void BindModules()
        {
            // The repeater is bound only when at least one module exists. Otherwise only the note
            // label gets text.
            DataTable dt = Module.GetModuleDataList();

            int cnt = dt.Rows.Count;
            if (cnt > 0)
            {
                rpModules.DataSource = dt;
                rpModules.DataBind();
            }
            else
            {
                lblNote_Module.Text = "没有模块！";
            }

        }
        #endregion

        #region 编制带链接的模块
        /// <summary>
        /// 编制带链接的模块
        /// </summary>
        /// <returns></returns>
        public string FormatModuleName(int moduleID, string moduleName)
        {
            // The parameter shadows the field, so this.moduleID is the page's selection. With
            // ModuleID=3 in the URL, (3, "Users") returns <em><b><a
            // href='?ModuleID=3'>Users</a></b></em> and (4, "Logs") returns a plain link. The href
            // is only a query string, so the link reloads this same page.
            if (this.moduleID == moduleID)
            {
                return "<em><b><a href='?ModuleID=" + moduleID.ToString()
                    + "'>" + moduleName
                    + "</a></b></em>";
            }
            else
            {
                return "<a href='?ModuleID=" + moduleID.ToString()
                    + "'>" + moduleName
                    + "</a>";
            }
        }
        #endregion

        #region 权限数据操作

        #region 绑定权限列表
        private void BindData()
        {
            // When no module is selected, the page shows a prompt and never binds the privilege
            // repeater.
            if (moduleID == -1)
            {
                this.lblNote_Privilege.Text = "<div style='padding:5px;border:solid 0px #cccccc;font-size:14px;'>请选择一个系统模块，以查看权限列表或添加权限。</div>";
                return;
            }

            Privileges = GetTableSchema();
            LoadPrivileges();
            int cnt = Privileges.Rows.Count;

            // With rows, the repeater is bound to DefaultView under a heading that names the
            // module. With no rows, the message links to PrivilegeEdit.aspx with this ModuleID.
            if (cnt > 0)
            {
                lblModuleInfo.Text = "[" + Module.GetModuleNameByID(moduleID) + "]模块下的节点权限数据";
                myRepeater.DataSource = Privileges.DefaultView;
                myRepeater.DataBind();
            }
            else
            {
                this.lblNote_Privilege.Text = "<div style='padding:5px;border:solid 0px #cccccc;font-size:14px;'>没有属于模块["
                    + Module.GetModuleNameByID(moduleID) + "]的节点权限，"
                    + "<em><a href='PrivilegeEdit.aspx?ModuleID="
                    + moduleID.ToString()
                    + "'>[添加权限]</a></em></div>"; ;
            }
        }
        #endregion

        #region 获取权限表结构
		private DataTable GetTableSchema()
		{
            // This filter matches only rows with a negative ModuleID. The result is used for its
            // columns, and later rows are copied in by ItemArray, which is by column position. So
            // the queries in LoadPrivileges and LoadChildPrivileges must return the same column
            // order.
            return Privilege.GetPrivilegeDataList("WHERE ModuleID<0");
		}
        #endregion

        #region 合并顶级权限
        private void LoadPrivileges()
        {
            // Top-level means ParentID=0. Every level keeps only NodeAndBtn privileges, so a
            // privilege of another type also hides its whole subtree.
            DataTable dt = Privilege.GetPrivilegeDataList(
                "WHERE ModuleID=" + moduleID.ToString()
                + " AND ParentID=0 AND PrivilegeType="
                + ((int)Privilege.PrivilegeType.NodeAndBtn).ToString("d"));

            int cnt = dt.Rows.Count;
            if (cnt > 0)
            {
                // For example, root A(1) has children B(2) and C(3), and B has child D(4); the
                // rows come out as A, B, D, C. The PrivilegeID column must hold an int for the
                // cast.
                for (int i = 0; i < cnt; i++)
                {
                    Privileges.Rows.Add(dt.Rows[i].ItemArray);
                    int privilegeID = (int)dt.Rows[i]["PrivilegeID"];
                    LoadChildPrivileges(privilegeID);
                }
            }
        }
        #endregion

        #region 加载节点权限
        /// <summary>
        /// Runs one query for each visited privilege and recurses until a level returns no rows.
        /// The ParentID links must form a tree, because a row that is its own ancestor would be
        /// visited again without end.
        /// </summary>
        private void LoadChildPrivileges(int parentID)
        {
            DataTable dt = Privilege.GetPrivilegeDataList("WHERE ModuleID="
                + moduleID.ToString() + " AND ParentID="
                + parentID + " AND PrivilegeType="
                + ((int)Privilege.PrivilegeType.NodeAndBtn).ToString("d")
                );
            int cnt = dt.Rows.Count;

            if (cnt > 0)
            {
                // Each row is added just before its own children, so a child row comes directly
                // under its parent at every level.
                for (int i = 0; i < cnt; i++)
                {
                    this.Privileges.Rows.Add(dt.Rows[i].ItemArray);
                    int privilegeID = (int)dt.Rows[i]["PrivilegeID"];
                    LoadChildPrivileges(privilegeID);
                }
            }
        }
        #endregion

        #region StringUtil
        /// <summary>
        /// 编制权限名称
        /// </summary>
        /// <param name="privilegeDepth"></param>
        /// <param name="privilegeName"></param>
        /// <returns></returns>
        public string FormatPrivilegeName(string privilegeName, int privilegeDepth, string stateFlag)
        {
            // Each level adds four &nbsp;, so depth 2 gives eight before the bullet image. Depth 0
            // or below gives the image alone.
            string prefixSpace = "";
            for (int i = 0; i < privilegeDepth; i++)
            {
                prefixSpace += "&nbsp;&nbsp;&nbsp;&nbsp;";
            }

            prefixSpace += "<img src=\"../Images/Controls/AspTreeView/li.gif\" border=\"0\" align=\"absmiddle\" /> ";

            // stateFlag arrives as text, so it is compared with Stop written as its number. A
            // stopped privilege gets a red label after its name.
            if (stateFlag == ((int)Privilege.StateFlag.Stop).ToString("d"))
            {
                privilegeName += "<font color='red'>[停用]</font>";
            }

            return prefixSpace + privilegeName;
        }

        /// <summary>
        /// OutLink
        /// </summary>
        /// <param name="target"></param>
        /// <param name="defaultPageURL"></param>
        /// <returns></returns>
        public string OutLink(string target, string defaultPageURL)
        {
            string ret = "";
            // Only a target of "_blank", ignoring case and outer spaces, gives an icon link that
            // opens defaultPageURL in a new window. Any other target gives "".
            if (target.Trim().ToLower() == "_blank")
            {
                ret = "<a href='"
                    + defaultPageURL
                    + "' target='_blank'>"
                    + " <img src=\"../Images/Controls/AspTreeView/outlink.jpg\" border=\"0\" align=\"absmiddle\" /></a>";
            }
            return ret;
        }
        #endregion

        #endregion

    }
}
