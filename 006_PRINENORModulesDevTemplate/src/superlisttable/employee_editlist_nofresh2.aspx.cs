/*
 * Shows a filtered employee list that pages and runs actions through ASP.NET client callbacks,
 * without reloading the page. The first GET fills the status list, passes the requested page to
 * the client in hfCurrPage and builds the SQL filter from the query string into ViewState. It
 * binds no rows. Each callback goes from RaiseCallbackEvent to Act, which recounts with the stored
 * filter, binds a page and leaves its reply in result for GetCallbackResult. Search and status
 * changes redirect with new query-string values, so the filter is only rebuilt on a fresh GET.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.Controls.Pager;
using PRINENOR.Modules.DevTemplate.Core;
using PRINENOR.Modules.DevTemplate.Core.Business;
using PRINENOR.Modules.DevTemplate.Core.Enums;

#region 页面描述
/* ***********************************************
 * 目的：实现JQ弹出窗口编辑，页面不刷新
 * ***********************************************/
#endregion

namespace PRINENOR.Modules.DevTemplate.superlisttable
{
    public partial class employee_editlist_nofresh2 : BasePage_Admin_EditList, System.Web.UI.ICallbackEventHandler
    {

        /// <summary>
        /// Total number of matching rows. As a plain field it is 0 at the start of every request
        /// and is set only where Act counts.
        /// </summary>
        public int RdCnt;
        public int PageCnt;
        public int chkNum;
        public string pageInfo;
        public int currPage;
        public string act;
        public string result;
        /// <summary>
        /// Built on the first GET and read back from ViewState during callbacks, so callbacks
        /// filter the same rows.
        /// </summary>
        public string SqlCondition
        {
            get { return ViewState["SqlCondition"].ToString(); }
            set { ViewState["SqlCondition"] = value; }
        }

        public bool IfSearch
        {
            get { return Boolean.Parse(ViewState["IfSearch"].ToString()); }
            set { ViewState["IfSearch"] = value; }
        }


        protected void Page_Load(object sender, EventArgs e)
        {

            if (!Page.IsPostBack)
            {
                LoadEmployeeStatusItems();

                // A value of -1 is taken as no page given, so page 1 is used. The value is only
                // passed to the client through hfCurrPage.
                int nofresh_page = context.GetIntFromQueryString("page");
                if (nofresh_page == -1)
                {
                    nofresh_page = 1;
                }
                hfCurrPage.Value = nofresh_page.ToString();

                IfSearch = false;

                // The default filter shows on-job employees only. The status block below replaces
                // this exact text, so both places must build the same string.
                SqlCondition = "status=" + ((int)EmployeeStatus.OnJob).ToString("d");

                //process street search
                string str_keywords = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(str_keywords))
                {
                    this.SqlCondition = this.SqlCondition + " AND";
                    this.txtKeyWords.Text = str_keywords;
                    string str_searchField = "Name";
                    string query_searchfield = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    if (!string.IsNullOrEmpty(query_searchfield))
                    {
                        if (query_searchfield == "1")
                        {
                            str_searchField = "Name";
                        }
                        else
                        {
                            str_searchField = "Address";
                        }
                    }
                    // For example, with filtered keyword k, searchfield=2 and no searchtype, the
                    // filter becomes status=N AND Address LIKE '%k%'. A missing field keeps Name,
                    // and any value other than "1" selects Address.
                    SqlCondition = SqlCondition + " " + str_searchField;

                    string str_searchType = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    // Single quotes in the keyword are doubled before it is placed inside the
                    // quoted SQL literal.
                    string str_literal = ToSqlLiteral(str_keywords);
                    if (!string.IsNullOrEmpty(str_searchType))
                    {
                        // Only search type "2" gives an exact match. Any other value, or a missing
                        // one, gives a contains-match.
                        if (str_searchType != "2")
                        {
                            SqlCondition = SqlCondition + " LIKE '%" + str_literal + "%'";
                        }
                        else if (str_searchType == "2")
                        {
                            SqlCondition = SqlCondition + " ='" + str_literal + "'";
                        }
                    }
                    else
                    {
                        SqlCondition = SqlCondition + " LIKE '%" + str_literal + "%'";
                    }

                    //回显
                    try
                    {
                        // Shows the used options again in the form. FindByValue returns null for a
                        // missing or unknown value, and the empty catch then leaves nothing
                        // selected.
                        ddlSearchField.ClearSelection();
                        ddlSearchField.Items.FindByValue(query_searchfield).Selected = true;
                    }
                    catch { }
                    try
                    {
                        ddlSearchType.ClearSelection();
                        ddlSearchType.Items.FindByValue(str_searchType).Selected = true;
                    }
                    catch { }
                    IfSearch = true;
                }

                // This runs after the keyword part, so a status in the URL overrides the default
                // status with or without keywords. It also marks the list as searched.
                int target_status = context.GetIntFromQueryString("status");
                if (target_status != -1)
                {
                    // The chosen status takes the place of the default one.
                    SqlCondition = SqlCondition.Replace("status=" + ((int)EmployeeStatus.OnJob).ToString("d"), "Status=" + target_status);
                    IfSearch = true;
                    try
                    {
                        ddlEmpmloyeeStatus.ClearSelection();
                        ddlEmpmloyeeStatus.Items.FindByValue(target_status.ToString()).Selected = true;
                    }
                    catch { }
                }
            }
        }

