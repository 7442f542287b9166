<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Tree.aspx.cs" Inherits="Evvilio.CN.SysMembership.Web.Tree" %>
<%@ Register TagPrefix="sm" Namespace="Evvilio.CN.SysMembership.Components.Controls" Assembly="Evvilio.CN.SysMembership.Components" %>
<!DOCTYPE html>
<html>
<head runat="server"><asp:Literal ID="Literal1" runat="server" Text="权限树" />
<script type="text/javascript">
// The node links that AspTreeView writes.
var moduleID = <%= moduleID %>;
function move(id) { window.open("Privilege1/PrivilegeMove.aspx?PrivilegeID=" + id); }
function edit(id) { location = "PrivilegeEdit.aspx?ModuleID=" + moduleID + "&PrivilegeID=" + id; }
function setChildPrivileges(id) { location = "SubPrivilegeContainer.aspx?ModuleID=" + moduleID + "&ParentID=" + id; }
function sort(id) { location = "SortContainer.aspx?ModuleID=" + moduleID + "&PrivilegeID=" + id; }
// Deletes are posted: DelPrivilege.aspx deletes nothing on a plain GET.
function postTo(url) { var f = document.createElement("form"); f.method = "post"; f.action = url; document.body.appendChild(f); f.submit(); return false; }
function del(id) {
    if (confirm("确定删除该权限及其下级吗？"))
        postTo("DelPrivilege.aspx?PrivilegeID=" + id + "&ReturnURL=" + encodeURIComponent("Tree.aspx?ModuleID=" + moduleID));
}
</script>
</head>
<body>
<form id="form1" runat="server">
    <a href="PrivilegeList.aspx?ModuleID=<%= moduleID %>">[权限列表]</a> <a href="PrivilegeEdit.aspx?ModuleID=<%= moduleID %>">[添加权限]</a>
    <sm:AspTreeView ID="aspTreeView1" runat="server" ShowSubPrivilegesOperation="true" ShowDeleteButton="true" />
</form>
</body>
</html>
