/*
 * Renders one page of employees on the server, with the page number and all filters taken from the
 * query string. Each request reads Page. The first request builds a SQL WHERE fragment from
 * keywords, searchfield, searchtype and status, counts the matches through the pager, builds its
 * navigation and binds the page. These values are kept in ViewState, so a postback from a list
 * LinkButton reaches Act, which runs the client script for the command and rebinds the same page.
 * Searching or choosing a status redirects back with new query-string values, which Page_Load
 * reads again.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using VA.Utils;
using VA.Controls;
using VA.Controls.Pager;
using VA.FX.WebBase;
using PRINENOR.Modules.DevTemplate.Core.Business;
using PRINENOR.Modules.DevTemplate.Core.Enums;


namespace PRINENOR.Modules.DevTemplate.superlisttable
{
    public partial class employee_editlist2 : BasePage_Admin_EditList
    {
        /// <summary>
        /// Business object that counts and fetches the rows.
        /// </summary>
        Employee employeeObj = new Employee();
        
        /// <summary>
        /// Number of rows on the bound page, updated by BindData.
        /// </summary>
        public int chkNum;
        public int currPage;
        public string act;
        public string result;

        /// <summary>
        /// Total matching rows from the pager's GetRdCnt; it must be set before it is read, or the
        /// unboxing cast fails.
        /// </summary>
        public int RdCnt
        {
            get { return (int)ViewState["RdCnt"]; }
            set { ViewState["RdCnt"] = value; }
        }
        /// <summary>
        /// Navigation markup made once on the first request and kept for postbacks.
        /// </summary>
        public string PageInfo
        {
            get { return ViewState["PageInfo"].ToString(); }
            set { ViewState["PageInfo"] = value; }
        }
        /// <summary>
        /// This page's own path plus ?, given to ShowPageNavigation.
        /// </summary>
        public string PageName
        {
            get { return ViewState["PageName"].ToString(); }
            set { ViewState["PageName"] = value; }
        }
        /// <summary>
        /// Accumulated WHERE fragment; BindData reads it from ViewState on postbacks.
        /// </summary>
        public string SqlCondition
        {
            get { return ViewState["SqlCondition"].ToString(); }
            set { ViewState["SqlCondition"] = value; }
        }
        public string KeyWords
        {
            get { return ViewState["KeyWords"].ToString(); }
            set { ViewState["KeyWords"] = value; }
        }
        /// <summary>
        /// Picks which empty-list message BindData shows.
        /// </summary>
        public bool IfSearch
        {
            get { return (bool)ViewState["IfSearch"]; }
            set { ViewState["IfSearch"] = value; }
        }
        
        private void Page_Load(object sender, EventArgs e)
        {
            // Taken from the URL on every request so that a postback rebinds the page being
            // viewed; -1, meaning absent, becomes 1.
            currPage = context.GetIntFromQueryString("Page");
            if (currPage == -1) { currPage = 1; }
            if (!Page.IsPostBack)
            {
                LoadEmployeeStatusItems();
                PageName = Request.CurrentExecutionFilePath+"?";
                IfSearch = false;
                // The filter starts with on-job employees only; this exact text is what the status
                // parameter later replaces.
                SqlCondition = "status="+((int)EmployeeStatus.OnJob).ToString("d");
                string KeyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(KeyWords))
                {
                    SqlCondition += " AND";
                    txtKeyWords.Text = KeyWords;
                    // Quotes are doubled, so a keyword O'Neil is written as O''Neil within the
                    // literal.
                    string keyWordsLiteral = KeyWords.Replace("'", "''");
                    string searchField = "Name";
                    //搜索字段：（1：员工姓名，2：员工地址）
                    string ddlSearchFieldValue = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // A value of 1 gives Name and any other non-empty value Address; no value
                    // leaves Name.
                    if (!string.IsNullOrEmpty(ddlSearchFieldValue))
                    {
                        if (ddlSearchFieldValue == "1")
                        {
                            searchField = "Name";
                        }
                        else
                        {
                            searchField = "Address";
                        }
                    }
                    
                    SqlCondition = SqlCondition + " " + searchField;
                    //搜索类型：（1：模糊搜索，2：精确搜索）
                    string ddlSearchTypeValue = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    // An empty or missing type gives the contains match, as does any value other
                    // than 2: keywords Li on Name build status=<OnJob value> AND Name LIKE '%Li%'.
                    if (!string.IsNullOrEmpty(ddlSearchTypeValue))
                    {
                        if (ddlSearchTypeValue != "2")
                        {
                            SqlCondition = SqlCondition + " LIKE '%" + keyWordsLiteral + "%'";
                        }
                        else if (ddlSearchTypeValue == "2")
                        {
                            SqlCondition = SqlCondition + " ='" + keyWordsLiteral + "'";
                        }
                    }
                    else {
                        SqlCondition = SqlCondition + " LIKE '%" + keyWordsLiteral + "%'";
                    }

                    // If no item carries the value, FindByValue returns null and the thrown
                    // exception is ignored, leaving the list cleared.
                    try
                    {
                        this.ddlSearchField.ClearSelection();
                        this.ddlSearchField.Items.FindByValue(ddlSearchFieldValue).Selected = true;
                    }
                    catch { }
                    try
                    {
                        this.ddlSearchType.ClearSelection();
                        this.ddlSearchType.Items.FindByValue(ddlSearchTypeValue).Selected = true;
                    }
                    catch { }

                    IfSearch = true;
                }
                //状态
                int status = context.GetIntFromQueryString("status");
                // -1 means absent. With status=4 the fragment status=<OnJob value> AND Name LIKE
                // '%Li%' becomes Status=4 AND Name LIKE '%Li%'.
                if (status != -1)
                {
                    // The chosen status takes the place of the default one.
                    SqlCondition = SqlCondition.Replace("status="+((int)EmployeeStatus.OnJob).ToString("d"), "Status=" + status.ToString());
                    IfSearch = true;
                    try
                    {
                        this.ddlEmpmloyeeStatus.ClearSelection();
                        this.ddlEmpmloyeeStatus.Items.FindByValue(status.ToString()).Selected = true;

                    }
                    catch { }
                }
                Creator pagerObj = new Creator(Stlye.Default);
                // The count comes from the stored fragment, so it matches the rows BindData will
                // fetch.
                RdCnt = pagerObj.GetRdCnt(employeeObj.GetDataListCnt(SqlCondition));
                // currPage goes by ref, so the navigation can adjust it before it is saved in
                // hfCurrPage and bound.
                PageInfo = pagerObj.ShowPageNavigation(ref currPage,RdCnt, pageSize, 10, PageName, "");
                hfCurrPage.Value = currPage.ToString();

                BindData(currPage);
            }
        }
        

        private void BindData(int currPage)
        {           
            // SQL Server 2000 sorts by the ID cast to int, other versions by the raw column; in
            // both the highest ID comes first.
            string sortExpression = VA.FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000 ? "cast(EmployeeID as int) DESC" : "EmployeeID DESC";
            DataTable tbl = employeeObj.GetDataList(currPage,pageSize,SqlCondition,sortExpression);
            int rowCount = tbl.Rows.Count;
            this.chkNum = rowCount;
            // With no rows, the repeater is hidden and lblHidden explains why.
            if (rowCount == 0)
            {
                this.myRepeater.Visible = false;
                // Without a filter the message only says there are no records; a search gets the
                // no-matching-records text.
                if (!this.IfSearch)
                {
                    this.lblHidden.Text = "<div class='noRecord'>暂无记录.</div>";
                    return;
                }

                String searchinfo = "没有找到符合查询条件的记录";

                lblHidden.Text = "<div class='noRecord'>"+searchinfo+".</div>";
                return;
            }
            this.myRepeater.DataSource = tbl;
            this.myRepeater.DataBind();
        }
        
        /// <summary>
        /// Serves every list LinkButton; the button's CommandName is passed to showActResult on the
        /// client.
        /// </summary>
        public void Act(Object sender, EventArgs e)
        {
            string act = ((LinkButton)sender).CommandName;
            
            // If no ckb_dataItem checkbox is posted, a prompt is written and the response ends.
            if(StringHelper.IsNullOrEmpty(Request["ckb_dataItem"]))
            {
                Response.Write("请选择要操作的项!");
                Response.End();
            }
            string[] arrIDs = Request.Form["ckb_dataItem"].Split(',');
            if(arrIDs.Length == 0)
            {
                Response.Write("请选择要操作的项!");
                Response.End();
            }
            // The script goes out with this response, then the current page is bound again with
            // the stored filter.
            JsHelper2013.ExecClientScript(this.ClientScript, this, "showActResult('" + act + "');");
            BindData(currPage);
        }

        #region btnSearch_Click(监听搜索按钮的提交事件)
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string KeyWords = txtKeyWords.Text.Trim();
            string ddlSearchFieldValue = ddlSearchField.SelectedValue;
            string ddlSearchTypeValue = ddlSearchType.SelectedValue;
            string ddlEmpmloyeeStatusValue = this.ddlEmpmloyeeStatus.SelectedValue;
            //=========================================================
            string qryStr = "keywords=" + Server.UrlEncode(KeyWords) + "&searchfield=" + ddlSearchFieldValue + "&searchtype=" + ddlSearchTypeValue + "&status=" + ddlEmpmloyeeStatusValue ;
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qryStr, true);
        }
        #endregion
        #region ddlEmpmloyeeStatus_SelectedIndexChanged 员工状态选择刷新

        /// <summary>
        /// Reusing the search handler keeps the keywords, field and type in the redirect along with
        /// the new status.
        /// </summary>
        protected void ddlEmpmloyeeStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The list is searched again with the chosen status.
            btnSearch_Click(sender, e);
        }
        #endregion

        #region LoadEmployeeStatusItems 加载员工状态下拉框Items
        /// <summary>
        /// 加载员工状态下拉框Items
        /// </summary>
        public void LoadEmployeeStatusItems()
        {
            // The prompt item has an empty value; each enum member follows with its number as
            // value, matching the status parameter read in Page_Load.
            this.ddlEmpmloyeeStatus.Items.Add(new ListItem("员工状态", ""));
            Array arrState = Enum.GetValues(typeof(EmployeeStatus));
            foreach (int state in arrState)
            {
                ListItem li = new ListItem(EnumConverter.Convert_EmployeeStatus_ToText(state.ToString()), state.ToString());
                this.ddlEmpmloyeeStatus.Items.Add(li);
            }
        }
        #endregion

        #region GetDisablePropertyValue 获取限制属性 该方法提供客户端在绑定数据控件时调用
        /// <summary>
        /// 获取限制属性 该方法提供客户端在绑定数据控件时调用
        /// </summary>
        /// <param name="accountState">状态</param>
        /// <returns>返回值</returns>
        public string GetDisablePropertyValue(byte accountState)
        {
            // Gives the empty string for any state.
            return "";

        }
        #endregion

        
    }

}