        #region 数据绑定
        /// <summary>
        /// Binds one page of the stored filter into myRepeater and builds pager markup into
        /// pageInfo when the page has rows. RdCnt must be set first because the pager reads it.
        /// PageCnt receives the pager's page count, or 0 for an empty page.
        /// </summary>
        private void BindData(int currPage)
        {
            // Keeps the bound page number in the currPage field so other members can read which
            // page was bound during this request.
            this.currPage = currPage;
            string s_sort = "EmployeeID DESC";
            // On the SQL2000 setting the sort uses EmployeeID cast to int.
            if (DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000)
            { s_sort = "cast(EmployeeID as int) DESC"; }

            DataTable dt = employeeObj.GetDataList(currPage, pageSize, SqlCondition, s_sort);
            int dt_rows = dt.Rows.Count;
            this.chkNum = dt_rows;

            myRepeater.DataSource = dt;
            myRepeater.DataBind();

            int _PageCnt = 0;
            if (dt_rows > 0)
            {
                AjaxCreator c = new AjaxCreator();
                pageInfo = c.ShowPageNavigation(currPage, RdCnt, pageSize, 10, string.Empty, out _PageCnt);
            }
            this.PageCnt = _PageCnt;
        }
        #endregion

        #region 响应操作事件
        /// <summary>
        /// ASP.NET calls this after RaiseCallbackEvent within the same callback, so it returns what
        /// Act stored in result.
        /// </summary>
        public string GetCallbackResult()
        {
            return this.result;
        }

        /// <summary>
        /// The argument needs three parts split on '|', for example "PageTo|x|3" or
        /// "Del|5,7$del|2". A leading '|' or no '|' throws the exception below, and fewer than
        /// three parts fails on the index.
        /// </summary>
        public void RaiseCallbackEvent(string eventArgument)
        {
            if (eventArgument.IndexOf("|") > 0)
            {
                string action = eventArgument.Split('|')[0];
                string customArg = eventArgument.Split('|')[1];
                string pageIndex = eventArgument.Split('|')[2];
                this.Act(action, customArg, pageIndex);
            }
            else
            {
                throw new Exception("参数错误！");
            }
        }

        public void Act(string actName, string customArg, string pageIndex)
        {
            // Paging recounts with the stored filter, binds the requested page and sends back the
            // rendered repeater HTML.
            if (actName == "PageTo")
            {
                RdCnt = employeeObj.GetDataListCnt(SqlCondition);
                BindData(int.Parse(pageIndex));
                PRINENOR.Utils.Control c = new PRINENOR.Utils.Control();
                result = c.RenderControl(myRepeater);
                return;
            }


            // Other actions expect customArg as ids$action; for example, "5,7$del" gives ids "5,7"
            // and act "del". A customArg without '$' throws on the [1] index.
            string act = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];//要操作的项的ID合集

