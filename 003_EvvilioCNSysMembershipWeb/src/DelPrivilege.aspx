<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DelPrivilege.aspx.cs" Inherits="Evvilio.CN.SysMembership.Web.DelPrivilege" %>
