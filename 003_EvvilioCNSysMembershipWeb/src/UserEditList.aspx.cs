/*
 * Lists operators one page at a time, filtered by the shop chosen in a drop-down. ViewState holds
 * the page size, current page, page count and record count across postbacks. The first load reads
 * PageSize from appSettings, fills the shop list and binds page 1. Changing the shop resets to
 * page 1 and rebinds, and the pager links move CurrPage within 1..PageCount before rebinding.
 * BindData fetches the page for the selected shop, counts that shop's operators to size the pager,
 * and enables only the links that lead somewhere.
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
    public partial class UserEditList : WebComponents.BasePage
    {
        /// <summary>
        /// Backed by ViewState. The unboxing getters throw if they are read before Page_Load's
        /// first-load assignments.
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
        public int chkNum;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                PageSize = int.Parse(ConfigurationManager.AppSettings["PageSize"]);
                CurrPage = 1;
                SqlCondition = string.Empty;

                LoadShops();
                BindData();
            }
        }

        /// <summary>
        /// 加载门店
        /// </summary>
        private void LoadShops()
        {
            // The first item has an empty value, so the first bind passes an empty shop code.
            ddlShops.Items.Add(new ListItem("==门店==", ""));

            DataTable dt = Shop.GetShopDataList("Shop_Code<>'000'", "Shop_Code ASC");
            foreach (DataRow db in dt.Rows)
            {
                string shopsCode = db["Shop_Code"].ToString();
                string shopsName = db["Shop_Name"].ToString();

                ddlShops.Items.Add(new ListItem(shopsName, shopsCode));
            }
        }

        private void BindData()
        {
            string shopsCode = ddlShops.SelectedValue;
            // Passes the selected shop code, the current page and the page size; the first item's
            // empty value goes through unchanged.
            DataTable dt = Components.User.GetUserDataList_2015(shopsCode, CurrPage, PageSize);
            int userNum = dt.Rows.Count;
            rpUsers.DataSource = dt;
            rpUsers.DataBind();
            // The repeater is always rebound, so an empty result also clears old rows. The
            // empty-list notice and the pager are switched both on and off here.
            if (userNum > 0)
            {
                lblHidden.Visible = false;
                pagerBar.Visible = true;
            }
            else
            {
                lblHidden.Visible = true;
                lblHidden.Text = "<div class='noRecord'>没有操作员，<em><a href='UserEdit.aspx'>[添加操作员]</a></em></div>";
                pagerBar.Visible = false;
            }

            // The total counts the selected shop's operators, like the list.
            RecordCount = Components.User.GetUserDataListCnt(shopsCode);
            //计算页数
            PageCount = (RecordCount % PageSize == 0 ? RecordCount / PageSize : RecordCount / PageSize + 1);
            // PageCount is the record count divided by the page size, rounded up. For example, 45
            // operators at 20 per page give 2 + 1 = 3 pages. Zero operators give 0, which is
            // raised to 1.
            if (PageCount <= 0)
            {
                PageCount = 1;
            }

            //首页，末页无用
            lbnFirst.Enabled = false;
            // The links start disabled and are enabled only where a move exists. On page 3 of 3,
            // for example, only first and previous come back on.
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

        public void ddlShops_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // The new shop's list starts on its first page.
            CurrPage = 1;
            BindData();
        }

        /// <summary>
        /// 翻页
        /// </summary>
        public void PageChanged(object sender, EventArgs e)
        {
            // The clicked link's CommandName chooses the move. An unrecognised name changes
            // nothing, but the data is still rebound.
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

                // Next and Last use the PageCount from the last bind, so a count that has changed
                // since then is only picked up by the rebind that follows.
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

            BindData();
        }
    }
}
