<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PrivilegeSortTrans.aspx.cs" Inherits="Evvilio.CN.SysMembership.Web.PrivilegeSortTrans" %>
