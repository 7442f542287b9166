<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PrivilegeList.aspx.cs" Inherits="Evvilio.CN.SysMembership.Web.PrivilegeEditList" %>
<%@ Register TagPrefix="sm" Namespace="Evvilio.CN.SysMembership.Components.Controls" Assembly="Evvilio.CN.SysMembership.Components" %>
<!DOCTYPE html>
<html>
<head runat="server"><asp:Literal ID="Literal1" runat="server" Text="权限列表" />
<script type="text/javascript">
// Deletes are posted: DelPrivilege.aspx deletes nothing on a plain GET.
function postTo(url) { var f = document.createElement("form"); f.method = "post"; f.action = url; document.body.appendChild(f); f.submit(); return false; }
</script>
</head>
<body>
<form id="form1" runat="server">
    <sm:CurrLocation ID="CurrLocation1" runat="server" InnerText="权限列表" />
    <div>模块：
        <asp:Repeater ID="rpModules" runat="server">
            <ItemTemplate><%# FormatModuleName(Convert.ToInt32(Eval("ModuleID")), Eval("ModuleName").ToString()) %> </ItemTemplate>
        </asp:Repeater>
        <asp:Label ID="lblNote_Module" runat="server" />
    </div>
    <% if (moduleID != -1) { %>
    <a href="PrivilegeEdit.aspx?ModuleID=<%= moduleID %>">[添加权限]</a> <a href="Tree.aspx?ModuleID=<%= moduleID %>">[权限树]</a>
    <% } %>
    <asp:Label ID="lblModuleInfo" runat="server" />
    <table>
        <asp:Repeater ID="myRepeater" runat="server">
            <HeaderTemplate><tr><th>权限</th><th>描述</th><th>默认页面</th><th>操作</th></tr></HeaderTemplate>
            <ItemTemplate>
                <tr>
                    <td><%# FormatPrivilegeName(Eval("PrivilegeName").ToString(), Convert.ToInt32(Eval("PrivilegeDepth")), Eval("StateFlag").ToString()) %></td>
                    <td><%# Eval("PrivilegeDesc") %></td>
                    <td><%# Eval("DefaultPageURL") %> <%# OutLink(Eval("Target").ToString(), Eval("DefaultPageURL").ToString()) %></td>
                    <td>
                        <a href="PrivilegeEdit.aspx?ModuleID=<%= moduleID %>&amp;PrivilegeID=<%# Eval("PrivilegeID") %>">编辑</a>
                        <a href="SubPrivilegeContainer.aspx?ModuleID=<%= moduleID %>&amp;ParentID=<%# Eval("PrivilegeID") %>">页面/按钮权限</a>
                        <a href="SortContainer.aspx?ModuleID=<%= moduleID %>&amp;PrivilegeID=<%# Eval("PrivilegeID") %>">排序</a>
                        <a href="Privilege1/PrivilegeMove.aspx?PrivilegeID=<%# Eval("PrivilegeID") %>">转移</a>
                        <a href="DelPrivilege.aspx?PrivilegeID=<%# Eval("PrivilegeID") %>&amp;ReturnURL=<%= Server.UrlEncode("PrivilegeList.aspx?ModuleID=" + moduleID) %>" onclick="return confirm('确定删除该权限及其下级吗？') &amp;&amp; postTo(this.href);">删除</a>
                    </td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    <asp:Label ID="lblNote_Privilege" runat="server" />
</form>
</body>
</html>
