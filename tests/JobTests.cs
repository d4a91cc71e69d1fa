/*
 * Drives the document type picker through whole System.Web page requests against a throwaway
 * SQLite file. The constructor points the data layer at a fresh file and seeds three document
 * types, and Dispose deletes that file. Each test renders either the settings editor (Settings) or
 * the content editor (Content) through Request. It then reads the generated field names back from
 * the HTML with Names, posts chosen values so that Save runs, and checks the stored rows with Sql.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using umbraco.BusinessLogic;
using umbraco.cms.businesslogic.datatype;
using Velririx.DocumentTypePicker;
using Xunit;

/// <summary>The plug-in's jobs, hosted on a System.Web page as the back office hosts them; each test has its own SQLite file.</summary>
public class JobTests : IDisposable {
    /// <summary>
    /// A new file name for each instance; xUnit builds a new instance for every test, so no test
    /// sees another test's rows.
    /// </summary>
    private readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");

    public JobTests() {
        Application.ConnectionString = "Data Source=" + file;
        // The texts sort as Home, News Item, Text Page, which is the order GetAllAsList returns
        // and so the order in which the lists show them.
        Sql("INSERT INTO cmsDocumentType (id, alias, text) VALUES (1051, 'home', 'Home'), (1052, 'textPage', 'Text Page'), (1053, 'newsItem', 'News Item')");
    }

    public void Dispose() {
        File.Delete(file);
    }

    [Fact]
    public void SettingsLoadTheSavedRowAndSaveOneListTypeIdentifierRow() {
        string html = Settings(null);
        Assert.Contains("selected=\"selected\" value=\"ddl\"", html);
        Assert.Contains("selected=\"selected\" value=\"Id\"", html);

        DocumentTypePickerDataEditor editor = null;
        // Two fresh editors each save the same choice for data type 1, and the count below still
        // expects a single row.
        for (int i = 0; i < 2; i++) {
            editor = new DocumentTypePickerDataEditor { DataTypeDefinitionId = 1 };
            Settings(editor, Names(html, "select")[0] + "=cbl&" + Names(html, "select")[1] + "=Alias");
        }
        Assert.Equal(DBTypes.Nvarchar, editor.DBType);
        // SQLite hands COUNT(*) back as a 64-bit integer, so the expected value is a long.
        Assert.Equal(1L, Sql("SELECT COUNT(*) FROM cmsDataTypePreValues"));
        Assert.Equal("cbl;Alias", Sql("SELECT value FROM cmsDataTypePreValues WHERE datatypenodeid = 1"));

        // A stored value with no second part: the list type still loads as cbl, while the
        // identifier falls back to Id.
        Sql("UPDATE cmsDataTypePreValues SET value = 'cbl'");
        html = Settings(null);
        Assert.Contains("selected=\"selected\" value=\"cbl\"", html);
        Assert.Contains("selected=\"selected\" value=\"Id\"", html);
    }

    [Fact]
    public void DropDownPreselectsTheFirstStoredValueAndSavesThePick() {
        Sql("INSERT INTO cmsDataTypePreValues (datatypenodeid, value, sortorder, alias) VALUES (2, 'ddl;Id', 0, '')");
        // Two stored ids; the drop-down selects only one, and the asserts below expect the first,
        // 1052.
        new DefaultData(7).Value = "1052,1051";

        string html = Content(2, null);
        Assert.Matches("<select[^>]*>\\s*<option value=\"\">Choose...</option>", html);
        Assert.Single(Regex.Matches(html, "selected=\"selected\""));
        Assert.Contains("selected=\"selected\" value=\"1052\"", html);

        string name = Names(html, "select")[0];
        Content(2, name + "=1053");
        Assert.Equal("1053", new DefaultData(7).Value);
        // Picking the empty Choose... option stores an empty string.
        Content(2, name + "=");
        Assert.Equal("", new DefaultData(7).Value);
    }

    [Fact]
    public void CheckBoxesStoreSeveralAliasesAndShowThemCheckedAgain() {
        Sql("INSERT INTO cmsDataTypePreValues (datatypenodeid, value, sortorder, alias) VALUES (3, 'cbl;Alias', 0, '')");

        string[] boxes = Names(Content(3, null), "input");
        // boxes[2] is Text Page, not News Item, because the boxes follow the text order seeded in
        // the constructor; the stored aliases come back in that same order.
        Content(3, boxes[0] + "=home&" + boxes[2] + "=textPage");
        Assert.Equal("home,textPage", new DefaultData(7).Value);

        string html = Content(3, null);
        Assert.Equal(2, Regex.Matches(html, "checked=\"checked\"").Count);
        Assert.Contains("checked=\"checked\" value=\"home\"", html);
        Assert.Contains("checked=\"checked\" value=\"textPage\"", html);
    }

    [Fact]
    public void TemplateCodeTurnsStoredIdsIntoDocumentTypes() {
        var list = "1051,,1053".ToDocumentTypeList();
        Assert.Equal(new[] { "home", "newsItem" }, list.ConvertAll(documentType => documentType.Alias));
        Assert.Equal("textPage", "1052".ToDocumentType().Alias);
        // A non-numeric entry is not looked up as an alias; the conversion throws instead.
        Assert.Throws<FormatException>(() => "home".ToDocumentType());
    }

    private static object Sql(string sql) {
        return Application.SqlHelper.ExecuteScalar<object>(sql);
    }

    private static string[] Names(string html, string tag) {
        // Captures the name attribute of each opening tag, in document order; the pattern needs a
        // space right before name.
        MatchCollection matches = Regex.Matches(html, "<" + tag + "[^>]* name=\"([^\"]+)\"");
        string[] names = new string[matches.Count];
        for (int i = 0; i < names.Length; i++) names[i] = matches[i].Groups[1].Value;
        return names;
    }

    private static string Settings(DocumentTypePickerDataEditor editor, string posted = null) {
        editor = editor ?? new DocumentTypePickerDataEditor { DataTypeDefinitionId = 1 };
        return Request(editor.PrevalueEditor.Editor, editor.PrevalueEditor.Save, posted);
    }

    private static string Content(int dataTypeId, string posted) {
        // Property 7 is the same DefaultData that the tests seed and read back.
        var editor = new DocumentTypePickerDataEditor { DataTypeDefinitionId = dataTypeId, Data = new DefaultData(7) };
        return Request(editor.DataEditorControl, editor.DataEditorControl.Save, posted);
    }

    /// <summary>One request to a back-office page holding the editor and a Save button; posted fields make it a postback that clicks Save.</summary>
    private static string Request(Control editor, Action save, string posted) {
        var page = new HostPage { Editor = editor, OnSave = save };
        var writer = new StringWriter();
        // A posted __EVENTTARGET makes the page treat the request as a postback, and save=Save
        // names the button, so its Click fires and calls save. With nothing posted, the request is
        // a first visit that only renders.
        string query = posted == null ? "" : "__EVENTTARGET=&save=Save&" + posted;
        page.ProcessRequest(new HttpContext(new HttpRequest("x.aspx", "http://localhost/x.aspx", query), new HttpResponse(writer)));
        return writer.ToString();
    }

    private class HostPage : Page {
        public Control Editor;
        public Action OnSave;

        public HostPage() {
            // A posted query carries no __EVENTVALIDATION field.
            EnableEventValidation = false;
        }

        protected override void OnInit(EventArgs e) {
            base.OnInit(e);
            // Added during OnInit so that the controls exist before the page loads posted values
            // into them and raises the click.
            Controls.Add(Editor);
            var button = new Button { ID = "save", Text = "Save" };
            button.Click += delegate { OnSave(); };
            Controls.Add(button);
        }

        /// <summary>
        /// Left empty because the page has no server form; the base method throws when a control
        /// such as the button renders outside one.
        /// </summary>
        public override void VerifyRenderingInServerForm(Control control) {
        }
    }
}
