<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GrantPrivileges.aspx.cs" Inherits="Evvilio.CN.SysMembership.Web.GrantPrivileges" %>
<%@ Register TagPrefix="sm" Namespace="Evvilio.CN.SysMembership.Components.Controls" Assembly="Evvilio.CN.SysMembership.Components" %>
<!DOCTYPE html>
<html>
<head runat="server"><asp:Literal ID="Literal1" runat="server" Text="角色授权" />
<script type="text/javascript">
// A checked or cleared node carries its sub-nodes with it.
function OnCheckEvent() {
    var box = window.event ? window.event.target || window.event.srcElement : null;
    if (!box || box.type != "checkbox") return;
    // A node's sub-nodes stand in the element whose id is its box's name less "_cs" (TreeView1_cs_0_1 -> TreeView1_0_1).
    var children = document.getElementById(box.name.replace("_cs_", "_"));
    if (children) {
        var boxes = children.querySelectorAll("input[type=checkbox]");
        for (var i = 0; i < boxes.length; i++) boxes[i].checked = box.checked;
    }
}
</script>
</head>
<body>
<form id="form1" runat="server">
    <sm:CurrLocation ID="CurrLocation1" runat="server" InnerText="角色授权" />
    <h3><asp:Label ID="lblOperation" runat="server" Text="角色授权" /></h3>
    <div>角色：<asp:Label ID="lblRoleName" runat="server" /> <asp:Label ID="lblRoleDesc" runat="server" /></div>
    <div>模块：
        <asp:Repeater ID="rpModules" runat="server">
            <ItemTemplate><%# FormatModuleName(Convert.ToInt32(Eval("ModuleID")), Eval("ModuleName").ToString()) %> </ItemTemplate>
        </asp:Repeater>
        <asp:Label ID="lblNote_Module" runat="server" />
    </div>
    <asp:Label ID="lblModuleInfo" runat="server" />
    <asp:Label ID="lblNote" runat="server" />
    <asp:TreeView ID="TreeView1" runat="server" ShowCheckBoxes="All" ShowLines="true" />
    <div><asp:CheckBox ID="ckbDataPriv" runat="server" Text="拥有全部数据权限" /></div>
    <asp:Button ID="btnSubmit" runat="server" Text="保存" OnClick="btnSubmit_Click" />
    <asp:Label ID="lblResult" runat="server" />
</form>
</body>
</html>
