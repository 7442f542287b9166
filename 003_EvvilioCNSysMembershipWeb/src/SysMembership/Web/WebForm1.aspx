<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebForm1.aspx.cs" Inherits="SysMembership.Web.WebForm1" %>
<!DOCTYPE html>
<html>
<head><title>WebForm1</title></head>
<body>
<form id="form1" runat="server"></form>
</body>
</html>
