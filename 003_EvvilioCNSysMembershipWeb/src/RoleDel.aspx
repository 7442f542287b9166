<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RoleDel.aspx.cs" Inherits="Evvilio.CN.SysMembership.Web.RoleDel" %>
