<%@ Application Inherits="Veltatec.WebConsole.MvcApplication" ClassName="Veltatec.WebConsole.WebConsoleApplication" Language="C#" %>
