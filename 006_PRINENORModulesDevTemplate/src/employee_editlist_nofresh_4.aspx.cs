/*
 * Lists employees for an admin page, filtered by keyword, search field, match type and status read
 * from the query string, and pages the rows through ASP.NET client callbacks. On the first request
 * Page_Load stores the page number in a hidden field and builds the SQL filter SqlCondition, which
 * view state keeps for later callbacks. RaiseCallbackEvent splits each callback argument and
 * passes it to Act. Paging goes through Act: it fills RdCnt with the matching row count, then
 * BindData binds one page. Searching, or changing the status list, redirects back here with a
 * fresh query string.
 */
using System;
using System.Web;
using PRINENOR.FX.WebBase;
using PRINENOR.Controls.Pager;
using PRINENOR.Modules.DevTemplate.Core.Business;
using PRINENOR.Modules.DevTemplate.Core.Enums;
using PRINENOR.Utils;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace PRINENOR.Modules.DevTemplate
{
	public class employee_editlist_nofresh_4 : BasePage_Admin, ICallbackEventHandler
	{

		/// <summary>
		/// Count of rows matching SqlCondition; Act fills it before BindData.
		/// </summary>
		public int RdCnt;
		public int PageCnt;
		public int chkNum;
		/// <summary>
		/// Navigation markup, left unchanged when a page comes back empty.
		/// </summary>
		public string pageInfo;

        protected HtmlHead Head1;
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
		


		public int currPage;

		public string act;
		/// <summary>
		/// GetCallbackResult hands this back; a ShowPager call does not change it.
		/// </summary>
		public string result;

		
		protected DropDownList ddlEmpmloyeeStatus;

        protected DropDownList ddlSearchField;
	    protected DropDownList ddlSearchType;
	    protected TextBox txtKeyWords;
	    protected Button btnSearch;

	    protected Repeater myRepeater;

		protected HiddenField hfCurrPage;

        #region 定义页面属性
		public string SqlCondition
		{
			get
			{
				// First-request code stores this; reading it before then throws
				// NullReferenceException.
				return ViewState["SqlCondition"].ToString();
			}
			set
			{
				ViewState["SqlCondition"] = value;
			}
		}

		/// <summary>
		/// 是否执行了搜索
		/// </summary>
		public bool IfSearch
		{
			get
			{
				return (bool)ViewState["IfSearch"];
			}
			set
			{
				ViewState["IfSearch"] = value;
			}
		}
		#endregion
  
		private Employee employeeObj = new Employee();

		public int pageSize = 2;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Only the first request builds the filter; postbacks and callbacks reuse SqlCondition
			// from view state.
			if (!Page.IsPostBack)
			{
                // Must precede the status restore below, since FindByValue finds only added items.
                LoadEmployeeStatusItems();
				#region Get the QueryString

				#region 根据页码获取数据
				var currPage = context.GetIntFromQueryString("page");
				if (currPage == -1)
				{
					currPage = 1;
				}
                // A page value of -1 (treated as absent) becomes 1, e.g. no page parameter stores
                // "1".
                hfCurrPage.Value = currPage.ToString();

				#endregion

				#region Search Condition
				IfSearch = false;
				// Starts as " status=N", N being OnJob's number; the status step below replaces
				// this exact text.
				SqlCondition = " status=" + EmployeeStatus.OnJob.ToString("d");

				#region keyword
				var keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
				if (!String.IsNullOrEmpty(keywords))
				{
					SqlCondition += " AND";
					txtKeyWords.Text = keywords;
					// Doubling quotes keeps the literal intact: O'Neil becomes O''Neil.
					var sqlKeywords = keywords.Replace("'", "''");
					var searchField = "Name";
					var QueryString_SearchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
					// "2" means Address; everything else keeps Name.
					if (!String.IsNullOrEmpty(QueryString_SearchField))
					{
						if (QueryString_SearchField == "1")
						{
							searchField = "Name";
						}
						else if (QueryString_SearchField == "2")
						{
							searchField = "Address";
						}
					}
					SqlCondition += " " + searchField;
					var searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
					// Type "2" adds " Address ='ann'" for ann on Address; any other type adds "
					// Address LIKE '%ann%'".
					if (!String.IsNullOrEmpty(searchType))
					{
						if (searchType != "2")
						{
							SqlCondition += " LIKE '%" + sqlKeywords + "%'";
						}
						else if (searchType == "2")
						{
							SqlCondition += " ='" + sqlKeywords + "'";
						}
					}
					else
					{
						SqlCondition += " LIKE '%" + sqlKeywords + "%'";
					}
					// FindByValue gives null for an unknown value, so the assignment throws; the
					// empty catch leaves the list unselected.
					try
					{
                        ddlSearchField.ClearSelection();
						ddlSearchField.Items.FindByValue(QueryString_SearchField).Selected = true;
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
				#endregion


				var QueryString_EmployeeStatus = context.GetIntFromQueryString("status"); //员工状态
				// E.g. status=3 with no keyword turns " status=N" into " Status=3".
				if (QueryString_EmployeeStatus != -1)
				{
					// The chosen status takes the place of the default one.
					SqlCondition = SqlCondition.Replace(" status=" + EmployeeStatus.OnJob.ToString("d"), " Status=" + QueryString_EmployeeStatus);
					IfSearch = true;
					try
					{
						ddlEmpmloyeeStatus.ClearSelection();
						ddlEmpmloyeeStatus.Items.FindByValue(QueryString_EmployeeStatus.ToString()).Selected = true;
					}
					catch
					{
					}
				}
				#endregion

				#endregion
			}
		}

		/// <summary>
		/// Binds one page sorted by EmployeeID ascending; RdCnt must already hold the total.
		/// </summary>
		private void BindData(int currPage)
		{
		    var dt = employeeObj.GetDataList(currPage, pageSize, SqlCondition, "EmployeeID ASC");

		    var iChkNum = dt.Rows.Count;
			chkNum = iChkNum;

		    myRepeater.DataSource = dt;
			myRepeater.DataBind();

            var PageCnt = 0;  //总页数
            #region 分页数据准备

            // No rows skips the navigation, so PageCnt stays zero.
            if (iChkNum > 0)
            {

                //分页数据准备
                //生成分页输出
                // (当前页码,总记录数,每页记录数,导航显示控件个数,默认URL(为空则表示使用当前URL),out 结果参数总页数)
                pageInfo = new AjaxCreator().ShowPageNavigation(currPage, RdCnt, pageSize, 10, String.Empty, out PageCnt);
            }

            this.PageCnt = PageCnt;


            #endregion



		}


        #region 

        //获取异步回调结果
        public string GetCallbackResult()
        {
            // Called by ASP.NET after RaiseCallbackEvent; returns what Act produced.
            return result;
        }

        public void RaiseCallbackEvent(string eventArgument)
        {
			// Expects action|custom|page, e.g. PageTo||3; fewer than two '|' throws at the third
			// index, and a leading or missing '|' throws the exception below.
			if (eventArgument.IndexOf("|") > 0)
			{
                var actName = eventArgument.Split('|')[0];
                var customArg = eventArgument.Split('|')[1];
                var pageIndex = eventArgument.Split('|')[2];

				Act(actName, customArg, pageIndex);
			}
			else
			{
				throw new Exception("参数错误！");
			}
        }

        /// <summary>
        /// 回调执行方法
        /// </summary>
        /// <param name="actName"></param>
        /// <param name="customArg"></param>
        /// <param name="pageIndex"></param>
        public void Act(string actName, string customArg, string pageIndex)
		{
			// PageTo recounts, rebinds that page and returns the rendered repeater markup.
			if (actName == "PageTo")
			{
                RdCnt = employeeObj.GetDataListCnt(SqlCondition);
				//重新绑定
				BindData(int.Parse(pageIndex));

				//获取输出结果
                result = new Utils.Control().RenderControl(myRepeater);
				return;
			}

			if (actName == "ShowPager")
			{
				return;
			}

			//回调方法重新进行分割，是为了更清楚的看清楚传进来的参数及其分隔方式
			string ids = customArg.Split('$')[1];
			// "5,6$x" gives actArea "5,6" and ids "x"; a customArg lacking '$' throws on the line
			// before.
			string actArea = customArg.Split('$')[0];

			// Empty actArea writes an ERROR message and ends the response.
			if (actArea.Length == 0)
			{
				Response.Write("ERROR|参数[ids]的长度为0!");
				Response.End();
			}

			string[] arrIDs = actArea.Split(',');


			if (actName == "Del")
			{

                RdCnt = employeeObj.GetDataListCnt(SqlCondition);
				//重新绑定
				BindData(int.Parse(pageIndex));

				//获取输出结果
                result = new Utils.Control().RenderControl(myRepeater);
                // The result becomes e.g. "Server:Del:x:5,6".
                result = "Server:" + actName + ":" + ids + ":" + actArea;

			}
			if (actName == "SetStatus")
			{
                result = "Server:"+actName+ ":" + ids + ":" + actArea;
			}
		}
        #endregion



        /// <summary>
        /// 搜索按钮点击
        /// 跳转到本页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            // Only the keyword is URL-encoded, e.g.
            // "?keywords=ann&searchfield=2&searchtype=1&status=3"; Redirect with true ends the
            // request.
            var keyWords = txtKeyWords.Text.Trim();
            var searchField = ddlSearchField.SelectedValue;
            var searchype = ddlSearchType.SelectedValue;
            var employeeStatus = ddlEmpmloyeeStatus.SelectedValue;
            var queryString = "keywords=" + Server.UrlEncode(keyWords) + "&searchfield=" + searchField + "&searchtype=" + searchype + "&status=" + employeeStatus;
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
        }

        protected void ddlEmpmloyeeStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The list is searched again with the chosen status.
            btnSearch_Click(sender, e);
        }
        /// <summary>
        /// Adds an empty-valued placeholder, then each EmployeeStatus value as numeric text for
        /// Page_Load's lookup.
        /// </summary>
        public void LoadEmployeeStatusItems()
        {
            ddlEmpmloyeeStatus.Items.Add(new ListItem("员工状态", ""));
            var enumValues = Enum.GetValues(typeof(EmployeeStatus));
            foreach (int item in enumValues)
            {
                var itemText = EnumConverter.Convert_EmployeeStatus_ToText(item.ToString());
                var listItem = new ListItem(itemText, item.ToString());
                ddlEmpmloyeeStatus.Items.Add(listItem);
            }
        }
        /// <summary>
        /// Gives an empty string for every accountState.
        /// </summary>
        public string GetDisablePropertyValue(byte accountState)
        {
            return "";
        }
    }


}
