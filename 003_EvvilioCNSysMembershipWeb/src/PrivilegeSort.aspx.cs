/*
 * Lists the privileges under one parent in one module and moves them up or down. ModuleID and
 * ParentID are read from the query string on every request, and the page stops with a message if
 * either is not an integer. Sort is meant for image buttons whose CommandName is "Up" or "Down"
 * and whose CommandArgument is a privilege ID. It calls Components.Privilege.PrivilegeSort with
 * the parentID and rebinds so the new order shows.
 */
using System;
using System.Data;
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
    public class PrivilegeSort : BasePage
    {
        int moduleID;
        int parentID;

        protected HtmlForm form1;
        protected Components.Controls.CurrLocation CurrLocation1;
        protected GridView myGridView;

        private void Page_Load(object sender, EventArgs e)
        {
            try 
	        {	        
		        moduleID = int.Parse(Request.QueryString["ModuleID"]);
	        }
	        catch
	        {
                Response.Write("<div style='padding:5px;border:solid 1px #cccccc;background-color:#f5f5f5;font-size:14px;'>参数[ModuleID]传递错误！</font>");
                // Response.End stops the request here, so the fields are never used unparsed.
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
            
            if (!Page.IsPostBack)
            {
                BindData();
            }
            myGridView.BorderColor = System.Drawing.ColorTranslator.FromHtml(AppTheme.MainBorderColor);
            myGridView.Attributes.Add("bordercolor", AppTheme.MainBorderColor);
        }

        private void BindData()
        {
            // Unlike the tree pages, this query does not filter on type or StateFlag, so every
            // privilege under the parent is listed.
            DataTable dataTable = Components.Privilege.GetPrivilegeDataList("WHERE ModuleID=" + moduleID.ToString() + " AND ParentID=" + parentID.ToString());
            myGridView.DataSource = dataTable;
            myGridView.DataBind();
        }

        /// <summary>
        /// sender must be an ImageButton or the cast throws. Any CommandName other than "Up" or
        /// "Down" changes nothing but still rebinds the grid.
        /// </summary>
        public void Sort(Object sender, EventArgs e)
        {
            string Action = ((ImageButton)sender).CommandName;
            int ID = int.Parse(((ImageButton)sender).CommandArgument);
            if (Action == "Up")
            {
                try
                {
                    Components.Privilege.PrivilegeSort(ID, parentID, "Up");
                }
                catch
                {
                }
            }
            if (Action == "Down")
            {
                try
                {
                    Components.Privilege.PrivilegeSort(ID, parentID, "Down");
                }
                catch
                {
                }
            }
            // Rebinds whether or not PrivilegeSort succeeded, so the grid always shows the stored
            // order.
            BindData();
        }
    }
}
