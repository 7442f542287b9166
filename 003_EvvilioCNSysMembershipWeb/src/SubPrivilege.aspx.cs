/*
 * Frames the settings for page and button privileges under one node. It reads ModuleID and
 * ParentID from the query string and stops with a message when either is not an integer. It then
 * appends the module name, the parent's privilege path and a fixed suffix to the CurrLocation
 * breadcrumb. moduleID and parentID are public fields, so the page's markup can read them.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Evvilio.CN.SysMembership.WebComponents;
using Evvilio.CN.SysMembership.Components.Model;

namespace Evvilio.CN.SysMembership.Web
{
    public class SubPrivilege : BasePage
    {
        public int moduleID;
        public int parentID;

        protected HtmlForm form1;
        protected Components.Controls.CurrLocation CurrLocation1;

        private void Page_Load(object sender, EventArgs e)
        {
            try
            {
                moduleID = int.Parse(Request.QueryString["ModuleID"]);
            }
            catch
            {
                Response.Write("<div style='padding:5px;border:solid 1px #cccccc;background-color:#f5f5f5;font-size:14px;'>请选择一个系统模块！</font>");
                Response.End();
            }

            try 
	        {	        
		        parentID = int.Parse(Request.QueryString["ParentID"]);
	        }
	        catch
	        {
                Response.Write("<div style='padding:5px;border:solid 1px #cccccc;background-color:#f5f5f5;font-size:14px;'>参数[ParentID]传递错误！</font>");
                Response.End();
	        }

            string separator = "/";
            string moduleName = Components.Module.GetModuleNameByID(moduleID);
            // If the module is named "A" and GetPrivilegePath returns "X/Y", the breadcrumb gains
            // "A/X/Y/设置页面及按钮权限" after its existing text.
            CurrLocation1.InnerText = CurrLocation1.InnerText + moduleName + separator + Components.Privilege.GetPrivilegePath(parentID, separator)  + "/设置页面及按钮权限";
            
        }
    }
}
