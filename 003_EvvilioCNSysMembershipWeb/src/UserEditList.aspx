<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UserEditList.aspx.cs" Inherits="Evvilio.CN.SysMembership.Web.UserEditList" %>
<%@ Register TagPrefix="sm" Namespace="Evvilio.CN.SysMembership.Components.Controls" Assembly="Evvilio.CN.SysMembership.Components" %>
<!DOCTYPE html>
<html>
<head runat="server"><asp:Literal ID="Literal1" runat="server" Text="操作员列表" />
<script type="text/javascript">
// Deletes are posted: UserDel.aspx deletes nothing on a plain GET.
function postTo(url) { var f = document.createElement("form"); f.method = "post"; f.action = url; document.body.appendChild(f); f.submit(); return false; }
</script>
</head>
<body>
<form id="form1" runat="server">
    <sm:CurrLocation ID="CurrLocation1" runat="server" InnerText="操作员列表" />
    <a href="UserEdit.aspx">[添加操作员]</a>
    <asp:DropDownList ID="ddlShops" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlShops_OnSelectedIndexChanged" />
    <table>
        <tr><th>用户名</th><th>员工</th><th>门店</th><th>角色</th><th>状态</th><th>创建时间</th><th>操作</th></tr>
        <asp:Repeater ID="rpUsers" runat="server">
            <ItemTemplate>
                <tr>
                    <td><%# Eval("UserID") %></td>
                    <td><%# Eval("EmployeeNo") %> <%# Eval("Employee_Name") %></td>
                    <td><%# Eval("Shop_Name") %></td>
                    <td><%# Eval("RoleName") %></td>
                    <td><%# Eval("State") %></td>
                    <td><%# Eval("CreateTime") %></td>
                    <td>
                        <a href="UserEdit.aspx?UserID=<%# HttpUtility.UrlEncode(Eval("UserID").ToString()) %>">编辑</a>
                        <a href="ChangePassword.aspx?UserID=<%# HttpUtility.UrlEncode(Eval("UserID").ToString()) %>">修改密码</a>
                        <a href="UserDel.aspx?UserID=<%# HttpUtility.UrlEncode(Eval("UserID").ToString()) %>" onclick="return postTo(this.href);">删除</a>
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
