/*
 * Lists employees a page at a time, filtered by a SQL WHERE fragment that the first request builds
 * from the query string. Page_Load stores that fragment and the matching row count in ViewState
 * and registers the pager's client script. Later pages arrive as client callbacks:
 * RaiseCallbackEvent parses the page number and action, then GetCallbackResult binds that page and
 * returns the repeater's markup. Searching and changing the status both redirect back here with
 * new query-string values, so every filter change goes through Page_Load again. A request that
 * carries act is answered by Act alone, which ends the response.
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
    public partial class employee_editlist_nofresh : BasePage_Admin, ICallbackEventHandler
    {
        /// <summary>
        /// Business object that both the first load and the callbacks use to count and fetch rows.
        /// </summary>
        Employee employeeObj = new Employee();

        
        /// <summary>
        /// Number of rows on the page last bound, set in BindData.
        /// </summary>
        public int chkNum;
        /// <summary>
        /// Navigation markup built in BindData; it stays null when the bound page has no rows.
        /// </summary>
        public string pageInfo;
        /// <summary>
        /// Rows per page; the same value goes to the pager so both agree on page boundaries.
        /// </summary>
        public int pageSize = 30;
        /// <summary>
        /// Page to fetch, set by RaiseCallbackEvent before GetCallbackResult binds.
        /// </summary>
        public int currPage;
        public string act;

        /// <summary>
        /// Total of matching rows across all pages, kept in ViewState so callbacks reuse the count
        /// made on the first load; reading it before it is set fails on the unboxing cast.
        /// </summary>
        public int RdCnt
        {
            get { return (int)ViewState["RdCnt"]; }
            set { ViewState["RdCnt"] = value; }
        }      
        /// <summary>
        /// WHERE fragment such as status=&lt;OnJob value&gt; AND Name LIKE '%Li%'; callbacks read
        /// it from ViewState, so it must be set before any paging.
        /// </summary>
        public string SqlCondition
        {
            get { return ViewState["SqlCondition"].ToString(); }
            set { ViewState["SqlCondition"] = value; }
        }
        /// <summary>
        /// Becomes true once keywords or a status came from the query string.
        /// </summary>
        public bool IfSearch
        {
            get { return (bool)ViewState["IfSearch"]; }
            set { ViewState["IfSearch"] = value; }
        }	

        private void Page_Load(object sender, EventArgs e)
        {
            // Filters are built only on the first request; callbacks depend on the ViewState
            // values saved here.
            if (!Page.IsPostBack)
            {
                act = Request.QueryString["act"];
                if(!string.IsNullOrEmpty(act))
                {
                    // Act writes a reply and ends the response, so nothing below runs when act is
                    // present.
                    this.Act(act,Request.QueryString["ids"]);
                }
                LoadEmployeeStatusItems();
                string Page = Request.QueryString["Page"];//表示从URL中获取
                if (string.IsNullOrEmpty(Page))
                {
                    Page = "1";
                }	
                IfSearch = false;
                // By default only on-job employees are listed; the status replacement below looks
                // for this exact text.
                SqlCondition = "status="+((int)EmployeeStatus.OnJob).ToString("d");
                string KeyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(KeyWords))
                {
                    SqlCondition += " AND";
                    txtKeyWords.Text = KeyWords;
                    // Single quotes are doubled so that a keyword such as O'Neil becomes O''Neil
                    // inside the quoted literal.
                    string keyWordsLiteral = KeyWords.Replace("'", "''");
                    string searchField = "Name";
                    //搜索字段：（1：员工姓名，2：员工地址）
                    string ddlSearchFieldValue = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // Search field 1 selects Name and any other non-empty value selects Address; a
                    // missing value keeps Name.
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
                    // Any type except 2, including a missing one, gives a contains match: keywords
                    // Li with searchfield 2 build status=<OnJob value> AND Address LIKE '%Li%'.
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
                    else
                    {
                        SqlCondition = SqlCondition + " LIKE '%" + keyWordsLiteral + "%'";
                    }

                    // FindByValue returns null when no item has the value, so setting Selected
                    // throws; the catch swallows it and the list stays cleared.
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
                // A result of -1 means no status was given. Example: status=3 turns status=<OnJob
                // value> AND Name LIKE '%Li%' into Status=3 AND Name LIKE '%Li%'.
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
                // The count is taken once here, so callbacks page through it without recounting,
                // except after a Delete.
                RdCnt = employeeObj.GetDataListCnt(SqlCondition);
                AjaxCreator pagerObj = new AjaxCreator();
                pagerObj.RegisterClientScript(this, Page, Request.CurrentExecutionFilePath, "dataBar", "initPage()");
            }
        }

        #region BindData 绑定Repeater控件
        /// <summary>
        /// 绑定Repeater控件
        /// </summary>
        private int BindData(int currPage)
        {
            // The fetch uses the currPage field set by RaiseCallbackEvent, and the argument only
            // feeds the navigation; GetCallbackResult passes that same field, so both agree. Rows
            // are sorted by EmployeeID, ascending.
            DataTable tbl = employeeObj.GetDataList(this.currPage, pageSize, SqlCondition, "EmployeeID ASC");
            int dataCount = tbl.Rows.Count;
            this.chkNum = dataCount;

            this.myRepeater.DataSource = tbl.DefaultView;
            this.myRepeater.DataBind();

            // After a Delete the stored total is counted again, so the navigation reflects the
            // rows that remain.
            if (act != null && act == "Delete")
            {
                RdCnt = employeeObj.GetDataListCnt(SqlCondition);
            }
            // If this page has no rows, pageInfo is not built.
            if (dataCount > 0)
            {
                int pageCount = 0;
                pageInfo = new AjaxCreator().ShowPageNavigation(currPage, RdCnt, pageSize, 10, string.Empty, out pageCount);
            }
            return dataCount;
        }
        #endregion

        #region GetCallbackResult 获取回调结果 初始化DataGrid
        /// <summary>
        /// 获取回调结果 初始化DataGrid
        /// </summary>
        /// <returns></returns>
        public string GetCallbackResult()
        {
            // ASP.NET calls RaiseCallbackEvent first, so currPage and act are already parsed when
            // this binds.
            BindData(currPage);
            // The callback result is only the repeater's rendered HTML, not a whole page.
            return new VA.Utils.Control().RenderControl(myRepeater);
        }
        #endregion

        #region RaiseCallbackEvent 触发回调事件
        /// <summary>
        /// 触发回调事件
        /// </summary>
        /// <param name="eventArgument"></param>
        public void RaiseCallbackEvent(string eventArgument)
        {
            // The argument is either page|action or just page: 3|Delete gives page 3 and act
            // Delete, and 3 gives page 3. The part before the bar must be an integer or int.Parse
            // throws; a bar at index 0 falls to the else branch.
            if (eventArgument.IndexOf("|") > 0)
            {
                this.currPage = int.Parse(eventArgument.Split('|')[0]);
                this.act = eventArgument.Split('|')[1];
            }
            else
            {
                currPage = int.Parse(eventArgument);
            }
            
        }
        #endregion


        /// <summary>
        /// Answers an act request with a plain-text reply, ERROR plus a message when ids is empty
        /// and OK otherwise; the act value itself does not change the reply.
        /// </summary>
        public void Act(string act, string ids)
        {
            if (string.IsNullOrEmpty(ids))
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                // Response.End stops the request here, so OK is not written after the error.
                Response.End();
            }
            Response.Write("OK");
            Response.End();
        }

        #region btnSearch_Click(监听搜索按钮的提交事件)
        /// <summary>
        /// 监听搜索按钮的提交事件
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string KeyWords = txtKeyWords.Text.Trim();
            string ddlSearchFieldValue = ddlSearchField.SelectedValue;
            string ddlSearchTypeValue = ddlSearchType.SelectedValue;
            string ddlEmpmloyeeStatusValue = ddlEmpmloyeeStatus.SelectedValue;
            // The filters travel in the query string so that Page_Load rebuilds SqlCondition from
            // them; only the keywords are URL-encoded.
            string qryStr = "keywords=" + Server.UrlEncode(KeyWords) + "&searchfield=" + ddlSearchFieldValue + "&searchtype=" + ddlSearchTypeValue + "&status=" + ddlEmpmloyeeStatusValue;
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qryStr, true);
        }

        #endregion
        #region ddlEmpmloyeeStatus_SelectedIndexChanged 改换员工状态刷新列表

        protected void ddlEmpmloyeeStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the status is sent, so keywords and search choices are dropped. The key is
            // Status, and Page_Load still finds it because query-string lookup ignores case.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + "Status=" + ddlEmpmloyeeStatus.SelectedValue, true);
        }
        #endregion

        #region LoadEmployeeStatusItems 加载员工状态下拉框Items
        /// <summary>
        /// 加载员工状态下拉框Items
        /// </summary>
        public void LoadEmployeeStatusItems()
        {
            // The entry with an empty value comes first as the prompt; each enum member follows
            // with its number as value, which Page_Load matches through FindByValue.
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
            // Returns the empty string for every state.
            return "";
        }
        #endregion
    }

}
