<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SubPrivilegeEdit.aspx.cs" Inherits="Evvilio.CN.SysMembership.Web.SubPrivilegeEdit" %>
<!DOCTYPE html>
<html>
<head runat="server"><asp:Literal ID="Literal1" runat="server" Text="页面及按钮权限" /></head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblActType" runat="server" />
    <table>
        <tr><td>类型：</td><td><asp:RadioButtonList ID="rbnPrivilegeType" runat="server" RepeatDirection="Horizontal" AutoPostBack="true" OnSelectedIndexChanged="rbnPrivilegeType_SelectedIndexChanged">
                <asp:ListItem Value="2" Text="页面权限" /><asp:ListItem Value="3" Text="按钮权限" />
            </asp:RadioButtonList></td></tr>
        <tr><td><asp:Label ID="lblParentPrivDesc" runat="server" Text="父 权 限" />：</td><td><asp:DropDownList ID="ddlPrivilegeList" runat="server" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="ddlPrivilegeList" ErrorMessage="请选择上级权限！" Text="*" /></td></tr>
        <tr><td>权限名称：</td><td><asp:TextBox ID="txtPrivilegeName" runat="server" MaxLength="50" />
            <asp:RequiredFieldValidator ID="rfvPrivilegeNamee" runat="server" ControlToValidate="txtPrivilegeName" ErrorMessage="请输入权限名称！" Text="*" /></td></tr>
        <tr><td>描述：</td><td><asp:TextBox ID="txtPrivilegeDesc" runat="server" MaxLength="200" /></td></tr>
        <tr id="trPageURL" runat="server"><td>页面地址：</td><td><asp:TextBox ID="txtPageURL" runat="server" MaxLength="300" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtPageURL" ErrorMessage="请输入页面地址！" Text="*" /></td></tr>
        <tr id="trBtnID" runat="server"><td>按钮ID：</td><td><asp:TextBox ID="txtBtnID" runat="server" MaxLength="200" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txtBtnID" ErrorMessage="请输入按钮ID！" Text="*" /></td></tr>
        <tr id="tr3" runat="server"><td>状态：</td><td><asp:DropDownList ID="ddlState" runat="server">
                <asp:ListItem Value="1" Text="有效" /><asp:ListItem Value="2" Text="停用" />
            </asp:DropDownList></td></tr>
        <tr id="tr4" runat="server"><td>类别：</td><td><asp:DropDownList ID="ddlPrivType" runat="server">
                <asp:ListItem Value="0" Text="业务权限" /><asp:ListItem Value="1" Text="开发权限" />
            </asp:DropDownList></td></tr>
        <tr><td></td><td><asp:CheckBox ID="chkRefreshTree" runat="server" Text="保存后刷新左侧权限树" Checked="true" /></td></tr>
        <tr><td></td><td>
            <asp:Button ID="btnSubmit" runat="server" Text="提交" OnClick="btnSubmit_Click" />
            <asp:Button ID="btnCancel" runat="server" Text="取消" OnClick="btnCancel_Click" CausesValidation="false" />
            <asp:Label ID="lblResult" runat="server" /></td></tr>
    </table>
    <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
</form>
</body>
</html>
