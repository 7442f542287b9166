/*
 * Serves lookups for a smart drop-down list: it reads a "keywords" query value, filters employees
 * whose Name contains it, and writes back a plain-text reply. The reply is the row count, a pipe,
 * an HTML table of the matching rows (empty when there are none), and a closing pipe. If loading
 * throws, the reply is "error" instead.
 */
using System;
using System.Data;
using System.Web;

using PRINENOR.Utils;

using PRINENOR.Modules.DevTemplate.Core.Business;

namespace PRINENOR.Modules.DevTemplate.表单页smartdropdownlist_datasrc
{
    public partial class get_employees : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = (Request.QueryString["keywords"] ?? string.Empty).Trim();
            string result = string.Empty;
            // Keywords pass through this helper before LoadData places them into the SQL condition
            // text.
            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);
            try
            {
                result = LoadData(keywords);
            }
            catch (Exception)
            {
                Response.Write("error");
                // Response.End ends the request here, so the empty result below is not written
                // after "error".
                Response.End();
            }
            Response.Write(result);
            Response.End();
        }

        private string LoadData(string keywords)
        {
            Employee myEmployee = new Employee();

            //查询条件
            string whereSql = string.Empty;

            // Empty keywords leave the condition empty, so GetDataList gets no name filter.
            if (!string.IsNullOrEmpty(keywords)) {
                // Single quotes are doubled so they stay inside the literal, e.g. O'Neil gives
                // [Name] LIKE '%O''Neil%'.
                whereSql = "[Name] LIKE '%" + keywords.Replace("'", "''") + "%'";
            }

            DataTable dt = myEmployee.GetDataList(whereSql, "EmployeeID ASC");

            int count = dt.Rows.Count;

            string html = "";

            if (dt.Rows.Count > 0)
            {

                html += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";

                //header
                html += "<thead>";
                html += "<td>编号</td>";
                html += "<td>姓名</td>";
                html += "<td>性别</td>";
                html += "<td>年龄</td>";
                html += "<td>手机</td>";
                html += "</thead>";

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow row = dt.Rows[i];

                    // Values are HTML-encoded so characters such as < or & in the data cannot
                    // break the table markup.
                    string EmployeeID = HttpUtility.HtmlEncode(row["EmployeeID"].ToString());
                    string Name = HttpUtility.HtmlEncode(row["Name"].ToString());
                    string Sex = HttpUtility.HtmlEncode(row["Sex"].ToString());
                    string Age = HttpUtility.HtmlEncode(row["Age"].ToString());
                    string Mobile = HttpUtility.HtmlEncode(row["Mobile"].ToString());

                    // Each row passes itself to the drop-down's client-side handlers on hover,
                    // leave and mouse down.
                    html += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";

                    html += "<td>";
                    html += EmployeeID;
                    html += "</td>";

                    html += "<td>";
                    html += Name;
                    html += "</td>";

                    html += "<td>";
                    html += Sex;
                    html += "</td>";

                    html += "<td>";
                    html += Age;
                    html += "</td>";

                    html += "<td>";
                    html += Mobile;
                    html += "</td>";

                    html += "</tr>";
                }

                html += "</table>";

            }

            // Two matches give "2|<table>...</table>|"; none give "0||".
            html = count + "|" + html + "|";

            return html;
        }
    }
}
