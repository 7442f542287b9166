/*
 * Serves an employee list whose rows are loaded and paged through client callbacks. The first GET
 * only fills the status drop-down, builds the WHERE fragment from the query string into ViewState
 * and puts the start page in hfCurrPage. RaiseCallbackEvent passes act|customArg|pageIndex to Act.
 * Act's 'PageTo' sets RdCnt, binds the requested page through BindData and returns the rendered
 * repeater. BindData also refreshes the pager text in pageInfo, and ShowNoRecordInfo turns RdCnt
 * and IfSearch into an empty-list message. Searching redirects with a new query string.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Controls.Pager;
using PRINENOR.Modules.DevTemplate.Core;
using PRINENOR.Modules.DevTemplate.Core.Enums;
using PRINENOR.Modules.DevTemplate.Core.Business;

namespace PRINENOR.Modules.DevTemplate
{
	public class employee_editlist_nofresh_6 : PRINENOR.FX.WebBase.BasePage_Admin_EditList, ICallbackEventHandler
	{
        #region 字段 
        /// <summary>
        /// One Employee business object serves both the count query and the page query.
        /// </summary>
        Employee employeeObj = new Employee();
        #region 属性
        #region 分页
        /// <summary>
        /// RdCnt and PageCnt are plain fields, not ViewState, so they hold values only during the
        /// request in which Act or BindData sets them.
        /// </summary>
        public int RdCnt;
        public int PageCnt;
        #endregion
        public int chkNum;
        /// <summary>
        /// Pager HTML from AjaxCreator, refreshed by BindData only when the bound page has rows.
        /// </summary>
        public string pageInfo;
        public int currPage;
        public string act;
        /// <summary>
        /// 保存操作结果，传出到客户端
        /// </summary>
        public string result;

        /// <summary>
        /// 查询条件
        /// </summary>
        public String SqlCondition
        {
            // Kept in ViewState so callback requests reuse the filter built on the first GET. The
            // getter throws if the entry was never set.
            get { return ViewState["SqlCondition"].ToString(); }
            set { ViewState["SqlCondition"] = value; }
        }
        /// <summary>
        /// 是否进行搜索
        /// </summary>
        public bool IfSearch
        {
            // True when the query string carried keywords or a status. ShowNoRecordInfo uses it to
            // choose its message.
            get { return (bool)ViewState["IfSearch"]; }
            set { ViewState["IfSearch"] = value; }
        }
        #endregion
        #endregion


        #region ---页面声明区---
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlEmpmloyeeStatus;
        protected System.Web.UI.WebControls.DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.DropDownList ddlSearchType;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater myRepeater;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        #endregion


        #region 页面加载
		/// <summary>
		/// Only the first GET does work here, and no rows are bound. The list is filled by the
		/// PageTo branch of Act.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
            if (!Page.IsPostBack)
            {
                LoadEmployeeStatusItems();
            
                #region 获取查询条件
                ////当前页
                int currPage = context.GetIntFromQueryString("page");
                if (currPage == -1)
                {
                    currPage = 1;
                }
                hfCurrPage.Value = currPage.ToString();

                // Default filter: no search, and on-job employees only.
                IfSearch = false;
                //绑定查询条件
                SqlCondition = "status=" + ((int)EmployeeStatus.OnJob).ToString("d");
                #region 关键字
                {
                    string keywordsVal = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    // The clause is built in pieces: ' AND', then the column, then the comparison.
                    if (!string.IsNullOrEmpty(keywordsVal))//关键字已赋值
                    {
                        SqlCondition += " AND";

                        txtKeyWords.Text = keywordsVal;

                        //查询字段
                        string akSearchField = "Name";
                        // A searchfield of "1", or none, keeps Name; any other value switches to
                        // Address.
                        string searchfield = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                        if (!string.IsNullOrEmpty(searchfield))
                        {
                            if (searchfield == "1")
                            {
                                akSearchField = "Name";
                            }
                            else
                            {
                                akSearchField = "Address";
                            }
                        }
                        SqlCondition += " " + akSearchField;
                        //查询类型
                        string searchtypeVal = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // Single quotes are doubled so the keyword stays inside the SQL string
                        // literal; O'Neil becomes O''Neil.
                        string keywordsLiteral = keywordsVal.Replace("'", "''");
                        // A searchtype of "2" compares with '='. Any other value, or none, uses
                        // LIKE '%...%'. For example, keywords=abc, searchfield=2 and no searchtype
                        // give "status=... AND Address LIKE '%abc%'".
                        if (!string.IsNullOrEmpty(searchtypeVal))
                        {
                            if (searchtypeVal != "2")
                            {
                                SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                            }
                            else if (searchtypeVal == "2")
                            {
                                SqlCondition += " ='" + keywordsLiteral + "'";
                            }
                        }
                        else
                        {
                            SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                        }

                        //绑定查询字段
                        try
                        {
                            ddlSearchField.ClearSelection();
                            // If no item matches, FindByValue returns null and setting Selected
                            // throws. The empty catch then leaves nothing selected.
                            ddlSearchField.Items.FindByValue(searchfield).Selected = true;
                        }
                        catch
                        {
                        }

                        //绑定查询类型
                        try
                        {
                            ddlSearchType.ClearSelection();
                            ddlSearchType.Items.FindByValue(searchtypeVal).Selected = true;
                        }
                        catch
                        {
                        }

                        IfSearch = true;
                    }
                }
                #endregion
                #region 员工状态
                {
                    int statusVal = context.GetIntFromQueryString("status");
                    // A value of -1 means no status was given. Otherwise the default status text
                    // is replaced, so with status=3 the clause "status=<OnJob> AND ..." becomes
                    // "Status=3 AND ...".
                    if (statusVal != -1)
                    {
                        // The chosen status takes the place of the default one.
                        SqlCondition = SqlCondition.Replace("status=" + ((int)EmployeeStatus.OnJob).ToString("d"), "Status=" + statusVal);

                        IfSearch = true;

                        //绑定下拉框
                        try
                        {
                            ddlEmpmloyeeStatus.ClearSelection();
                            ddlEmpmloyeeStatus.Items.FindByValue(statusVal.ToString()).Selected = true;
                        }
                        catch
                        {
                        }
                    }
                }
                #endregion
                #endregion
            }
		}
        #endregion


        #region 其它方法
        /// <summary>
        /// Binds the requested page to the repeater even when it is empty, then builds pager text
        /// from RdCnt. The caller must set RdCnt first, as Act does.
        /// </summary>
        private void BindData(int currPage)
        {
            // 适应两个版本的数据库，使与新建时的默认查询兼容
            string sort = FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000 ? "cast(EmployeeID as int) DESC" : "EmployeeID DESC";
            // On SQL2000 the sort casts EmployeeID to int; otherwise the column is sorted as it
            // stands. pageSize is inherited from the base page.
            DataTable dt = employeeObj.GetDataList(currPage, pageSize, SqlCondition, sort);
            int chkNum = dt.Rows.Count;
            this.chkNum = chkNum;
            myRepeater.DataSource = dt;
            myRepeater.DataBind();

            // PageCnt is reset to 0 on each call and filled by the pager only when rows exist. An
            // empty page reports 0 pages and leaves pageInfo unchanged.
            int PageCnt = 0;
            if (chkNum > 0)
            {
                //重新初始化pageInfo属性（否则该属性无变化）
                this.pageInfo = new AjaxCreator().ShowPageNavigation(currPage, RdCnt, this.pageSize, 10, "", out PageCnt);
            }
            this.PageCnt = PageCnt;
        }
        #endregion




        #region 方法
        #region 实现回调接口
        /// <summary>
        /// Returns what Act stored in result during RaiseCallbackEvent.
        /// </summary>
        public string GetCallbackResult()
        {
            return result;
        }

        public void RaiseCallbackEvent(string eventArgument)
        {
            // The argument must have the form act|customArg|pageIndex, for example "PageTo||3". A
            // '|' at index 0, or none at all, throws, and fewer than three parts fail on the
            // index.
            if (eventArgument.IndexOf("|") > 0)//一般回调
            {
                string[] args = eventArgument.Split('|');
                string _act = args[0];
                string _customArg = args[1];
                string _pageIndex = args[2];
                Act(_act, _customArg,_pageIndex);
            }
            else
            {
                throw new Exception("参数错误！");
            }
        }

        public void Act(string actName, string customArg, string pageIndex)
        {
            // PageTo comes before the ids check, so its customArg may be empty. It recounts, binds
            // the page named by pageIndex (which must parse as an int) and returns the rendered
            // repeater.
            if (actName == "PageTo")
            {
                RdCnt = employeeObj.GetDataListCnt(SqlCondition);
                BindData(int.Parse(pageIndex));

                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);

                return;
            }
            // Other actions need customArg in the form ids$containerId; without a '$', reading the
            // second part fails.
            string ids = customArg.Split('$')[0];//参数值
            string DivId = customArg.Split('$')[1];//要更新的容器ID
            // An empty ids value writes an error line and ends the response.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            // Del recounts and rebinds the page, and result ends as "Server:Del:<DivId>:<ids>",
            // for example "Server:Del:row7:7".
            if (actName == "Del")
            {
                RdCnt = employeeObj.GetDataListCnt(SqlCondition);
                BindData(int.Parse(pageIndex));

                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                result = "Server:" + actName + ":" + DivId + ":" + ids;
                return;
            }
            // SetStatus only echoes the action, container id and ids back.
            if (actName == "SetStatus")
            {
                result = "Server:" + actName + ":" + DivId + ":" + ids;
                return;
            }
        }
        #endregion //实现回调接口


        #region 事件处理
        /// <summary>
        /// Rebuilds the query string from the controls and redirects, so Page_Load parses the
        /// filter again on a fresh GET. Only the keywords are URL-encoded.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string keywords = txtKeyWords.Text.Trim();
            string searchfield = ddlSearchField.SelectedValue;
            string searchtype = ddlSearchType.SelectedValue;
            string status = ddlEmpmloyeeStatus.SelectedValue;
            string qs = "keywords=" + Server.UrlEncode(keywords)
                + "&searchfield=" + searchfield
                + "&searchtype=" + searchtype
                + "&status=" + status;
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qs, true);
        }

        protected void ddlEmpmloyeeStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The list is searched again with the chosen status.
            btnSearch_Click(sender, e);
        }
        #endregion

        #region 非事件方法
        /// <summary>
        /// Adds a prompt item with an empty value, then one item per EmployeeStatus value. Unboxing
        /// to int requires the enum's underlying type to be int.
        /// </summary>
        public void LoadEmployeeStatusItems()
        {
            //加载员工状态下拉框：
            this.ddlEmpmloyeeStatus.Items.Add(new ListItem("员工状态", ""));
            Array values = Enum.GetValues(typeof(EmployeeStatus));
            foreach (int value in values)
            {
                ListItem li = new ListItem(EnumConverter.Convert_EmployeeStatus_ToText(value.ToString()), value.ToString());
                this.ddlEmpmloyeeStatus.Items.Add(li);
            }
        }

        /// <summary>
        /// Returns an empty string for every accountState; the argument is not read.
        /// </summary>
        public string GetDisablePropertyValue(byte accountState)
        {
            return "";
        }

        /// <summary>
        /// 显示“无记录”信息
        /// </summary>
        /// <returns></returns>
        public string ShowNoRecordInfo()
        {
            // Reads the RdCnt field, which holds a count only after Act has set it in the same
            // request. A zero count yields the 'no records yet' or 'nothing matches' text
            // depending on IfSearch; any other count yields an empty string.
            if (this.RdCnt == 0)
            {
                if (!IfSearch)
                {
                    return "<div class='noRecord'>暂无记录.</div>";
                }
                else
                {
                    return "<div class='noRecord'>没有找到符合查询条件的记录.</div>";
                }
            }
            else//this.RdCnt>0
            {
                return "";
            }
        }
        #endregion
        #endregion
    }
}
