<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ModuleEdit.aspx.cs" Inherits="Evvilio.CN.SysMembership.Web.ModuleEdit" %>
<%@ Register TagPrefix="sm" Namespace="Evvilio.CN.SysMembership.Components.Controls" Assembly="Evvilio.CN.SysMembership.Components" %>
<!DOCTYPE html>
<html>
<head runat="server"><asp:Literal ID="Literal1" runat="server" Text="系统模块" /></head>
<body>
<form id="form1" runat="server">
    <sm:CurrLocation ID="CurrLocation1" runat="server" InnerText="系统模块" />
    <sm:StateSafeDataGrid ID="myDataGrid" runat="server" AutoGenerateColumns="false" BorderWidth="1"
        OnEditCommand="myDataGrid_OnEditCommand" OnCancelCommand="myDataGrid_OnCancelCommand" OnUpdateCommand="myDataGrid_OnUpdateCommand"
        OnDeleteCommand="myDataGrid_OnDeleteCommand" OnItemCreated="myDataGrid_OnItemCreated">
        <Columns>
            <asp:BoundColumn DataField="ModuleID" HeaderText="编号" ReadOnly="true" />
            <asp:TemplateColumn HeaderText="模块名称">
                <ItemTemplate><%# Eval("ModuleName") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtModuleName" runat="server" Text='<%# Server.HtmlDecode(Eval("ModuleName").ToString()) %>' /></EditItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="排序">
                <ItemTemplate><%# Eval("SortIndex") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtSortIndex" runat="server" Text='<%# Eval("SortIndex") %>' /></EditItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="图标">
                <ItemTemplate><%# Eval("ICON") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtIcon" runat="server" Text='<%# Server.HtmlDecode(Eval("ICON").ToString()) %>' /></EditItemTemplate>
            </asp:TemplateColumn>
            <asp:EditCommandColumn EditText="编辑" UpdateText="保存" CancelText="取消" />
            <asp:ButtonColumn ButtonType="PushButton" CommandName="Delete" Text="删除" />
        </Columns>
    </sm:StateSafeDataGrid>
    <table>
        <tr><td>模块名称：</td><td><asp:TextBox ID="txtModuleName" runat="server" MaxLength="50" />
            <asp:RequiredFieldValidator ID="rfvModuleName" runat="server" ValidationGroup="add" ControlToValidate="txtModuleName" ErrorMessage="请输入模块名称！" Text="*" /></td></tr>
        <tr><td>图标：</td><td><asp:TextBox ID="txtIcon" runat="server" MaxLength="50" /></td></tr>
        <tr><td></td><td><asp:Button ID="btnSubmit" runat="server" Text="添加" OnClick="btnSubmit_Click" ValidationGroup="add" /></td></tr>
    </table>
    <asp:ValidationSummary ID="ValidationSummary1" runat="server" ValidationGroup="add" />
</form>
</body>
</html>
