/*
 * Lists employees page by page, with a keyword and status filter taken from the query string and
 * batch actions on checked rows. On the first GET, Page_Load turns the query string into a SQL
 * WHERE fragment and stores it in ViewState. It then counts the matching rows, builds the pager
 * markup and binds the requested page. Later postbacks reuse the stored fragment. The search
 * button and the status list do not filter directly: they redirect to this page with new
 * query-string values, so every filter change runs the first-load path again. A batch delete posts
 * back, deletes each checked ID, then rebinds the page named in the URL.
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

namespace PRINENOR.Modules.DevTemplate.normallisttable
{
    public partial class employee_editlist2 : BasePage_Admin_EditList
    {
        public int chkNum;
        public int currPage;
        public string act;
        public string result;

        /// <summary>
        /// Filter text passed to the Employee count and list calls. It is kept in ViewState so
        /// postbacks filter the same rows. The getter throws if it is read before Page_Load has set
        /// it on the first request.
        /// </summary>
        public string SqlCondition
        {
            get { return ViewState["SqlCondition"].ToString(); }
            set { ViewState["SqlCondition"] = value; }
        }

        /// <summary>
        /// Total number of matching rows, stored in ViewState as text and parsed back to an int on
        /// each read.
        /// </summary>
        public int RdCnt
        {
            get { return Int32.Parse(ViewState["RdCnt"].ToString()); }
            set { ViewState["RdCnt"] = value; }
        }

        public string PageInfo
        {
            get { return ViewState["PageInfo"].ToString(); }
            set { ViewState["PageInfo"] = value; }
        }

        public string PageName
        {
            get { return ViewState["PageName"].ToString(); }
            set { ViewState["PageName"] = value; }
        }

        public string KeyWords
        {
            get { return ViewState["KeyWords"].ToString(); }
            set { ViewState["KeyWords"] = value; }
        }

        /// <summary>
        /// True when the query string carried keywords or a status. BindData uses it to choose
        /// between its two empty-list messages.
        /// </summary>
        public bool IfSearch
        {
            get { return Boolean.Parse(ViewState["IfSearch"].ToString()); }
            set { ViewState["IfSearch"] = value; }
        }


        protected void Page_Load(object sender, EventArgs e)
        {

            // This runs on postbacks too, so Act later rebinds the page number from the URL. A
            // value of -1 is taken as no page given, and page 1 is used.
            currPage = context.GetIntFromQueryString("Page");
            if (currPage == -1)
            {
                currPage = 1;
            }

            if (!Page.IsPostBack)
            {
                // Only filled on the first request, because on postbacks the items come back from
                // ViewState and filling them again would duplicate them.
                LoadEmployeeStatusItems();
                // The trailing '?' lets the pager append its own page parameter to this path.
                PageName = Request.CurrentExecutionFilePath + "?";
                IfSearch = false;

                // The default filter shows on-job employees only. The status block below replaces
                // this exact text, so both places must build the same string.
                SqlCondition = "status=" + ((int)EmployeeStatus.OnJob).ToString("d");

                //process street search
                string sr_kw = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(sr_kw))
                {
                    this.SqlCondition = this.SqlCondition + " AND";
                    this.txtKeyWords.Text = sr_kw;
                    string sr_fd = "Name";
                    string sr_field = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    if (!string.IsNullOrEmpty(sr_field))
                    {
                        if (sr_field == "1")
                        {
                            sr_fd = "Name";
                        }
                        else
                        {
                            sr_fd = "Address";
                        }
                    }
                    // For example, with filtered keyword k, searchfield=2 and no searchtype, the
                    // fragment becomes status=N AND Address LIKE '%k%', where N is the on-job
                    // value. A missing field keeps Name, and any field other than "1" picks
                    // Address.
                    SqlCondition = SqlCondition + " " + sr_fd;

                    string sr_type = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    // Single quotes in the keyword are doubled before it is placed inside a quoted
                    // SQL literal.
                    string sr_literal = ToSqlLiteral(sr_kw);
                    if (!string.IsNullOrEmpty(sr_type))
                    {
                        // Any search type other than "2" gives a contains-match, and so does a
                        // missing type. Only "2" gives an exact match.
                        if (sr_type != "2")
                        {
                            SqlCondition = SqlCondition + " LIKE '%" + sr_literal + "%'";
                        }
                        else if (sr_type == "2")
                        {
                            SqlCondition = SqlCondition + " ='" + sr_literal + "'";
                        }
                    }
                    else
                    {
                        SqlCondition = SqlCondition + " LIKE '%" + sr_literal + "%'";
                    }

                    //回显
                    try
                    {
                        // Shows the search options again in the form. FindByValue returns null for
                        // a missing or unknown value, and the empty catch then leaves nothing
                        // selected.
                        ddlSearchField.ClearSelection();
                        ddlSearchField.Items.FindByValue(sr_field).Selected = true;
                    }
                    catch { }
                    try
                    {
                        ddlSearchType.ClearSelection();
                        ddlSearchType.Items.FindByValue(sr_type).Selected = true;
                    }
                    catch { }
                    IfSearch = true;
                }

                // This runs after the keyword block, so a status in the URL overrides the default
                // status whether or not keywords were given. It also marks the list as searched.
                int target_status = context.GetIntFromQueryString("status");
                if (target_status != -1)
                {
                    // The chosen status takes the place of the default one, for example
                    // "Status=2 AND Name LIKE '%x%'".
                    SqlCondition = SqlCondition.Replace("status=" + ((int)EmployeeStatus.OnJob).ToString("d"), "Status=" + target_status);
                    IfSearch = true;
                    try
                    {
                        ddlEmpmloyeeStatus.ClearSelection();
                        ddlEmpmloyeeStatus.Items.FindByValue(target_status.ToString()).Selected = true;
                    }
                    catch { }
                }


                // The count comes first because the pager needs the total. currPage is passed by
                // ref so the pager can change it, and the hidden field and BindData then use the
                // value it returns.
                Creator c = new Creator(Stlye.RedirectStyle_QueryStringMode);
                RdCnt = employeeObj.GetDataListCnt(SqlCondition);
                PageInfo = c.ShowPageNavigation(ref currPage, RdCnt, pageSize, 10, PageName);
                hfCurrPage.Value = currPage.ToString();
                BindData(currPage);
            }
        }

        #region 数据绑定
        /// <summary>
        /// Loads one page of rows for the stored filter, highest EmployeeID first. It shows either
        /// the rows or a message in lblHidden, and sets chkNum to the number of rows on this page.
        /// </summary>
        private void BindData(int currPage)
        {

            string s_sort = "EmployeeID DESC";
            // On the SQL2000 setting the sort uses EmployeeID cast to int.
            if (DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000)
            { s_sort = "cast(EmployeeID as int) DESC"; }

            DataTable dt = employeeObj.GetDataList(currPage, pageSize, SqlCondition, s_sort);
            int dt_rows = dt.Rows.Count;
            this.chkNum = dt_rows;


            if (dt_rows == 0)
            {
                // With no rows the repeater is hidden, and the message depends on whether a filter
                // was applied.
                myRepeater.Visible = false;
                if (this.IfSearch == false)
                {
                    this.lblHidden.Text = "<div class='noRecord'>暂无记录.</div>";
                }
                else
                {
                    this.lblHidden.Text = "<div class='noRecord'>没有找到符合查询条件的记录.</div>";
                }
            }
            else
            {
                myRepeater.DataSource = dt;
                myRepeater.DataBind();
            }
        }
        #endregion

        #region 响应操作事件
        /// <summary>
        /// Handles both batch link buttons, which are told apart by CommandName. Checkboxes named
        /// ckb_dataItem arrive as one comma-separated string, for example "5,9,12".
        /// </summary>
        public void Act(object sender, EventArgs e)
        {
            LinkButton lbn = (LinkButton)sender;
            string act = lbn.CommandName;
            //判断是否选中了要操作的项
            if (StringHelper.IsNullOrEmpty(Request["ckb_dataItem"]))
            {
                // Response.End stops the request here, so nothing below runs when no item was
                // checked.
                Response.Write("请选择要操作的项!");
                Response.End();
            }
            string ids = Request.Form["ckb_dataItem"];//要操作的项的ID合集
            string[] ids_arr;//要操作的项的ID数组
            ids_arr = ids.Split(',');
            if (ids_arr.Length == 0)
            {
                Response.Write("请选择要操作的项!");
                Response.End();
            }

            //设置状态
            if (act == "SetStatus")
            {
                foreach (string id in ids_arr)
                {
                }
            }

            //删除
            if (act == "Del")
            {
                // Each ID must parse as an int. Otherwise int.Parse throws partway through, after
                // the earlier IDs have already been deleted.
                foreach (string id in ids_arr)
                {
                    employeeObj.Delete(int.Parse(id), out _);
                }
            }

            // The client-side showActResult function receives the action name. The list is then
            // rebound on the page read from the URL in Page_Load.
            JsHelper2013.ExecClientScript(Page.ClientScript, this, "showActResult('" + act + "');");
            BindData(currPage);
        }
        #endregion

        #region 响应查询事件
        /// <summary>
        /// Turns the form values into a query string and redirects to this page, so the first-load
        /// path rebuilds the filter. No Page parameter is sent, so results start on page 1. Only
        /// the keywords are URL-encoded, because the other values come from dropdown items.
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
        /// Each item's value is the number and its text comes from EnumConverter.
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
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example,
        /// O'Neil becomes O''Neil. A null value gives an empty string.
        /// </summary>
        private static string ToSqlLiteral(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Data object used for counting, listing and deleting. A new one is created with each page
        /// instance.
        /// </summary>
        Employee employeeObj = new Employee();
    }
}