            if (ids.Length == 0)
            {
                // Writes a reply with an ERROR prefix and ends the response when the ids part is
                // empty.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] ids_arr;
            ids_arr = ids.Split(',');

            string strResult = string.Empty;

            //删除
            if (actName == "Del")
            {
                // After the rebind, result is set to a text summary such as Server:Del:del:5,7,
                // and that summary is what the client receives.
                RdCnt = employeeObj.GetDataListCnt(SqlCondition);
                BindData(int.Parse(pageIndex));
                PRINENOR.Utils.Control c = new PRINENOR.Utils.Control();
                result = c.RenderControl(myRepeater);

                result = "Server:" + actName + ":" + act + ":" + ids;
                return;
            }

            if (actName == "SetStatus")
            {
                // Replies with the same summary format, for example Server:SetStatus:x:5,7.
                result = "Server:" + actName + ":" + act + ":" + ids;
                return;
            }
        }
        #endregion

        #region 响应查询事件
        /// <summary>
        /// Turns the form values into a query string and redirects here, so the first-load path
        /// rebuilds the filter. No page parameter is sent, so the list starts on page 1. Only the
        /// keywords are URL-encoded.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string str_keywords = this.txtKeyWords.Text.Trim();
            string str_srfield = this.ddlSearchField.SelectedValue;
            string str_srtype = this.ddlSearchType.SelectedValue;
            string str_emploeestatus = this.ddlEmpmloyeeStatus.SelectedValue;

            string str_urlPara = "keywords=" + Server.UrlEncode(str_keywords) + "&searchfield=" + str_srfield
                + "&searchtype=" + str_srtype + "&status=" + str_emploeestatus;
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + str_urlPara, true);
        }
        #endregion

        #region 员工状态查询
        protected void ddlEmpmloyeeStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The list is searched again with the chosen status.
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// Adds a placeholder with an empty value, then one item for each EmployeeStatus value.
        /// Each item's value is the number and its text comes from EnumConverter. It is only called
        /// on the first request, because ViewState restores the items on later requests.
        /// </summary>
        public void LoadEmployeeStatusItems()
        {
            ddlEmpmloyeeStatus.Items.Add(new ListItem("员工状态", ""));
            Array typevalues = Enum.GetValues(typeof(EmployeeStatus));
            foreach (int typevalue in typevalues)
            {
                string typetext = EnumConverter.Convert_EmployeeStatus_ToText(typevalue.ToString());
                ListItem li = new ListItem(typetext, typevalue.ToString());
                ddlEmpmloyeeStatus.Items.Add(li);
            }
        }
        #endregion

        public string GetDisablePropertyValue(byte accountState)
        {
            string rtn = "";
            return rtn;
        }

        /// <summary>
        /// When RdCnt is 0, returns one of two empty-list messages chosen by IfSearch; otherwise
        /// returns an empty string. RdCnt is nonzero only in a request where Act has counted.
        /// </summary>
        public string ShowNoRecordInfo()
        {
            if (this.RdCnt == 0)
            {
                if (this.IfSearch == false)
                {
                    return "<div class='noRecord'>暂无记录.</div>";
                }
                else
                {
                    return "<div class='noRecord'>没有找到符合查询条件的记录.</div>";
                }
            }
            return "";
        }

        /// <summary>
        /// Doubles each single quote so the value fits inside a quoted SQL literal; for example,
        /// O'Neil becomes O''Neil. A null value gives an empty string.
        /// </summary>
        private static string ToSqlLiteral(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Data object used for counting and listing. A new one is created with each page or
        /// callback request.
        /// </summary>
        Employee employeeObj = new Employee();
    }
}
