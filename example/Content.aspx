<%@ Page Language="C#" %>
<%@ Import Namespace="Velririx.DocumentTypePicker" %>
<%@ Import Namespace="umbraco.cms.businesslogic.datatype" %>
<script runat="server">
    // Content property ?property=P of data type ?id=N, as the back office's content editor shows it.
    DocumentTypePickerDataEditor editor;

    void Page_Init(object sender, EventArgs e) {
        editor = new DocumentTypePickerDataEditor {
            DataTypeDefinitionId = int.Parse(Request["id"]),
            Data = new DefaultData(int.Parse(Request["property"])),
        };
        Editor.Controls.Add(editor.DataEditorControl);
    }

    void Save(object sender, EventArgs e) {
        editor.DataEditorControl.Save();
    }
</script>
<html><body><form runat="server">
    <asp:PlaceHolder ID="Editor" runat="server" />
    <asp:Button Text="Save" OnClick="Save" runat="server" />
</form></body></html>
