<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PrivilegeSort.aspx.cs" Inherits="Evvilio.CN.SysMembership.Web.PrivilegeSort" %>
<%@ Register TagPrefix="sm" Namespace="Evvilio.CN.SysMembership.Components.Controls" Assembly="Evvilio.CN.SysMembership.Components" %>
<!DOCTYPE html>
<html>
<head runat="server"><asp:Literal ID="Literal1" runat="server" Text="权限排序" /></head>
<body>
<form id="form1" runat="server">
    <sm:CurrLocation ID="CurrLocation1" runat="server" InnerText="权限排序" />
    <asp:GridView ID="myGridView" runat="server" AutoGenerateColumns="false" BorderWidth="1">
        <Columns>
            <asp:BoundField DataField="PrivilegeName" HeaderText="权限" />
            <asp:BoundField DataField="PrivilegeDesc" HeaderText="描述" />
            <asp:TemplateField HeaderText="调整">
                <ItemTemplate>
                    <asp:ImageButton ID="ibnUp" runat="server" CommandName="Up" CommandArgument='<%# Eval("PrivilegeID") %>' OnClick="Sort" AlternateText="上移" />
                    <asp:ImageButton ID="ibnDown" runat="server" CommandName="Down" CommandArgument='<%# Eval("PrivilegeID") %>' OnClick="Sort" AlternateText="下移" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</form>
</body>
</html>
