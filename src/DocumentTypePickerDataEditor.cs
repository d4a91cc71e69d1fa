/*
 * Connects the picker control to the data editor. On the control's Init, the picker takes its list
 * kind and value field from the prevalue editor and its preselection from the stored data. On
 * save, the picker's selection string is written back as the stored value.
 */
using System;
using umbraco.interfaces;

namespace Velririx.DocumentTypePicker {
    public class DocumentTypePickerDataEditor : umbraco.cms.businesslogic.datatype.AbstractDataEditor {

        private DocumentTypePicker dtp;
        private DocumentTypePickerPrevalueEditor dtpPrevalueEditor;

        public DocumentTypePickerDataEditor() {
            dtp = new DocumentTypePicker();
            // Init runs before the picker builds its children, so the settings are in place when
            // the list is created.
            dtp.Init += new EventHandler(DocumentTypePickerControl_Init);
            this.RenderControl = dtp;
            this.DataEditorControl.OnSave += new umbraco.cms.businesslogic.datatype.AbstractDataEditorControl.SaveEventHandler(DataEditorControl_OnSave);
        }

        public override umbraco.interfaces.IDataPrevalue PrevalueEditor {
            get { 
                // Created on first access and reused for later reads.
                if (dtpPrevalueEditor == null)
                    dtpPrevalueEditor = new DocumentTypePickerPrevalueEditor(this);

                return dtpPrevalueEditor; 
            }
        }

        public override Guid Id {
          get {
            return new Guid("790AFF36-7FED-47FB-8BCD-9C91CE43BA24");
          }
        }

        public override string DataTypeName {
            get { return "Document Type Picker"; }
        }

        private void DocumentTypePickerControl_Init(object sender, EventArgs e) {
            dtp.ListType = ((DocumentTypePickerPrevalueEditor)this.PrevalueEditor).ListType;
            dtp.DocumentTypeId = ((DocumentTypePickerPrevalueEditor)this.PrevalueEditor).DocumentTypeId;
            // A null stored value becomes an empty string, which leaves nothing preselected.
            dtp.SelectedValues = this.Data.Value == null ? string.Empty : this.Data.Value.ToString();
        }

        private void DataEditorControl_OnSave(EventArgs e) {
            // Stores the picker's live selection, e.g. "12,15", or "" when nothing is selected.
            this.Data.Value = dtp.SelectedValues;
        }
    }
}
