<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PrivilegeSort.2.aspx.cs" Inherits="Evvilio.CN.SysMembership.Web.PrivilegeSortTrans" %>
