<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="employee_edit_autofocus1.aspx.cs" Inherits="PRINENOR.Modules.DevTemplate.表单页.employee_edit_autofocus1" %>
<%@ Register TagPrefix="P" Namespace="PRINENOR.Controls" Assembly="PRINENOR.Modules.DevTemplate" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>员工信息</title>
<script type="text/javascript" src="region.js"></script>
<script type="text/javascript">
// Enter in a text box moves to the next field instead of sending the form.
document.addEventListener("keydown", function (e) {
    var t = e.target, f = t.form;
    if (e.keyCode != 13 || !f || t.tagName == "TEXTAREA" || t.type == "button" || t.type == "submit") return;
    e.preventDefault();
    for (var i = Array.prototype.indexOf.call(f.elements, t) + 1; i < f.elements.length; i++)
        if (f.elements[i].type != "hidden") { f.elements[i].focus(); break; }
});
</script>
<script type="text/javascript" src="save.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<table class="editTable">
<tr id="trEditResult" runat="server" visible="false"><td colspan="2"><asp:Literal ID="litEditResult" runat="server" /></td></tr>
<tr><td>姓名</td><td><P:TextBox ID="txtName" runat="server" Required="true" ErrorMessage="请输入姓名" /></td></tr>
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
<tr><td>联系人</td><td><asp:TextBox ID="txtContactMan" runat="server" /><asp:HiddenField ID="txtContactMan_hiddenValue" runat="server" /><P:SmartDropDownList ID="SmartDropDownList1" runat="server" TargetControlID="txtContactMan" ValueControlID="txtContactMan_hiddenValue" DataSrc="~/___smartdropdownlist_datasrc/get_employees.aspx" /></td></tr>
<tr><td>备注</td><td><P:TextBox ID="txtRemark" runat="server" TextMode="MultiLine" /></td></tr>
<tr><td></td><td><input type="button" value="保存" onclick="Save('dataact.aspx')" /> <asp:Label ID="lblResult" runat="server" /></td></tr>
</table>
<asp:HiddenField ID="hfKey" runat="server" />
<P:Hint ID="Hint1" runat="server" Text="带*的项目必须填写，填写完按回车转到下一项。" />
<P:ValidationSummary ID="ValidationSummary1" runat="server" />
</form>
</body>
</html>
