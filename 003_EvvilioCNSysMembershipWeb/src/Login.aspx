<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Login.aspx.cs" Inherits="Evvilio.CN.SysMembership.Web.Login" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>登录</title></head>
<body>
    <form id="form1" runat="server">
        用户名：<asp:TextBox ID="txtUserID" runat="server" /><br />
        密码：<asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /><br />
        <asp:Button ID="btnLogin" runat="server" Text="登录" OnClick="btnLogin_Click" />
        <asp:Label ID="lblMessage" runat="server" ForeColor="Red" />
    </form>
</body>
</html>
