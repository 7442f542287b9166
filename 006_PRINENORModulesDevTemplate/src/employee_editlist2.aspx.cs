/*
 * Shows one server-rendered page of employees, with paging carried in the query string. Every
 * request reads the page number from the Page parameter. The first request also turns the
 * keywords, search field, search type and status parameters into a SQL WHERE fragment, counts the
 * matches, builds the navigation and binds that page. The fragment, count and navigation stay in
 * ViewState, so postbacks from the list's LinkButtons can rebind the same page through Act.
 * Searches and status changes redirect here with new query-string values.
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


namespace PRINENOR.Modules.DevTemplate
{
    public partial class employee_editlist2 : BasePage_Admin_EditList
    {
        /// <summary>
        /// Business object used both to count and to fetch rows.
        /// </summary>
        Employee employeeObj = new Employee();
        
        /// <summary>
        /// Number of rows bound on the current page, set by BindData.
        /// </summary>
        public int chkNum;
        public int currPage;
        public string act;
        public string result;

        /// <summary>
        /// Total of matching rows as returned by the pager's GetRdCnt, kept across postbacks.
        /// </summary>
        public int RdCnt
        {
            get { return (int)ViewState["RdCnt"]; }
            set { ViewState["RdCnt"] = value; }
        }
        public string PageInfo
        {
            get { return ViewState["PageInfo"].ToString(); }
            set { ViewState["PageInfo"] = value; }
        }
        /// <summary>
        /// This page's path followed by ?, handed to ShowPageNavigation.
        /// </summary>
        public string PageName
        {
            get { return ViewState["PageName"].ToString(); }
            set { ViewState["PageName"] = value; }
        }
        /// <summary>
        /// WHERE fragment kept in ViewState so that Act can rebind on postback; reading it before
        /// Page_Load sets it throws.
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
        public bool IfSearch
        {
            get { return (bool)ViewState["IfSearch"]; }
            set { ViewState["IfSearch"] = value; }
        }
        
        private void Page_Load(object sender, EventArgs e)
        {
            // Read on every request, postbacks included, so Act rebinds the page named in the URL;
            // a missing value (-1) means page 1.
            currPage = context.GetIntFromQueryString("Page");
            if (currPage == -1) { currPage = 1; }
            if (!Page.IsPostBack)
            {
                LoadEmployeeStatusItems();
                PageName = Request.CurrentExecutionFilePath + "?";
                IfSearch = false;
                // The default filter keeps only on-job employees; the status replacement below
                // searches for this exact text.
                SqlCondition = "status=" + ((int)EmployeeStatus.OnJob).ToString("d");
                string keyWordsValue = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keyWordsValue))
                {
                    SqlCondition += " AND";
                    txtKeyWords.Text = keyWordsValue;
                    // Doubling single quotes keeps a keyword such as O'Neil inside the literal as
                    // O''Neil.
                    string keyWordsLiteral = keyWordsValue.Replace("'", "''");
                    string fieldName = "Name";
                    //搜索字段：（1：员工姓名，2：员工地址）
                    string fieldValue = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    if (!string.IsNullOrEmpty(fieldValue))
                    {
                        // A value of 1 means Name and any other non-empty value means Address; a
                        // missing value keeps Name.
                        fieldName = fieldValue == "1" ? "Name" : "Address";
                    }

                    SqlCondition = SqlCondition + " " + fieldName;
                    //搜索类型：（1：模糊搜索，2：精确搜索）
                    string typeValue = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    // Every value except 2, null included, gives a contains match; searchtype 2
                    // gives an equality test such as Name ='Li'.
                    if (typeValue != "2")
                    {
                        SqlCondition = SqlCondition + " LIKE '%" + keyWordsLiteral + "%'";
                    }
                    else if (typeValue == "2")
                    {
                        SqlCondition = SqlCondition + " ='" + keyWordsLiteral + "'";
                    }

                    // FindByValue gives null for a value that has no item, so the exception is
                    // swallowed and the list is left with no selection.
                    try
                    {
                        this.ddlSearchField.ClearSelection();
                        this.ddlSearchField.Items.FindByValue(fieldValue).Selected = true;
                    }
                    catch { }
                    try
                    {
                        this.ddlSearchType.ClearSelection();
                        this.ddlSearchType.Items.FindByValue(typeValue).Selected = true;
                    }
                    catch { }

                    IfSearch = true;
                }
                //状态
                int statusValue = context.GetIntFromQueryString("status");
                // A result of -1 means no status. Example: status=2 turns status=<OnJob value> AND
                // Name LIKE '%Li%' into Status=2 AND Name LIKE '%Li%'.
                if (statusValue != -1)
                {
                    // The chosen status takes the place of the default one.
                    SqlCondition = SqlCondition.Replace("status=" + ((int)EmployeeStatus.OnJob).ToString("d"), "Status=" + statusValue.ToString());
                    IfSearch = true;
                    try
                    {
                        this.ddlEmpmloyeeStatus.ClearSelection();
                        this.ddlEmpmloyeeStatus.Items.FindByValue(statusValue.ToString()).Selected = true;
                    }
                    catch { }
                }
                Creator pager = new Creator(Stlye.Default);
                RdCnt = pager.GetRdCnt(employeeObj.GetDataListCnt(SqlCondition));
                // currPage is passed by ref, so the pager may change it; the value it leaves is
                // stored in hfCurrPage and bound below.
                PageInfo = pager.ShowPageNavigation(ref currPage, RdCnt, pageSize, 10, PageName, "");
                hfCurrPage.Value = currPage.ToString();

                BindData(currPage);
            }
        }
        

        private void BindData(int currPage)
        {
            // On SQL Server 2000 rows are sorted by the ID cast to int, on other versions by the
            // column itself; in both cases the highest ID comes first.
            string orderBy = VA.FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000 ? "cast(EmployeeID as int) DESC" : "EmployeeID DESC";
            DataTable table = employeeObj.GetDataList(currPage, pageSize, SqlCondition, orderBy);
            int rowCount = table.Rows.Count;
            this.chkNum = rowCount;
            // An empty page hides the repeater and shows a message that depends on whether a
            // filter was applied.
            if (rowCount == 0)
            {
                this.myRepeater.Visible = false;
                this.lblHidden.Text = this.IfSearch
                    ? "<div class='noRecord'>没有找到符合查询条件的记录.</div>"
                    : "<div class='noRecord'>暂无记录.</div>";
                return;
            }
            this.myRepeater.DataSource = table;
            this.myRepeater.DataBind();
        }
        
        /// <summary>
        /// Shared handler for the list's LinkButtons; CommandName tells them apart and is passed to
        /// the client function showActResult.
        /// </summary>
        public void Act(Object sender, EventArgs e)
        {
            string commandName = ((LinkButton)sender).CommandName;

            // If no ckb_dataItem checkbox was posted, the response ends with a prompt to select
            // items.
            if (StringHelper.IsNullOrEmpty(Request["ckb_dataItem"]))
            {
                Response.Write("请选择要操作的项!");
                Response.End();
            }
            string[] selectedIDs = Request.Form["ckb_dataItem"].Split(',');
            if (selectedIDs.Length == 0)
            {
                Response.Write("请选择要操作的项!");
                Response.End();
            }
            // The script is registered for this response, then the page from the URL is rebound
            // with the stored SqlCondition.
            JsHelper2013.ExecClientScript(this.ClientScript, this, "showActResult('" + commandName + "');");
            BindData(currPage);
        }

        #region btnSearch_Click(监听搜索按钮的提交事件)
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // The filters go through the query string so that Page_Load rebuilds the list; only
            // the keywords are URL-encoded.
            string qryStr = "keywords=" + Server.UrlEncode(txtKeyWords.Text.Trim())
                + "&searchfield=" + ddlSearchField.SelectedValue
                + "&searchtype=" + ddlSearchType.SelectedValue
                + "&status=" + ddlEmpmloyeeStatus.SelectedValue;
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qryStr, true);
        }
        #endregion
        #region ddlEmpmloyeeStatus_SelectedIndexChanged 员工状态选择刷新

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
            // The empty-value prompt comes first, then each enum member with its number as value,
            // so FindByValue can match the status parameter.
            this.ddlEmpmloyeeStatus.Items.Add(new ListItem("员工状态", ""));
            foreach (int state in Enum.GetValues(typeof(EmployeeStatus)))
            {
                string value = state.ToString();
                this.ddlEmpmloyeeStatus.Items.Add(new ListItem(EnumConverter.Convert_EmployeeStatus_ToText(value), value));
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
            // Returns the empty string for every state.
            return "";
        }
        #endregion
    }

}
