<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="dataact.aspx.cs" Inherits="PRINENOR.Modules.DevTemplate.表单页.dataact" %>
