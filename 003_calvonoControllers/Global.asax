<%@ Application Inherits="calvono.MvcApplication" Language="C#" %>
