<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SubPrivilege.aspx.cs" Inherits="Evvilio.CN.SysMembership.Web.SubPrivilege" %>
<%@ Register TagPrefix="sm" Namespace="Evvilio.CN.SysMembership.Components.Controls" Assembly="Evvilio.CN.SysMembership.Components" %>
<!DOCTYPE html>
<html>
<head runat="server"><asp:Literal ID="Literal1" runat="server" Text="设置页面及按钮权限" /></head>
<body>
<form id="form1" runat="server">
    <sm:CurrLocation ID="CurrLocation1" runat="server" InnerText="" />
    <iframe name="leftFrame" src="SubTree.aspx?ModuleID=<%= moduleID %>&amp;ParentID=<%= parentID %>" style="width:34%;height:480px"></iframe>
    <iframe name="mainFrame" src="SubPrivilegeEdit.aspx?ModuleID=<%= moduleID %>&amp;ParentID=<%= parentID %>" style="width:64%;height:480px"></iframe>
</form>
</body>
</html>
