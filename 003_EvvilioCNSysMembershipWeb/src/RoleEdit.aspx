<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RoleEdit.aspx.cs" Inherits="Evvilio.CN.SysMembership.Web.RoleEdit" %>
<%@ Register TagPrefix="sm" Namespace="Evvilio.CN.SysMembership.Components.Controls" Assembly="Evvilio.CN.SysMembership.Components" %>
<!DOCTYPE html>
<html>
<head runat="server"><asp:Literal ID="Literal1" runat="server" Text="角色" /></head>
<body>
<form id="form1" runat="server">
    <sm:CurrLocation ID="CurrLocation1" runat="server" InnerText="角色管理" />
    <h3><asp:Label ID="lblOperation" runat="server" /></h3>
    <table>
        <tr><td>角色名称：</td><td><asp:TextBox ID="txtRoleName" runat="server" MaxLength="50" />
            <asp:RequiredFieldValidator ID="rfvRoleName" runat="server" ControlToValidate="txtRoleName" ErrorMessage="请输入角色名称！" Text="*" /></td></tr>
        <tr><td>描述：</td><td><asp:TextBox ID="txtRoleDesc" runat="server" MaxLength="200" TextMode="MultiLine" /></td></tr>
        <tr><td></td><td>
            <asp:Button ID="btnSubmit" runat="server" Text="保存" OnClick="btnSubmit_Click" />
            <asp:Button ID="btnCancel" runat="server" Text="返回" OnClick="btnCancel_Click" CausesValidation="false" />
            <asp:Label ID="lblResult" runat="server" /></td></tr>
    </table>
    <asp:ValidationSummary ID="ValidationSummary2" runat="server" />
</form>
</body>
</html>
