<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SubTree.aspx.cs" Inherits="Evvilio.CN.SysMembership.Web.SubTree" %>
<%@ Register TagPrefix="sm" Namespace="Evvilio.CN.SysMembership.Components.Controls" Assembly="Evvilio.CN.SysMembership.Components" %>
<!DOCTYPE html>
<html>
<head runat="server"><asp:Literal ID="Literal1" runat="server" Text="页面及按钮权限" />
<script type="text/javascript">
// The node links that AspTreeView writes; the edit page is the mainFrame beside this tree, given the record's own parent.
var query = "ModuleID=<%= moduleID %>&ParentID=<%= parentID %>", parents = {<%= parentIDs %>};
function edit(id) { parent.mainFrame.location = "SubPrivilegeEdit.aspx?ModuleID=<%= moduleID %>&ParentID=" + parents[id] + "&PrivilegeID=" + id; }
// Deletes are posted: DelPrivilege.aspx deletes nothing on a plain GET.
function postTo(url) { var f = document.createElement("form"); f.method = "post"; f.action = url; document.body.appendChild(f); f.submit(); return false; }
function del(id) {
    if (confirm("确定删除该权限及其下级吗？"))
        postTo("DelPrivilege.aspx?PrivilegeID=" + id + "&ReturnURL=" + encodeURIComponent("SubTree.aspx?" + query.replace("&", "|")));
}
</script>
</head>
<body>
<form id="form1" runat="server">
    <sm:AspTreeView ID="aspTreeView1" runat="server" ShowDeleteButton="true" />
</form>
</body>
</html>
