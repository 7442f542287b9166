<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SortContainer.aspx.cs" Inherits="Evvilio.CN.SysMembership.Web.SortContainer" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><asp:Literal ID="Literal1" runat="server" Text="权限排序" /></head>
<frameset rows="*"><frame name="sort" src="PrivilegeSortTrans.aspx<%= HttpUtility.HtmlAttributeEncode(Request.Url.Query) %>" /></frameset>
</html>
