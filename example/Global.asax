<%@ Application Inherits="Lorsavik.Web.Flow.Example.Application" Language="C#" %>
