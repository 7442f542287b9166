/*
 * Shows roles in a repeater one page at a time, with first, previous, next and last links. The
 * paging values live in ViewState so they survive postbacks. The first load reads PageSize from
 * appSettings and starts at page 1. Each link click moves CurrPage in PageChanged and then calls
 * BindData, which fetches that page, recounts all roles and enables only the links that lead
 * somewhere. A row handler locks the checkbox and grant link of the "administrators" role, and the
 * grant command redirects to GrantPrivileges.aspx with the role's numeric ID.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Configuration;
using Evvilio.CN.SysMembership.Components;
using Evvilio.CN.SysMembership.Components.Utils;

namespace Evvilio.CN.SysMembership.Web
{
    public partial class RoleEditList : WebComponents.BasePage
    {
        /// <summary>
        /// Backed by ViewState. The getter unboxes directly, so reading it before Page_Load's
        /// first-load assignment throws.
        /// </summary>
        public int PageSize
        {
            get { return (int)ViewState["PageSize"]; }
            set { ViewState["PageSize"] = value; }
        }

        public int CurrPage
        {
            get { return (int)ViewState["CurrPage"]; }
            set { ViewState["CurrPage"] = value; }
        }
        public int PageCount
        {
            get { return (int)ViewState["PageCount"]; }
            set { ViewState["PageCount"] = value; }
        }
        public int RecordCount
        {
            get { return (int)ViewState["RecordCount"]; }
            set { ViewState["RecordCount"] = value; }
        }
        public string SqlCondition
        {
            get { return ViewState["SqlCondition"].ToString(); }
            set { ViewState["SqlCondition"] = value; }
        }

        /// <summary>
        /// Set by BindData to the number of rows on the page it last bound. It is public, so page
        /// markup can read it.
        /// </summary>
        public int chkNum;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                PageSize = int.Parse(ConfigurationManager.AppSettings["PageSize"]);
                CurrPage = 1;
                SqlCondition = string.Empty;

                BindData();
            }
        }

        private void BindData()
        {
            DataTable dt = Role.GetRoleDataList(CurrPage, PageSize);
            int rolesNum = dt.Rows.Count;
            if (rolesNum > 0)
            {
                rpRoles.DataSource = dt;
                rpRoles.DataBind();
            }
            else
            {
                lblHidden.Text = "<div class='noRecord'>没有角色，<em><a href='RoleEdit.aspx'>[添加角色]</a></em></div>";
                // When the page has no rows, the repeater is not rebound: lblHidden shows a link
                // to add a role and the pager table is hidden.
                pagerBar.Visible = false;
            }

            chkNum = dt.Rows.Count;

            RecordCount = Role.GetRoleDataListCnt();
            //计算页数
            PageCount = (RecordCount % PageSize == 0 ? RecordCount / PageSize : RecordCount / PageSize + 1);
            // PageCount is RecordCount / PageSize rounded up. For example, 23 roles at 10 per page
            // give 2 + 1 = 3 pages, while 20 give exactly 2. Zero roles give 0, which is raised to
            // 1 so the page text and link checks still work.
            if (PageCount <= 0)
            {
                PageCount = 1;
            }

            // All four links start disabled. Next and last are enabled only when a later page
            // exists, and first and previous only past page 1. On page 1 of 1 all four stay off.
            lbnFirst.Enabled = false;
            lbnNext.Enabled = false;
            lbnPrev.Enabled = false;
            lbnLast.Enabled = false;

            lblPageInfo.Text = "共 <b>" + RecordCount.ToString() + "</b> 条记录，分 <b>" + PageCount.ToString() + "</b> 页显示，当前是第 <b>" + CurrPage.ToString() + "</b> 页";
            if (CurrPage < PageCount)
            {
                lbnLast.Enabled = true;
                lbnNext.Enabled = true;
            }
            if (CurrPage > 1)
            {
                lbnFirst.Enabled = true;
                lbnPrev.Enabled = true;
            }
        }

        /// <summary>
        /// 翻页
        /// </summary>
        public void PageChanged(object sender, EventArgs e)
        {
            // The clicked link's CommandName chooses the move. An unrecognised name leaves
            // CurrPage unchanged, but the data is still rebound.
            string strCommandName = ((LinkButton)sender).CommandName;
            if (strCommandName == "First")
            {
                CurrPage = 1;
            }
            if (strCommandName == "Last")
            {
                CurrPage = PageCount;
            }
            if (strCommandName == "Next")
            {
                CurrPage = CurrPage + 1; //下页

                // Keeps CurrPage within 1..PageCount, using the PageCount from the last BindData.
                // A Next on the last page therefore stays on that page.
                if (CurrPage > PageCount)
                {
                    CurrPage = PageCount;
                }
            }
            if (strCommandName == "Prev")
            {
                CurrPage = CurrPage - 1; //上页
                if (CurrPage <= 0)
                {
                    CurrPage = 1;
                }
            }

            // done page change, now rebind the data
            BindData();
        }

        protected void grvRole_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)//判断是否是数据行
            {
                e.Row.Cells[0].Style.Add("text-align", "center");
                e.Row.Cells[0].Style.Add("padding", "0px");

                // The role name is read from the text of the second cell and compared with
                // "administrators" without regard to case.
                string roleName = e.Row.Cells[1].Text;
                if (roleName.ToLower() == "administrators")//超级管理员
                {
                    CheckBox ch = (CheckBox)e.Row.Cells[0].FindControl("CheckBox1");
                    ch.Enabled = false;

                    LinkButton lbn = (LinkButton)e.Row.Cells[3].FindControl("lBtnRole");
                    lbn.Enabled = false;
                    lbn.Text = "不允许编辑该角色的权限";
                }
            }
        }
        protected void lBtnRole_Command(object sender, CommandEventArgs e)
        {
            string RoleID = e.CommandArgument.ToString();
            // The argument is parsed as an int before it goes into the URL, so a non-numeric value
            // throws FormatException instead of redirecting.
            Response.Redirect("GrantPrivileges.aspx?RoleID=" + int.Parse(RoleID));
        }
    }
}
