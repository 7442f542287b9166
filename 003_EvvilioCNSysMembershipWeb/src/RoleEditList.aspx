<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RoleEditList.aspx.cs" Inherits="Evvilio.CN.SysMembership.Web.RoleEditList" %>
<%@ Register TagPrefix="sm" Namespace="Evvilio.CN.SysMembership.Components.Controls" Assembly="Evvilio.CN.SysMembership.Components" %>
<!DOCTYPE html>
<html>
<head runat="server"><asp:Literal ID="Literal1" runat="server" Text="角色列表" />
<script type="text/javascript">
// Deletes are posted: RoleDel.aspx deletes nothing on a plain GET.
function postTo(url) { var f = document.createElement("form"); f.method = "post"; f.action = url; document.body.appendChild(f); f.submit(); return false; }
</script>
</head>
<body>
<form id="form1" runat="server">
    <sm:CurrLocation ID="CurrLocation1" runat="server" InnerText="角色列表" />
    <a href="RoleEdit.aspx">[添加角色]</a>
    <table>
        <tr><th>角色</th><th>描述</th><th>操作</th></tr>
        <asp:Repeater ID="rpRoles" runat="server">
            <ItemTemplate>
                <tr>
                    <td><%# Eval("RoleName") %></td>
                    <td><%# Eval("RoleDesc") %></td>
                    <td>
                        <a href="RoleEdit.aspx?RoleID=<%# Eval("RoleID") %>">编辑</a>
                        <asp:LinkButton ID="lBtnRole" runat="server" CommandArgument='<%# Eval("RoleID") %>' OnCommand="lBtnRole_Command" Text="权限" />
                        <a href="RoleDel.aspx?RoleID=<%# Eval("RoleID") %>" onclick="return confirm('确定删除该角色吗？') &amp;&amp; postTo(this.href);">删除</a>
                    </td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    <asp:Label ID="lblHidden" runat="server" />
    <table id="pagerBar" runat="server">
        <tr><td>
            <asp:Label ID="lblPageInfo" runat="server" />
            <asp:LinkButton ID="lbnFirst" runat="server" CommandName="First" OnClick="PageChanged" Text="首页" />
            <asp:LinkButton ID="lbnPrev" runat="server" CommandName="Prev" OnClick="PageChanged" Text="上页" />
            <asp:LinkButton ID="lbnNext" runat="server" CommandName="Next" OnClick="PageChanged" Text="下页" />
            <asp:LinkButton ID="lbnLast" runat="server" CommandName="Last" OnClick="PageChanged" Text="末页" />
        </td></tr>
    </table>
</form>
</body>
</html>
