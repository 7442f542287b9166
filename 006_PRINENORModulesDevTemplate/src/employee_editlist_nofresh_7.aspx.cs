/*
 * Lists employees a page at a time through an ASP.NET client callback. Page_Load, on the first
 * request, builds a SQL filter from the keywords, searchfield, searchtype and status query
 * parameters and keeps it in ViewState. RaiseCallbackEvent splits the client's "action|args|page"
 * string and passes it to Act. For paging, Act counts matching rows, binds the repeater via
 * BindData and renders its HTML into result, which GetCallbackResult returns to the browser. The
 * search button and status list redirect back to this page with new query parameters, so every
 * filter change rebuilds SqlCondition from the URL.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;

using PRINENOR.Modules.DevTemplate.Core.Business;

namespace PRINENOR.Modules.DevTemplate
{
    /// <summary>
    /// 编辑 employee_editlist_nofresh_7.aspx 的摘要说明。
    /// </summary>
    public class employee_editlist_nofresh_7 : BasePage_Admin_EditList, System.Web.UI.ICallbackEventHandler    // 一定要实现此接口
    {
        /// <summary>
        /// Total matching rows. It is set by Act before BindData, which passes it to the pager, and
        /// ShowNoRecordInfo reads it.
        /// </summary>
        public int RdCnt;
        public int PageCnt;
        /// <summary>
        /// Number of rows on the current page, as bound to the repeater.
        /// </summary>
        public int chkNum;
        /// <summary>
        /// Pager HTML built by BindData. It stays null when the page has no rows.
        /// </summary>
        public string pageInfo ;
        public int currPage;
        public string act;  //Ajax中的Action
        /// <summary>
        /// Text handed back by GetCallbackResult. It is filled by Act during the same callback.
        /// </summary>
        public string result;   //Ajax返回的String结果   

        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlEmpmloyeeStatus, ddlSearchField, ddlSearchType;
        protected TextBox txtKeyWords;
        protected Button btnSearch;
        protected Repeater myRepeater;
        /// <summary>
        /// Holds the start page taken from the "page" query parameter, so returning from another
        /// page can reopen that page.
        /// </summary>
        protected HiddenField hfCurrPage; //用于存储当前页码

        //筛选条件，根据当前页面情况，放在此处
        public string SqlCondition
        {
            // Read from ViewState, so it must have been set on the first load. If it was never
            // set, ToString on null throws.
            get { return this.ViewState["SqlCondition"].ToString(); }
            set { this.ViewState["SqlCondition"] = value; }
        }

        public bool IfSearch
        {
            // Also read from ViewState. The cast fails if the first load never set it.
            get { return (bool)this.ViewState["IfSearch"]; }
            set { this.ViewState["IfSearch"] = value; }
        }

        private PRINENOR.Modules.DevTemplate.Core.Business.Employee employeeObj = new PRINENOR.Modules.DevTemplate.Core.Business.Employee();
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                LoadEmployeeStatusItems();

                //获取当前页码，用于从别的页面跳转回来时用
                int queryPage = context.GetIntFromQueryString("page");
                // A missing or invalid "page" parameter falls back to page 1.
                if (queryPage == -1)
                {
                    queryPage = 1;///如果参数无效,则默认为1
                }
                this.hfCurrPage.Value = queryPage.ToString();

                // The default filter lists only OnJob employees, using the enum's numeric value.
                IfSearch = false;
                //获取不同状态的员工，实现点击主页上的员工统计查询
                SqlCondition = "status=" + ((int)PRINENOR.Modules.DevTemplate.Core.Enums.EmployeeStatus.OnJob).
                    ToString("d");

                string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);    //关键字检索
                if (!string.IsNullOrEmpty(keyWords))
                {
                    SqlCondition += " AND";
                    txtKeyWords.Text = keyWords;//这样输入框会保持搜索条件
                    // Single quotes are doubled so the keyword can sit inside a SQL string
                    // literal.
                    string keyWordsLiteral = keyWords.Replace("'", "''");

                    string fieldStr = "Name"; //根据查询字段显示不同的字段值
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        // "1" or an empty value searches Name. Any other value searches Address.
                        if (searchField == "1")
                        {
                            fieldStr = "Name";
                        }
                        else
                        {
                            fieldStr = "Address";
                        }
                    }
                    SqlCondition = SqlCondition + " " + fieldStr;

                    string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);//精确查找还是模糊查找
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        // Any type other than "2", or none at all, gives a contains-match. For
                        // example, keyword Li gives "status=N AND Name LIKE '%Li%'". Type "2"
                        // gives "Name ='Li'".
                        if (searchType != "2")
                        {
                            SqlCondition = SqlCondition + " LIKE '%" + keyWordsLiteral + "%'";
                        }
                        else if (searchType == "2")
                        {
                            SqlCondition = SqlCondition + " ='" + keyWordsLiteral + "'";
                        }
                    }
                    else
                    {
                        SqlCondition = SqlCondition + " LIKE '%" + keyWordsLiteral + "%'";
                    }


                    //保持搜索UI状态
                    try
                    {
                        ddlSearchField.ClearSelection();
                        // FindByValue returns null for an unknown value and the resulting
                        // exception is ignored, so the drop-down simply keeps no selection.
                        ddlSearchField.Items.FindByValue(searchField).Selected = true;
                    }
                    catch
                    {
                    }
                    try
                    {
                        ddlSearchType.ClearSelection();
                        ddlSearchType.Items.FindByValue(searchType).Selected = true;
                    }
                    catch
                    {
                    }
                    IfSearch = true;
                }

                //按EmployeeStatus查找
                int empStatus = context.GetIntFromQueryString("status");
                // A status of -1 keeps the OnJob default.
                if (empStatus != -1)
                {
                    // The chosen status takes the place of the default one.
                    SqlCondition = SqlCondition.Replace("status=" + ((int)PRINENOR.Modules.DevTemplate.Core.Enums.EmployeeStatus.OnJob).ToString("d"), "Status=" + empStatus);

                    IfSearch = true;

                    //保持搜索UI状态
                    try
                    {
                        ddlEmpmloyeeStatus.ClearSelection();
                        ddlEmpmloyeeStatus.Items.FindByValue(empStatus.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }
            }
        }

        //这是一般页面绑定数据时所需要的函数 
        private void BindData(int currPage)
        {
            this.currPage = currPage;
            string sqlOrderBy;
            // For SQL Server 2000 the ordering casts EmployeeID to int. Other database versions
            // order by the column directly.
            if (PRINENOR.FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000)
            {
                sqlOrderBy = "cast(EmployeeID as int) DESC";   
            }
            else
            {
                sqlOrderBy = "EmployeeID DESC";    //排序条件 
            }
            // pageSize comes from the base class. RdCnt must already be set, because the pager
            // below uses it.
            DataTable DT = this.employeeObj.GetDataList(currPage, pageSize, SqlCondition, sqlOrderBy);
            int iCnt = DT.Rows.Count;
            chkNum = iCnt;
            this.myRepeater.DataSource = DT;
            this.myRepeater.DataBind();
            int pagesCnt = 0;
            if (iCnt > 0)
            {
                // The pager is only built when the page has rows. Otherwise PageCnt stays 0.
                this.pageInfo = new PRINENOR.Controls.Pager.AjaxCreator().ShowPageNavigation(currPage, RdCnt, pageSize, 10,
                    string.Empty, out pagesCnt);
            }
            this.PageCnt = pagesCnt;
        }


        // 以下是下和Ajax及CallBack相关的

        #region CallBack区域

        public string GetCallbackResult()
        {
            return result;
        }

        /// <summary>
        /// The argument must contain '|' after its first character and split into at least three
        /// parts, for example "PageTo||3". Fewer parts make the index lookups throw.
        /// </summary>
        public void RaiseCallbackEvent(string eventArgument)
        {
            //判断是否有参数从客户端传递过来的值
            if (eventArgument.IndexOf("|") > 0)
            {
                //定义操作的方法
                string action = eventArgument.Split('|')[0];
                //传过来的参数值
                string customArgs = eventArgument.Split('|')[1];
                string pageIndex = eventArgument.Split('|')[2];

                Act(action, customArgs, pageIndex);
                return;
            }
            throw new Exception("参数错误！");
        }
        //用于页面的异步Action请求
        public void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                // The rows are counted first so the pager has the total. The rendered repeater
                // HTML then becomes the callback result.
                this.RdCnt = employeeObj.GetDataListCnt(SqlCondition);
                this.BindData(int.Parse(pageIndex));
                this.result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
                return;
            }

            // customArg takes the form "ids$flag", for example "1080,1082$-1" gives ids
            // "1080,1082" and operateDef "-1". A value without '$' makes the index lookup throw.
            string[] custNums = customArg.Split('$');     //customArg
            string operateDef = custNums[1];   //小于0为禁用，大等于0为启用
            string ids = custNums[0];   //如：1080,1082,1084,...

            // Empty ids end the response with an ERROR text.
            if (ids.Length == 0)
            {
                //不允许为空，说明是错误代码
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();

            }
            string[] empIDs = ids.Split(',');

            if (actName == "Del")
            {
                this.RdCnt = employeeObj.GetDataListCnt(SqlCondition);
                this.BindData(int.Parse(pageIndex));
                this.result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
                //加一个server表明传给后台
                this.result = "Server:" + actName + ":" + operateDef + ":" + ids;

                return;
            }
          
            if (actName == "SetStatus")
            {
                // SetStatus only echoes its arguments back in the same "Server:action:flag:ids"
                // form.
                this.result = "Server:" + actName + ":" + operateDef + ":" + ids;
            }
        }




        #endregion

        #region 搜索

        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            string keyWords = txtKeyWords.Text.Trim();
            string empStatus = ddlEmpmloyeeStatus.SelectedValue;

            string searchField = ddlSearchField.SelectedValue;
            string searchType = ddlSearchType.SelectedValue;

            // Only the keywords are URL-encoded. The redirect makes Page_Load rebuild SqlCondition
            // from these parameters.
            string queryString = "keywords=" + Server.UrlEncode(keyWords) + "&searchfield=" + searchField +
                                  "&searchtype=" + searchType + "&status=" + empStatus;

            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
        }
        #endregion

        #region 自定义搜索

        /// <summary>
        /// A status change runs the same redirect as the search button, carrying over the current
        /// keyword and search choices.
        /// </summary>
        protected void ddlEmpmloyeeStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The list is searched again with the chosen status.
            btnSearch_Click(sender, e);
        }

        #endregion

        #region 员工状态

        public void LoadEmployeeStatusItems()
        {
            // The first item has an empty value, so choosing it sends status= and no status filter
            // is added.
            ddlEmpmloyeeStatus.Items.Add(new ListItem("员工状态", ""));
            Array enumValues = Enum.GetValues(typeof(PRINENOR.Modules.DevTemplate.Core.Enums.EmployeeStatus));
            foreach (int enumValue in enumValues)
            {
                // Each item shows the converter's text for one EmployeeStatus member, with its
                // numeric value as the item value.
                ListItem li = new ListItem(PRINENOR.Modules.DevTemplate.Core.Enums.EnumConverter.Convert_EmployeeStatus_ToText(enumValue.ToString())
                          , enumValue.ToString());
                ddlEmpmloyeeStatus.Items.Add(li);
            }
        }

        #endregion


        #region 记录页面的一些控制方法

        /// <summary>
        /// 返回客户端控件的禁用属性值
        /// </summary>
        /// <param name="accountState"></param>
        /// <returns></returns>
        public string GetDisablePropertyValue(byte accountState)
        {
            return "";
        }


        public string ShowNoRecordInfo()
        {
            // With no rows, the message depends on whether a search or status filter came from the
            // query string.
            if (RdCnt == 0)
            {
                if (!IfSearch)
                {
                    return "<div class='noRecord'>暂无记录.</div>";
                }
                return "<div class='noRecord'>没有找到符合查询条件的记录.</div>";
            }
            return "";
        }
        #endregion
    }
}
