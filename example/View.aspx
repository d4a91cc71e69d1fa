<%@ Page Language="C#" %>
<%@ Import Namespace="Velririx.DocumentTypePicker" %>
<%@ Import Namespace="umbraco.cms.businesslogic.datatype" %>
<%-- What a site template does with the stored value of content property ?property=P. --%>
<html><body><ul>
<% foreach (var documentType in Convert.ToString(new DefaultData(int.Parse(Request["property"])).Value).ToDocumentTypeList()) { %>
    <li><%= Server.HtmlEncode(documentType.Text) %> (<%= Server.HtmlEncode(documentType.Alias) %>)</li>
<% } %>
</ul></body></html>
