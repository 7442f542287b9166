/*
 * Sends the browser to PrivilegeSort.aspx for the parent level of a given privilege. ModuleID and
 * PrivilegeID must both parse as integers, or an error block is written and the response ends. If
 * the privilege no longer exists, an alert-and-close script runs and the response ends instead.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evvilio.CN.SysMembership.Components;
using Evvilio.CN.SysMembership.Components.Utils;
using Evvilio.CN.SysMembership.WebComponents;

namespace Evvilio.CN.SysMembership.Web
{
    /// <summary>
    /// PrivilegeSortTrans 的摘要说明。
    /// </summary>
    public class PrivilegeSortTrans : BasePage
    {
        private int moduleID;
        private int privilegeID;
      
        protected Evvilio.CN.SysMembership.Components.Controls.Stylesheet stylesheet1;

        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                moduleID = Int32.Parse(Request.QueryString["ModuleID"]);
            }
            catch
            {
                Response.Write("<div style='padding:5px;border:solid 1px #cccccc;background-color:#f5f5f5;font-size:14px;'>参数[ModuleID]传递错误！</font>");
                // Response.End stops the request, so the code below never runs without a parsed
                // id.
                Response.End();
            }

            try
            {
                privilegeID = Int32.Parse(Request.QueryString["PrivilegeID"]);
            }
            catch
            {
                Response.Write("<div style='padding:5px;border:solid 1px #cccccc;background-color:#f5f5f5;font-size:14px;'>参数[PrivilegeID]传递错误！</font>");
                Response.End();
            }

			DataRow myRow=Privilege.GetPrivilegeRow(privilegeID); 
			if (myRow==null)
			{
			    Evvilio.CN.SysMembership.Components.Utils.JsHelper.Alert_Close ("该记录不存在或已经删除！");
			    Response.End();
			}
            

			// For example, PrivilegeID=12 with ParentID 5 and ModuleID=3 goes to
			// PrivilegeSort.aspx?ParentID=5&ModuleID=3.
			Response.Redirect("PrivilegeSort.aspx?ParentID="+myRow["ParentID"].ToString()+"&ModuleID="+moduleID.ToString());
        }
		
    }
}
