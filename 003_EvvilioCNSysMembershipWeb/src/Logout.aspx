<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Logout.aspx.cs" Inherits="Evvilio.CN.SysMembership.Web.Logout" %>
