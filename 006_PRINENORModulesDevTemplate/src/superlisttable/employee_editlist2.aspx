<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="employee_editlist2.aspx.cs" Inherits="PRINENOR.Modules.DevTemplate.superlisttable.employee_editlist2" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>员工列表</title>
<script type="text/javascript">
function showActResult(act) { document.getElementById("actResult").innerHTML = "已执行：" + act; }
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
        <ItemTemplate><tr><td><input type="checkbox" name="ckb_dataItem" value="<%# Eval("EmployeeID") %>" /></td><td><%# Eval("EmployeeID") %></td><td><%# Eval("Name") %></td><td><%# Eval("Sex") %></td><td><%# Eval("Age") %></td><td><%# Eval("Department") %></td><td><%# Eval("Mobile") %></td><td><a href="../___/employee_edit_4.aspx?EmployeeID=<%# Eval("EmployeeID") %>">编辑</a></td></tr></ItemTemplate>
        <FooterTemplate></table><%= PageInfo %></FooterTemplate>
    </asp:Repeater>
    </div>
    <asp:LinkButton ID="lbnDelete" runat="server" CommandName="Del" OnClick="Act" Text="删除" OnClientClick="return confirm('确定删除选中的员工吗？');" />
    <asp:LinkButton ID="lbnSetStatus" runat="server" CommandName="SetStatus" OnClick="Act" Text="设置状态" />
    <span id="actResult"></span>
    <asp:Label ID="lblHidden" runat="server" />
    <asp:HiddenField ID="hfCurrPage" runat="server" />
</form>
</body>
</html>
