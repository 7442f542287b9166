/*
 * Loads employees ordered by EmployeeID, binds them to a Repeater and keeps the row count in
 * totalCount. LoadData runs the same query filtered by a keyword and renders the rows as an HTML
 * table. It returns the count, '|', the table markup and a closing '|'.
 */
using PRINENOR.Modules.DevTemplate.Core.Business;

using System;
using System.Data;

namespace PRINENOR.Modules.DevTemplate.json
{
    public partial class get_employees : System.Web.UI.Page
    {
        /// <summary>
        /// Set in Page_Load to the number of rows bound to the Repeater.
        /// </summary>
        public int totalCount;

        protected void Page_Load(object sender, EventArgs e)
        {
            Employee bll = new Employee();
            string keywords = "";
            string where = string.Empty;
            // With keywords empty no filter is built, and GetDataList gets an empty where clause.
            if (!string.IsNullOrEmpty(keywords))
            {
                where = "[Name] LIKE '%" + keywords + "%'";
            }
            DataTable dt = bll.GetDataList(where, "EmployeeID ASC");

            totalCount = dt.Rows.Count;
            myRepeater.DataSource = dt;
            myRepeater.DataBind();
        }

        private string LoadData(string keywords)
        {
            Employee bll = new Employee();
           
            string where = string.Empty;
            if (!string.IsNullOrEmpty(keywords))
            {
                where = "[Name] LIKE '%" + keywords.Replace("'", "''") + "%'";
            }
            DataTable dt = bll.GetDataList(where, "EmployeeID ASC");
            int totalCount = dt.Rows.Count;

            string resultString = "";

             

            // With no rows the table is left out entirely.
            if (dt.Rows.Count>0)
            {
                resultString += "<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>";
                resultString += "<thead>";
                resultString += "<td>编号</td>";
                resultString += "<td>姓名</td>";
                resultString += "<td>性别</td>";
                resultString += "<td>年龄</td>";
                resultString += "<td>手机</td>";
                resultString += "</thead>";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    string employeeID = dr["EmployeeID"].ToString();
                    string name = dr["Name"].ToString();
                    string sex = dr["Sex"].ToString();
                    string age = dr["Age"].ToString();
                    string mobile = dr["Mobile"].ToString();

                    // Each row calls client-side handler functions on mouse over, mouse out and
                    // mouse down.
                    resultString += "<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >";
                    resultString+="<td>";
                    resultString += employeeID;
                    resultString += "</td>";

                    resultString += "<td>";
                    resultString += name;
                    resultString += "</td>";

                    resultString += "<td>";
                    resultString += sex;
                    resultString += "</td>";

                    resultString += "<td>";
                    resultString += age;
                    resultString += "</td>";

                    resultString += "<td>";
                    resultString += mobile;
                    resultString += "</td>";

                    resultString += "</tr>";
                }

                resultString += "</table>";
            }
            // Two rows give "2|<table>...</table>|", and no rows give "0||".
            resultString = totalCount + "|" + resultString + "|";
            return resultString;        
        }
    }
}
