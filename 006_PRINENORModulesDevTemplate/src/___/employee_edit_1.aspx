<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="employee_edit_1.aspx.cs" Inherits="PRINENOR.Modules.DevTemplate.表单页.employee_edit_1" %>
<%@ Register TagPrefix="P" Namespace="PRINENOR.Controls" Assembly="PRINENOR.Modules.DevTemplate" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>员工信息</title>
</head>
<body>
<form id="form1" runat="server">
<table class="editTable">
<tr><td>姓名</td><td><P:TextBox ID="txtName" runat="server" Required="true" ErrorMessage="请输入姓名" /></td></tr>
<tr><td>年龄</td><td><P:TextBox ID="txtAge" runat="server" ValidationExpression="\d{1,3}" ErrorMessage="年龄应为数字" /></td></tr>
<tr><td>出生日期</td><td><P:TextBox ID="txtBornDate" runat="server" ValidationExpression="\d{4}-\d{1,2}-\d{1,2}" ErrorMessage="出生日期应为yyyy-MM-dd格式" /></td></tr>
<tr><td>手机</td><td><P:TextBox ID="TextBox1" runat="server" ValidationExpression="1\d{10}" ErrorMessage="手机号码应为11位数字" /></td></tr>
<tr><td>电话</td><td><P:TextBox ID="TextBox2" runat="server" ValidationExpression="\d{3,4}-\d{7,8}" ErrorMessage="电话格式应为区号-号码" /></td></tr>
<tr><td>邮编</td><td><P:TextBox ID="TextBox3" runat="server" ValidationExpression="\d{6}" ErrorMessage="邮编应为6位数字" /></td></tr>
<tr><td>QQ</td><td><P:TextBox ID="TextBox4" runat="server" ValidationExpression="\d{5,12}" ErrorMessage="QQ号码应为5到12位数字" /></td></tr>
<tr><td>网址</td><td><P:TextBox ID="TextBox5" runat="server" ValidationExpression="https?://\S+" ErrorMessage="网址应以http://开头" /></td></tr>
<tr><td>Email</td><td><P:TextBox ID="txtEmail" runat="server" ValidationExpression="[\w.+-]+@[\w-]+(\.[\w-]+)+" ErrorMessage="Email格式不正确" /></td></tr>
<tr><td></td><td><asp:Button ID="btnSubmit" runat="server" Text="提交" /></td></tr>
</table>
<P:Hint ID="Hint1" runat="server" Text="带*的项目必须填写，填写完按回车转到下一项。" />
<P:ValidationSummary ID="ValidationSummary1" runat="server" />
</form>
</body>
</html>
