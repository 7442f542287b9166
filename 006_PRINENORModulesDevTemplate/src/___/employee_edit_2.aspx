<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="employee_edit_2.aspx.cs" Inherits="PRINENOR.Modules.DevTemplate.表单页.employee_edit" %>
<%@ Register TagPrefix="P" Namespace="PRINENOR.Controls" Assembly="PRINENOR.Modules.DevTemplate" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>员工信息</title>
<script type="text/javascript" src="region.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<table class="editTable">
<tr id="trEditResult" runat="server" visible="false"><td colspan="2"><asp:Literal ID="litEditResult" runat="server" /></td></tr>
<tr><td>姓名</td><td><P:TextBox ID="txtTitle" runat="server" Required="true" ErrorMessage="请输入姓名" /></td></tr>
<tr><td>性别</td><td><asp:DropDownList ID="ddlSex" runat="server"><asp:ListItem Value="男" Text="男" /><asp:ListItem Value="女" Text="女" /></asp:DropDownList></td></tr>
<tr><td>年龄</td><td><P:TextBox ID="txtAge" runat="server" ValidationExpression="\d{1,3}" ErrorMessage="年龄应为数字" /></td></tr>
<tr><td>出生日期</td><td><P:TextBox ID="txtBirthDate" runat="server" ValidationExpression="\d{4}-\d{1,2}-\d{1,2}" ErrorMessage="出生日期应为yyyy-MM-dd格式" /></td></tr>
<tr><td>工资</td><td><P:TextBox ID="txtSalary" runat="server" ValidationExpression="\d+(\.\d{1,2})?" ErrorMessage="工资应为数字" /></td></tr>
<tr><td>省/市/区</td><td><select name="province1"><option value=""></option></select> <select name="city1"><option value=""></option></select> <select name="zone1"><option value=""></option></select></td></tr>
<tr><td>地址</td><td><P:TextBox ID="txtAddress" runat="server" /></td></tr>
<tr><td>手机</td><td><P:TextBox ID="txtMobile" runat="server" /></td></tr>
<tr><td>电话</td><td><P:TextBox ID="txtPhone" runat="server" /></td></tr>
<tr><td>Email</td><td><P:TextBox ID="txtEmail" runat="server" ValidationExpression="[\w.+-]+@[\w-]+(\.[\w-]+)+" ErrorMessage="Email格式不正确" /></td></tr>
<tr><td>部门</td><td><asp:DropDownList ID="ddlDepartments" runat="server" /></td></tr>
<tr><td>用户名</td><td><asp:TextBox ID="txtUserName" runat="server" /></td></tr>
<tr><td>备注</td><td><P:TextBox ID="txtRemark" runat="server" TextMode="MultiLine" /></td></tr>
<tr><td></td><td><asp:Button ID="btnSubmit" runat="server" Text="保存" OnClick="btnSubmit_Click" /> <asp:Label ID="lblResult" runat="server" /></td></tr>
</table>
<P:Hint ID="Hint1" runat="server" Text="带*的项目必须填写，填写完按回车转到下一项。" />
<P:ValidationSummary ID="ValidationSummary1" runat="server" />
</form>
</body>
</html>
