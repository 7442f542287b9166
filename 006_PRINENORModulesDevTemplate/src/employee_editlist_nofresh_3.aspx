<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="employee_editlist_nofresh_3.aspx.cs" Inherits="PRINENOR.Modules.DevTemplate.employee_editlist_nofresh_3" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>员工列表</title>
<script type="text/javascript">
// The list and its page navigation come back from the page's callback handler: "PageTo|list|n" asks for page n,
// "Del|ids$list|n" and "SetStatus|ids$list|n" act on the checked employees.
function CurrPage() { return document.getElementById("<%= hfCurrPage.ClientID %>").value || 1; }
function PageTo(n) { document.getElementById("<%= hfCurrPage.ClientID %>").value = n; Callback("PageTo|list|" + n); }
function Act(name) {
    var ids = [], boxes = document.getElementsByName("ckb_dataItem");
    for (var i = 0; i < boxes.length; i++) if (boxes[i].checked) ids.push(boxes[i].value);
    if (!ids.length) { alert("请选择要操作的项!"); return; }
    Callback(name + "|" + ids.join(",") + "$list|" + CurrPage());
}
function Callback(arg) { <%= ClientScript.GetCallbackEventReference(this, "arg", "ShowResult", "null") %>; }
function ShowResult(result) {
    if (result && result.indexOf("Server:") == 0) { document.getElementById("actResult").innerHTML = "已执行：" + result; PageTo(CurrPage()); }
    else document.getElementById("list").innerHTML = result;
}
window.onload = function () { PageTo(CurrPage()); };
</script>
</head>
<body>
<form id="Form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
        <asp:DropDownList ID="ddlEmpmloyeeStatus" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlEmpmloyeeStatus_SelectedIndexChanged" />
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="姓名" /><asp:ListItem Value="2" Text="地址" /></asp:DropDownList>
        <asp:DropDownList ID="ddlSearchType" runat="server"><asp:ListItem Value="1" Text="包含" /><asp:ListItem Value="2" Text="等于" /></asp:DropDownList>
        <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
    </ContentTemplate></asp:UpdatePanel>
    <div id="list">
    <asp:Repeater ID="myRepeater" runat="server">
        <HeaderTemplate><table class="listTable"><tr><th></th><th>编号</th><th>姓名</th><th>性别</th><th>年龄</th><th>部门</th><th>手机</th><th>操作</th></tr></HeaderTemplate>
        <ItemTemplate><tr><td><input type="checkbox" name="ckb_dataItem" value="<%# Eval("EmployeeID") %>" /></td><td><%# Eval("EmployeeID") %></td><td><%# Eval("Name") %></td><td><%# Eval("Sex") %></td><td><%# Eval("Age") %></td><td><%# Eval("Department") %></td><td><%# Eval("Mobile") %></td><td><a href="___/employee_edit_4.aspx?EmployeeID=<%# Eval("EmployeeID") %>">编辑</a></td></tr></ItemTemplate>
        <FooterTemplate></table><%= pageInfo %></FooterTemplate>
    </asp:Repeater>
    </div>
    <a href="javascript:Act('Del')">删除</a> <a href="javascript:Act('SetStatus')">设置状态</a>
    <span id="actResult"></span>
    <asp:HiddenField ID="hfCurrPage" runat="server" />
</form>
</body>
</html>
