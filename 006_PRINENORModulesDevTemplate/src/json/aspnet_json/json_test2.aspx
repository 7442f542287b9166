<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="json_test2.aspx.cs" Inherits="PRINENOR.Modules.DevTemplate.json.aspnet_json.json_test2" %>
<!DOCTYPE html>
<html>
<head><title>JavaScriptSerializer</title></head>
<body>
<form id="form1" runat="server">
    <asp:Button ID="Button3" runat="server" Text="序列化对象" OnClick="Button3_Click" />
    <asp:Button ID="Button4" runat="server" Text="序列化列表" OnClick="Button4_Click" />
    <asp:Button ID="Button5" runat="server" Text="序列化字典" OnClick="Button5_Click" />
    <asp:Button ID="Button6" runat="server" Text="序列化数组" OnClick="Button6_Click" />
    <asp:Button ID="Button7" runat="server" Text="反序列化列表" OnClick="Button7_Click" />
    <asp:Button ID="Button8" runat="server" Text="反序列化复杂对象" OnClick="Button8_Click" />
    <asp:Button ID="Button9" runat="server" Text="反序列化为字典" OnClick="Button9_Click" />
</form>
</body>
</html>
