<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CommonPagesEdit.aspx.cs" Inherits="Evvilio.CN.SysMembership.Web.CommonPagesEdit" %>
<%@ Register TagPrefix="sm" Namespace="Evvilio.CN.SysMembership.Components.Controls" Assembly="Evvilio.CN.SysMembership.Components" %>
<!DOCTYPE html>
<html>
<head runat="server"><asp:Literal ID="Literal1" runat="server" Text="公共页面" /></head>
<body>
<form id="form1" runat="server">
    <sm:CurrLocation ID="CurrLocation1" runat="server" InnerText="公共页面" />
    <sm:StateSafeDataGrid ID="myDataGrid" runat="server" AutoGenerateColumns="false" BorderWidth="1"
        OnEditCommand="myDataGrid_OnEditCommand" OnCancelCommand="myDataGrid_OnCancelCommand" OnUpdateCommand="myDataGrid_OnUpdateCommand"
        OnDeleteCommand="myDataGrid_OnDeleteCommand" OnItemCreated="myDataGrid_OnItemCreated">
        <Columns>
            <asp:BoundColumn DataField="RecordID" HeaderText="编号" ReadOnly="true" />
            <asp:TemplateColumn HeaderText="页面地址">
                <ItemTemplate><%# Eval("PageURL") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtPageURL" runat="server" Text='<%# Server.HtmlDecode(Eval("PageURL").ToString()) %>' /></EditItemTemplate>
            </asp:TemplateColumn>
            <asp:EditCommandColumn EditText="编辑" UpdateText="保存" CancelText="取消" />
            <asp:ButtonColumn ButtonType="PushButton" CommandName="Delete" Text="删除" />
        </Columns>
    </sm:StateSafeDataGrid>
    <table id="Table1" runat="server">
        <tr><td>页面地址：</td><td><asp:TextBox ID="txtPageURL" runat="server" MaxLength="300" />
            <asp:RequiredFieldValidator ID="rfvCommonPage" runat="server" ValidationGroup="add" ControlToValidate="txtPageURL" ErrorMessage="请输入页面地址！" Text="*" />
            <asp:Button ID="btnSubmit" runat="server" Text="添加" OnClick="btnSubmit_Click" ValidationGroup="add" /></td></tr>
    </table>
    <asp:ValidationSummary ID="ValidationSummary1" runat="server" ValidationGroup="add" />
</form>
</body>
</html>
