<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UserEdit.aspx.cs" Inherits="Evvilio.CN.SysMembership.Web.UserEdit" %>
<%@ Register TagPrefix="sm" Namespace="Evvilio.CN.SysMembership.Components.Controls" Assembly="Evvilio.CN.SysMembership.Components" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><asp:Literal ID="Literal1" runat="server" Text="操作员" /></head>
<body>
<form id="form1" runat="server">
    <sm:CurrLocation ID="CurrLocation1" runat="server" InnerText="操作员管理" />
    <h3><asp:Label ID="lblOperation" runat="server" /></h3>
    <table>
        <tr><td>员工：</td><td>
            <asp:DropDownList ID="ddlShops" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlShops_OnSelectedIndexChanged" />
            <asp:DropDownList ID="ddlEmployees" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlEmployees_SelectedIndexChanged" /></td></tr>
        <tr><td>登录账号：</td><td><asp:TextBox ID="txtUserID" runat="server" MaxLength="50" />
            <asp:RequiredFieldValidator ID="rfvUserID" runat="server" ControlToValidate="txtUserID" ErrorMessage="请输入登录账号！" Text="*" /></td></tr>
        <tr><td>登录密码：</td><td><asp:TextBox ID="txtPassword" runat="server" MaxLength="50" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtPassword" ErrorMessage="请输入登录密码！" Text="*" /></td></tr>
        <tr><td>角色：</td><td><asp:CheckBoxList ID="cklRoles" runat="server" RepeatDirection="Horizontal" /></td></tr>
        <tr><td>可登录门店：</td><td>
            <asp:RadioButtonList ID="rblShopPriv" runat="server" RepeatDirection="Horizontal" AutoPostBack="true" OnSelectedIndexChanged="rblShopPriv_SelectedIndexChanged">
                <asp:ListItem Value="1" Text="所属门店" /><asp:ListItem Value="2" Text="全部门店" /><asp:ListItem Value="3" Text="指定门店" />
            </asp:RadioButtonList>
            <asp:CheckBoxList ID="ckblShops" runat="server" RepeatDirection="Horizontal" Enabled="false" /></td></tr>
        <tr><td>状态：</td><td><asp:RadioButtonList ID="rbnUserState" runat="server" RepeatDirection="Horizontal">
                <asp:ListItem Value="1" Text="正常" Selected="True" /><asp:ListItem Value="2" Text="冻结" /><asp:ListItem Value="3" Text="已关闭" />
            </asp:RadioButtonList></td></tr>
        <tr><td></td><td>
            <asp:Button ID="btnSubmit" runat="server" Text="保存" OnClick="btnSubmit_Click" />
            <asp:Button ID="btnCancel" runat="server" Text="返回" OnClick="btnCancel_Click" CausesValidation="false" />
            <asp:Label ID="lblResult" runat="server" /></td></tr>
    </table>
    <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
</form>
</body>
</html>
