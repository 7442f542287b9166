<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChangePassword.aspx.cs" Inherits="Evvilio.CN.SysMembership.Web.ChangePassword" %>
<%@ Register TagPrefix="sm" Namespace="Evvilio.CN.SysMembership.Components.Controls" Assembly="Evvilio.CN.SysMembership.Components" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><asp:Literal ID="Literal1" runat="server" Text="修改密码" /></head>
<body>
<form id="form1" runat="server">
    <sm:CurrLocation ID="CurrLocation1" runat="server" InnerText="修改操作员密码" />
    <table>
        <tr><td>登录账号：</td><td><asp:TextBox ID="txtUserID" runat="server" />
            <asp:RequiredFieldValidator ID="rfvRoleName" runat="server" ControlToValidate="txtUserID" ErrorMessage="请输入登录账号！" Text="*" /></td></tr>
        <tr><td>新密码：</td><td><asp:TextBox ID="txtNewPassword" runat="server" TextMode="Password" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtNewPassword" ErrorMessage="请输入新密码！" Text="*" /></td></tr>
        <tr><td>确认新密码：</td><td><asp:TextBox ID="txtReNewPassword" runat="server" TextMode="Password" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txtReNewPassword" ErrorMessage="请再次输入新密码！" Text="*" /></td></tr>
        <tr><td></td><td>
            <asp:Button ID="btnSubmit" runat="server" Text="保存" OnClick="btnSubmit_Click" />
            <asp:Button ID="btnCancel" runat="server" Text="返回" OnClick="btnCancel_Click" CausesValidation="false" />
            <asp:Label ID="lblResult" runat="server" /></td></tr>
    </table>
    <asp:ValidationSummary ID="ValidationSummary2" runat="server" />
</form>
</body>
</html>
