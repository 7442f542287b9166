<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SubPrivilegeContainer.aspx.cs" Inherits="Evvilio.CN.SysMembership.Web.SubPrivilegeContainer" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><asp:Literal ID="Literal1" runat="server" Text="设置页面及按钮权限" /></head>
<frameset rows="*"><frame name="subPrivilege" src="SubPrivilege.aspx<%= HttpUtility.HtmlAttributeEncode(Request.Url.Query) %>" /></frameset>
</html>
