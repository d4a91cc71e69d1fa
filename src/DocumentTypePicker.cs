/*
 * Renders all document types as a checkbox list or a drop-down and converts between a
 * comma-separated string of selected values and the list's selection. CreateChildControls picks
 * the list kind from ListType, binds the items, then marks those found in the stored string.
 * Reading SelectedValues rebuilds that string from the list's current items. SelectedValues must
 * therefore be set before child controls are created for preselection to apply, and it can only be
 * read once the list exists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using umbraco;
using umbraco.cms.businesslogic.web;

namespace Velririx.DocumentTypePicker
{
    public class DocumentTypePicker : WebControl, INamingContainer
    {
        /// <summary>
        /// Holds the comma-separated values given by the setter until PopulateDocumentTypeList
        /// applies them. The getter overwrites it with the live selection.
        /// </summary>
        private string selectedValues;

        private ListControl documentTypeList;

        private string _listType;

        private string _docTypeId;

        public string SelectedValues {
            get
            {
                // The getter always reads the rendered list, not the stored field.
                selectedValues = GetSelectedDocumentTypes();
                return selectedValues;
            }

            set
            {
                selectedValues = value;
            }
        }

        public string ListType {
          get {
            return _listType;
          }
          set {
            _listType = value;
          }
        }

        public string DocumentTypeId {
          get {
            return _docTypeId;
          }
          set {
            _docTypeId = value;
          }
        }

        protected override void CreateChildControls() {
            this.Controls.Clear();

            switch (ListType) {
                case "cbl":
                    {
                        documentTypeList = new CheckBoxList();
                        break;
                    }
                case "ddl":
                    {
                        documentTypeList = new DropDownList();
                        break;
                    }
                default: {
                        documentTypeList = new DropDownList();
                        break;
                    }
            }

            // Binding must come first so the items exist when PopulateDocumentTypeList marks them.
            BindDocumentTypePicker();
            PopulateDocumentTypeList();

            this.Controls.Add(documentTypeList);
        }

        private void BindDocumentTypePicker() {
            List<DocumentType> docTypes = DocumentType.GetAllAsList();

            documentTypeList.DataSource = docTypes;
            documentTypeList.DataTextField = "Text";
            // The value field comes from the prevalue setting ("Id" or "Alias"), so the item
            // values and the stored string hold ids or aliases.
            documentTypeList.DataValueField = DocumentTypeId;
            documentTypeList.DataBind();

            if (documentTypeList is DropDownList) {
                // A leading empty-valued prompt item means that choosing it gives an empty
                // selection string.
                documentTypeList.Items.Insert(0, new ListItem(ui.Text("choose") + "...", string.Empty));
            }
        }

        private void PopulateDocumentTypeList() {

            if (!string.IsNullOrEmpty(selectedValues)) {
                List<string> selectedDocTypes = selectedValues.Split(',').ToList();

                // With "ddl", only the first stored value is matched, so "12,15" selects just 12.
                if (ListType == "ddl") selectedDocTypes = selectedDocTypes.Take(1).ToList();

                foreach (ListItem li in documentTypeList.Items) {
                    // Matching is exact string comparison against each item's value.
                    if (selectedDocTypes.Contains(li.Value)) li.Selected = true;
                }
            }
        }

        private string GetSelectedDocumentTypes() {
            StringBuilder sb = new StringBuilder();

            foreach (ListItem li in documentTypeList.Items) {
                if (li.Selected) sb.Append(li.Value + ",");
            }

            // If items 12 and 15 are selected, the builder holds "12,15," and this returns
            // "12,15". With nothing selected, it returns "".
            return sb.ToString().TrimEnd(',');
        }
    }

}
