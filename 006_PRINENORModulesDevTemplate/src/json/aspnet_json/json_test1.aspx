<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="json_test1.aspx.cs" Inherits="PRINENOR.Modules.DevTemplate.json.aspnet_json.json_test1" %>
<!DOCTYPE html>
<html>
<head><title>Json.NET</title></head>
<body>
<form id="form1" runat="server">
    <asp:Button ID="Button1" runat="server" Text="读取 JSON" OnClick="Button1_Click" />
    <asp:Button ID="Button2" runat="server" Text="解析数组" OnClick="Button2_Click" />
    <asp:Button ID="Button3" runat="server" Text="序列化对象" OnClick="Button3_Click" />
</form>
</body>
</html>
