<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ThemeConfig.aspx.cs" Inherits="Evvilio.CN.SysMembership.Web.ThemeConfig" %>
<%@ Register TagPrefix="sm" Namespace="Evvilio.CN.SysMembership.Components.Controls" Assembly="Evvilio.CN.SysMembership.Components" %>
<!DOCTYPE html>
<html>
<head runat="server"><asp:Literal ID="Literal1" runat="server" Text="界面设置" /></head>
<body>
<form id="form1" runat="server">
    <sm:CurrLocation ID="CurrLocation1" runat="server" InnerText="界面设置" />
    <table>
        <tr><td>主文字颜色：</td><td><asp:TextBox ID="txtMainTextColor" runat="server" />
            <asp:RequiredFieldValidator ID="rfvRoleName" runat="server" ControlToValidate="txtMainTextColor" ErrorMessage="请输入主文字颜色！" Text="*" /></td></tr>
        <tr><td>说明文字颜色：</td><td><asp:TextBox ID="txtCommentTextColor" runat="server" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txtCommentTextColor" ErrorMessage="请输入说明文字颜色！" Text="*" /></td></tr>
        <tr><td>边框颜色：</td><td><asp:TextBox ID="txtMainBorderColor" runat="server" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtMainBorderColor" ErrorMessage="请输入边框颜色！" Text="*" /></td></tr>
        <tr><td>背景颜色：</td><td><asp:TextBox ID="txtMainBgColor" runat="server" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtMainBgColor" ErrorMessage="请输入背景颜色！" Text="*" /></td></tr>
        <tr><td></td><td>
            <asp:Button ID="btnSubmit" runat="server" Text="保存" OnClick="btnSubmit_Click" />
            <asp:Button ID="btnReset" runat="server" Text="恢复默认" OnClick="btnReset_Click" CausesValidation="false" />
            <asp:Label ID="lblResult" runat="server" /></td></tr>
    </table>
    <asp:ValidationSummary ID="ValidationSummary2" runat="server" />
</form>
</body>
</html>
