<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PrivilegeMove.aspx.cs" Inherits="Evvilio.CN.SysMembership.Web.Privilege1.PrivilegeMove" %>
<%@ Register TagPrefix="sm" Namespace="Evvilio.CN.SysMembership.Components.Controls" Assembly="Evvilio.CN.SysMembership.Components" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><asp:Literal ID="Literal1" runat="server" Text="转移权限" /></head>
<body>
<form id="form1" runat="server">
    <sm:CurrLocation ID="CurrLocation1" runat="server" InnerText="转移权限" />
    <h3><asp:Label ID="lblActType" runat="server" Text="转移权限" /></h3>
    <table>
        <tr><td>权限：</td><td><asp:Label ID="lblPrivilegeInfo" runat="server" />（<asp:Label ID="lblPrivilegeType" runat="server" />）</td></tr>
        <tr><td>当前模块：</td><td><asp:Label ID="lblCurrModule" runat="server" /></td></tr>
        <tr><td>目标模块：</td><td><asp:DropDownList ID="ddlModuleList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlModuleList_OnSelectedIndexChanged" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="ddlModuleList" ErrorMessage="请选择目标模块！" Text="*" /></td></tr>
        <tr><td>目标上级：</td><td><asp:DropDownList ID="ddlPrivilegeList" runat="server" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="ddlPrivilegeList" ErrorMessage="请选择目标上级权限！" Text="*" /></td></tr>
        <tr><td></td><td>
            <asp:Button ID="btnSubmit" runat="server" Text="转移" OnClick="btnSubmit_Click" />
            <asp:Button ID="btnCancel" runat="server" Text="关闭" OnClick="btnCancel_Click" CausesValidation="false" />
            <asp:Label ID="lblResult" runat="server" /></td></tr>
    </table>
    <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
</form>
</body>
</html>
