<%@ Page Language="C#" %>
<%@ Import Namespace="Velririx.DocumentTypePicker" %>
<script runat="server">
    // The settings screen of data type ?id=N, as the back office shows it.
    DocumentTypePickerDataEditor editor;

    void Page_Init(object sender, EventArgs e) {
        editor = new DocumentTypePickerDataEditor { DataTypeDefinitionId = int.Parse(Request["id"]) };
        Editor.Controls.Add(editor.PrevalueEditor.Editor);
    }

    void Save(object sender, EventArgs e) {
        editor.PrevalueEditor.Save();
    }
</script>
<html><body><form runat="server">
    <asp:PlaceHolder ID="Editor" runat="server" />
    <asp:Button Text="Save" OnClick="Save" runat="server" />
</form></body></html>
