/*
 * Configures the picker with two drop-downs: the render kind ("ddl" or "cbl") and the value field
 * ("Id" or "Alias"). Both are stored together as one "listType;docTypeId" string in
 * cmsDataTypePreValues, keyed by the data type definition id. The ListType and DocumentTypeId
 * getters load and parse that string on first use. OnLoad shows the stored values on the first
 * request, and Save replaces the stored row with the current choices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using umbraco;
using umbraco.DataLayer;
using umbraco.interfaces;
using umbraco.uicontrols;

namespace Velririx.DocumentTypePicker {
    public class DocumentTypePickerPrevalueEditor : PlaceHolder, IDataPrevalue {
        private DropDownList listTypeDropDownList;
        private DropDownList docTypeIdDropDownList;
        private umbraco.cms.businesslogic.datatype.BaseDataType datatype;
        /// <summary>
        /// Null means the configuration has not been loaded yet. The getters load it on demand.
        /// </summary>
        private string _listType = null;
        private string _docTypeId = null;

        public DocumentTypePickerPrevalueEditor(umbraco.cms.businesslogic.datatype.BaseDataType datatype) {
            this.datatype = datatype;

            PropertyPanel pp = new PropertyPanel() {
                Text = "List type for render",
            };

            listTypeDropDownList = new DropDownList();
            listTypeDropDownList.Items.Add(new ListItem("DropDown - Single item selection", "ddl"));
            listTypeDropDownList.Items.Add(new ListItem("CheckBox - Multiple item selection", "cbl"));
            pp.Controls.Add(listTypeDropDownList);
            this.Controls.Add(pp);

            pp = new PropertyPanel() {
                Text = "DocumentType Identifier",
            };

            docTypeIdDropDownList = new DropDownList();
            docTypeIdDropDownList.Items.Add(new ListItem("Id", "Id"));
            docTypeIdDropDownList.Items.Add(new ListItem("Alias", "Alias"));
            pp.Controls.Add(docTypeIdDropDownList);
            this.Controls.Add(pp);
        }

        #region IDataPreValue Members

        /// <summary>
        /// The placeholder itself, with both panels added in the constructor, is the editor.
        /// </summary>
        public Control Editor {
            get { return this; }
        }

        public string ListType {
          get {
            // One load fills both fields. If the stored list type is empty, the load repeats on
            // every read.
            if (string.IsNullOrEmpty(_listType)) LoadConfiguration();
            return _listType;
          }
        }

        public string DocumentTypeId {
          get {
            if (string.IsNullOrEmpty(_docTypeId)) LoadConfiguration();
            return _docTypeId;
          }
        }

        private void LoadConfiguration() {
          // Used when no prevalue row exists, giving a drop-down bound by Id.
          string cfgValue = "ddl;Id";

          object objectValue = umbraco.BusinessLogic.Application.SqlHelper.ExecuteScalar<object>("SELECT VALUE FROM cmsDataTypePreValues WHERE datatypenodeid = @datatypenodeid",
              umbraco.BusinessLogic.Application.SqlHelper.CreateParameter("@datatypenodeid", datatype.DataTypeDefinitionId));

          if (objectValue != null)
            cfgValue = objectValue.ToString();

          // For example, "cbl;Alias" gives "cbl" and "Alias", and anything after a second
          // semicolon is ignored. A value without a semicolon, such as "cbl", is taken as the list
          // type, and the value field falls back to "Id".
          if (cfgValue.Contains(";")) {
            _listType = cfgValue.Split(';')[0];
            _docTypeId = cfgValue.Split(';')[1];
          }
          else {
            _listType = cfgValue;
            _docTypeId = "Id";
          }
        }

        public void Save() {
            // The picker's saved value is a text string such as "12,15", so the column type is set
            // to Nvarchar.
            if (datatype.DBType != umbraco.cms.businesslogic.datatype.DBTypes.Nvarchar)
                datatype.DBType = umbraco.cms.businesslogic.datatype.DBTypes.Nvarchar;

            // Deleting before inserting leaves a single prevalue row per definition, which
            // LoadConfiguration reads back.
            umbraco.BusinessLogic.Application.SqlHelper.ExecuteNonQuery(
                "DELETE FROM cmsDataTypePreValues where datatypenodeid = @datatypenodeid",
                umbraco.BusinessLogic.Application.SqlHelper.CreateParameter("@datatypenodeid", datatype.DataTypeDefinitionId));

            umbraco.BusinessLogic.Application.SqlHelper.ExecuteNonQuery(
                "INSERT INTO cmsDataTypePreValues (datatypenodeid, [value], sortorder, alias) VALUES (@datatypenodeid, @value, 0, '')",
                umbraco.BusinessLogic.Application.SqlHelper.CreateParameter("@datatypenodeid", datatype.DataTypeDefinitionId),
                umbraco.BusinessLogic.Application.SqlHelper.CreateParameter("@value", listTypeDropDownList.SelectedValue + ";" + docTypeIdDropDownList.SelectedValue));
        }

        #endregion

        #region Event Handlers

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // Setting the stored values only on the first request keeps the user's posted choices
            // from being overwritten before Save reads them.
            if (!this.Page.IsPostBack) {
                listTypeDropDownList.SelectedValue = ListType;
                docTypeIdDropDownList.SelectedValue = DocumentTypeId;
            }
        }

        #endregion
    }
}
