/*
 * Lists, edits, deletes and adds system modules in a DataGrid. BindData reloads the whole module
 * table and keys the rows by ModuleID, so each command handler reads its row's ID through
 * DataKeys. Each handler rebinds after changing EditItemIndex or the data. Binding happens only on
 * first load and after a command; otherwise the grid is rebuilt from view state. Name and icon
 * text is trimmed and HTML-encoded before it is passed on.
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
using Evvilio.CN.SysMembership.Components.Utils;

namespace Evvilio.CN.SysMembership.Web
{
    public class ModuleEdit : BasePage
    {
        protected HtmlForm form1;
        protected Components.Controls.CurrLocation CurrLocation1;
        protected DataGrid myDataGrid;
        protected TextBox txtModuleName;
        protected RequiredFieldValidator rfvModuleName;
        protected TextBox txtIcon;
        protected Button btnSubmit;
        protected ValidationSummary ValidationSummary1;

        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                BindData();
            }
            // The border colour is reapplied on every request, postbacks included, both as a style
            // property and as a raw bordercolor attribute.
            myDataGrid.BorderColor = System.Drawing.ColorTranslator.FromHtml(AppTheme.MainBorderColor);
            myDataGrid.Attributes.Add("bordercolor", AppTheme.MainBorderColor);
        }

        private void BindData()
        {
            DataTable dataTable = Components.Module.GetModuleDataList();
            myDataGrid.DataSource = dataTable.DefaultView;
            // The handlers unbox DataKeys entries with (int), so the ModuleID column must hold
            // Int32 values or the cast throws.
            myDataGrid.DataKeyField = "ModuleID";
            myDataGrid.DataBind();
        }

        public void myDataGrid_OnEditCommand(Object sender, DataGridCommandEventArgs e)
        {
            // Setting EditItemIndex does not redraw the grid by itself. Rebinding makes that row
            // render in edit mode.
            myDataGrid.EditItemIndex = e.Item.ItemIndex;
            BindData();
        }

        public void myDataGrid_OnCancelCommand(Object sender, DataGridCommandEventArgs e)
        {
            myDataGrid.EditItemIndex = -1;
            BindData();
        }

        public void myDataGrid_OnUpdateCommand(Object sender, DataGridCommandEventArgs e)
        {
            int ModuleID = (int)myDataGrid.DataKeys[e.Item.ItemIndex];
            // The inputs are found by control ID inside fixed cells: name and icon in cell 1, sort
            // index in cell 2. Moving grid columns breaks these lookups.
            string ModuleName = Server.HtmlEncode(((TextBox)e.Item.Cells[1].FindControl("txtModuleName")).Text.Trim());
            string Icon = Server.HtmlEncode(((TextBox)e.Item.Cells[1].FindControl("txtIcon")).Text.Trim());
            string sSortIndex = ((TextBox)e.Item.Cells[2].FindControl("txtSortIndex")).Text.Trim();
            int SortIndex = 0;
            try
            {
                SortIndex = int.Parse(sSortIndex);
            }
            catch
            {
                JsHelper.Alert_Back("排序索引应为正整数！");
            }

            try
            {
                // The grid leaves edit mode only when the update succeeds. On an exception, the
                // message is shown and the row stays in edit mode.
                Components.Module.UpdateModule(ModuleID, ModuleName, SortIndex, Icon);
                myDataGrid.EditItemIndex = -1;
                BindData();
            }
            catch (Exception ex)
            {
                JsHelper.Alert_Back(ex.Message);
            }
        }

        public void myDataGrid_OnDeleteCommand(Object sender, DataGridCommandEventArgs e)
        {
            int ModuleID = (int)myDataGrid.DataKeys[e.Item.ItemIndex];

            try
            {
                string message = string.Empty;
                // When DeleteModule returns false, message holds the reason that is shown.
                if (Components.Module.DeleteModule(ModuleID, ref message)){
                    JsHelper.Alert(Page, "已删除！");
                }
                else
                {
                    JsHelper.Alert_Back(message);
                }

                // The grid leaves edit mode and rebinds whether or not the delete went through.
                myDataGrid.EditItemIndex = -1;
                BindData();
            }
            catch (Exception ex)
            {
                JsHelper.Alert_Back(ex.Message);
            }
        }

        public void myDataGrid_OnItemCreated(Object sender, DataGridItemEventArgs e)
        {
            // Header, footer and pager rows are skipped because they have no data key and no
            // delete button.
            if (e.Item.ItemType == ListItemType.Item ||
                e.Item.ItemType == ListItemType.AlternatingItem ||
                e.Item.ItemType == ListItemType.EditItem)
            {
                int id = (int)myDataGrid.DataKeys[e.Item.ItemIndex];
                // Expects the delete button to be the first control in cell 5. If the confirm
                // returns false, the click's postback is cancelled. ItemCreated also fires when
                // rows are rebuilt from view state, so the attribute is present on every request.
                Button deleteItem = (Button)e.Item.Cells[5].Controls[0];
                deleteItem.Attributes.Add("onclick", "return confirm('确认要删除么？');");
            }
        }

        public void btnSubmit_Click(object sender, EventArgs e)
        {
            string moduleName = Server.HtmlEncode(txtModuleName.Text.Trim());
            string icon = Server.HtmlEncode(txtIcon.Text.Trim());
            try
            {
                Components.Module.AddModule(moduleName, icon);
                // Only the name box is cleared after a successful add; the icon box keeps its
                // text.
                txtModuleName.Text = string.Empty;
            }
            catch (Exception ex)
            {
                JsHelper.Alert_Back(ex.Message.Replace("\"", ""));
            }
            BindData();
        }
    }
}
