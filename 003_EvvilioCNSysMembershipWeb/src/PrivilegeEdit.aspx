<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PrivilegeEdit.aspx.cs" Inherits="Evvilio.CN.SysMembership.Web.PrivilegeEdit" %>
<%@ Register TagPrefix="sm" Namespace="Evvilio.CN.SysMembership.Components.Controls" Assembly="Evvilio.CN.SysMembership.Components" %>
<!DOCTYPE html>
<html>
<head runat="server"><asp:Literal ID="Literal1" runat="server" Text="权限" /></head>
<body>
<form id="form1" runat="server">
    <sm:CurrLocation ID="CurrLocation1" runat="server" InnerText="权限管理" />
    <h3><asp:Label ID="lblOperation" runat="server" Text="添加权限" /></h3>
    <div>模块：<asp:Label ID="lblSysModule" runat="server" /> <asp:Label ID="lblActType" runat="server" /></div>
    <table>
        <tr><td>上级权限：</td><td><asp:DropDownList ID="ddlPrivilegeList" runat="server" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="ddlPrivilegeList" ErrorMessage="请选择上级权限！" Text="*" /></td></tr>
        <tr><td>权限名称：</td><td><asp:TextBox ID="txtPrivilegeName" runat="server" MaxLength="50" />
            <asp:RequiredFieldValidator ID="rfvPrivilegeNamee" runat="server" ControlToValidate="txtPrivilegeName" ErrorMessage="请输入权限名称！" Text="*" /></td></tr>
        <tr><td>描述：</td><td><asp:TextBox ID="txtPrivilegeDesc" runat="server" MaxLength="200" /></td></tr>
        <tr id="trSetDefaultPage" runat="server"><td>默认页面：</td><td><asp:TextBox ID="txtDefaultPageURL" runat="server" MaxLength="300" />
            <asp:DropDownList ID="ddlTarget" runat="server">
                <asp:ListItem Value="" Text="本窗口" /><asp:ListItem Value="_blank" Text="新窗口" />
            </asp:DropDownList></td></tr>
        <tr id="tr1" runat="server"><td>图标：</td><td><asp:TextBox ID="txtIcon" runat="server" MaxLength="50" /></td></tr>
        <tr id="tr2" runat="server"><td>分组：</td><td><asp:TextBox ID="txtGroupNum" runat="server" Text="1" /></td></tr>
        <tr id="tr3" runat="server"><td>状态：</td><td><asp:DropDownList ID="ddlState" runat="server">
                <asp:ListItem Value="1" Text="有效" /><asp:ListItem Value="2" Text="停用" />
            </asp:DropDownList></td></tr>
        <tr id="tr4" runat="server"><td>类别：</td><td><asp:DropDownList ID="ddlPrivType" runat="server">
                <asp:ListItem Value="0" Text="业务权限" /><asp:ListItem Value="1" Text="开发权限" />
            </asp:DropDownList></td></tr>
        <tr id="trOprOption" runat="server"><td>添加后：</td><td><asp:RadioButtonList ID="rbnOprOption" runat="server" RepeatDirection="Horizontal">
                <asp:ListItem Value="0" Text="返回列表" Selected="True" /><asp:ListItem Value="1" Text="继续添加" />
            </asp:RadioButtonList></td></tr>
        <tr><td></td><td>
            <asp:Button ID="btnSubmit" runat="server" Text="提交" OnClick="btnSubmit_Click" />
            <asp:Button ID="btnCancel" runat="server" Text="返回" OnClick="btnCancel_Click" CausesValidation="false" />
            <asp:Label ID="lblResult" runat="server" /></td></tr>
    </table>
    <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
</form>
</body>
</html>
