<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UserDel.aspx.cs" Inherits="Evvilio.CN.SysMembership.Web.UserDel" %>
