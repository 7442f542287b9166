<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="get_employees.aspx.cs" Inherits="PRINENOR.Modules.DevTemplate.表单页smartdropdownlist_datasrc.get_employees" %>
