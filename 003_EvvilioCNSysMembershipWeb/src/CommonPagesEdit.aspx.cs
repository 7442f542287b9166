/*
 * Lists, adds, edits and deletes page addresses stored through CommonPage, shown in a DataGrid
 * keyed by RecordID. Each change follows the same order: call CommonPage, remove the
 * SYSMEMBERSHIP_COMMONPAGES cache entry, leave edit mode and rebind through BindData. The row
 * handlers turn the clicked row's index into a RecordID through DataKeys, so they rely on BindData
 * having set DataKeyField. Errors from CommonPage are shown as JsHelper alerts.
 */
using Evvilio.CN.SysMembership.Components;
using Evvilio.CN.SysMembership.Components.Utils;
using Evvilio.CN.SysMembership.WebComponents;
using System;
using System.Drawing;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


namespace Evvilio.CN.SysMembership.Web
{
    public class CommonPagesEdit : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Evvilio.CN.SysMembership.Components.Controls.CurrLocation CurrLocation1;
        protected System.Web.UI.WebControls.DataGrid myDataGrid;
        protected System.Web.UI.HtmlControls.HtmlTable Table1;
        protected System.Web.UI.WebControls.TextBox txtPageURL;
        protected System.Web.UI.WebControls.RequiredFieldValidator rfvCommonPage;
        protected System.Web.UI.WebControls.Button btnSubmit;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Data is bound only on the first request; on postbacks the grid rebuilds its rows
            // from view state, and the command handlers rebind themselves after changing
            // EditItemIndex.
            if (!this.Page.IsPostBack)
            {
                this.BindData();
            }
            // Runs on every request and sets the theme border color twice: as the control property
            // and as a raw bordercolor attribute on the rendered table.
            this.myDataGrid.BorderColor = ColorTranslator.FromHtml(AppTheme.MainBorderColor);
            this.myDataGrid.Attributes.Add("bordercolor", AppTheme.MainBorderColor);

        }

        private void BindData()
        {
            DataTable dt = CommonPage.GetCommonPageDataList();
            this.myDataGrid.DataSource = dt.DefaultView;
            // The handlers cast DataKeys entries to int, so the RecordID column must hold
            // integers.
            this.myDataGrid.DataKeyField = "RecordID";
            this.myDataGrid.DataBind();

        }

        public void myDataGrid_OnEditCommand(object sender, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // Setting the index and rebinding renders this row with its edit controls.
            this.myDataGrid.EditItemIndex = e.Item.ItemIndex;
            this.BindData();
        }

        public void myDataGrid_OnCancelCommand(object sender, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // -1 means no row is in edit mode.
            this.myDataGrid.EditItemIndex = -1;
            this.BindData();
        }

        public void myDataGrid_OnUpdateCommand(object sender, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {

            int recordID = (int)this.myDataGrid.DataKeys[e.Item.ItemIndex];
            // The edit row's second cell must hold a TextBox with ID txtPageURL. The text is
            // trimmed and then HTML-encoded, so "a&b" is stored as "a&amp;b", and input of only
            // spaces becomes empty and is rejected below.
            string pageURL = this.Server.HtmlEncode(((TextBox)e.Item.Cells[1].FindControl("txtPageURL")).Text.Trim());

            if (string.IsNullOrEmpty(pageURL))
            {
                JsHelper.Alert_Back("不能输入空页面地址！");
                return;
            }

            try
            {
                CommonPage.UpdateCommonPage(recordID, pageURL);
                try
                {
                    // Removes the cached copy under this key so the next reader loads the changed
                    // list; any error here is ignored, so the grid still leaves edit mode and
                    // rebinds.
                    Cache.Remove("SYSMEMBERSHIP_COMMONPAGES");
                }
                catch { }

                this.myDataGrid.EditItemIndex = -1;
                BindData();
            }
            catch (Exception ex)
            {
                JsHelper.Alert_Back(ex.Message);
            }
        }

        public void myDataGrid_OnDeleteCommand(object sender, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            int recordID = (int)this.myDataGrid.DataKeys[e.Item.ItemIndex];
            try
            {
                // A false result shows a failure alert, but the cache entry is still removed and
                // the grid rebinds.
                if (CommonPage.DeleteCommonPage(recordID))
                {
                    JsHelper.Alert(this.Page, "已删除！");
                }
                else
                {
                    JsHelper.Alert_Back("删除失败！");
                }
                try
                {
                    Cache.Remove("SYSMEMBERSHIP_COMMONPAGES");
                }
                catch { }

                this.myDataGrid.EditItemIndex = -1;
                BindData();
            }
            catch (Exception ex)
            {
                JsHelper.Alert_Back(ex.Message);
            }
        }

        public void myDataGrid_OnItemCreated(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            // Header and footer rows are skipped because their ItemIndex is -1, which has no
            // DataKeys entry. The fourth cell's first control must be a Button or the cast throws;
            // the confirm lets Delete post back only when the user accepts.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.EditItem)
            {
                int RecordID = (int)myDataGrid.DataKeys[e.Item.ItemIndex];
                Button btn = (Button)e.Item.Cells[3].Controls[0];
                btn.Attributes.Add("onclick", "return confirm('确认要删除么？');");
            }
        }

        public void btnSubmit_Click(object sender, EventArgs e)
        {
            string pageURL = this.Server.HtmlEncode(this.txtPageURL.Text.Trim());
            try
            {
                // The text box is cleared only when AddCommonPage succeeds, and the grid rebinds
                // after both success and failure.
                CommonPage.AddCommonPage(pageURL);
                this.txtPageURL.Text = string.Empty;
                try
                {
                    Cache.Remove("SYSMEMBERSHIP_COMMONPAGES");
                }
                catch { }
            }
            catch (Exception ex)
            {
                // Double quotes are removed from the exception message before it is passed to the
                // alert.
                JsHelper.Alert_Back(ex.Message.Replace("\"", ""));
            }
            this.BindData();
        }

       
    }
}
