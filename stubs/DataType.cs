// Stands in for the host CMS's data type API: what a data type plug-in derives from and what the
// host hands it (the data type definition id and the property value it edits).
using System;
using System.Web.UI;
using umbraco.BusinessLogic;
using umbraco.interfaces;

namespace umbraco.interfaces {
    public interface IDataPrevalue {
        Control Editor { get; }
        void Save();
    }
}

namespace umbraco.cms.businesslogic.datatype {
    public enum DBTypes { Integer, Date, Nvarchar, Ntext }

    public class BaseDataType {
        public int DataTypeDefinitionId { get; set; }
        public DBTypes DBType { get; set; }
    }

    public abstract class AbstractDataEditor : BaseDataType {
        private readonly AbstractDataEditorControl dataEditorControl = new AbstractDataEditorControl();

        public Control RenderControl {
            set { dataEditorControl.Controls.Add(value); }
        }

        public AbstractDataEditorControl DataEditorControl {
            get { return dataEditorControl; }
        }

        public virtual IDataPrevalue PrevalueEditor {
            get { return null; }
        }

        public abstract Guid Id { get; }

        public abstract string DataTypeName { get; }

        /// <summary>The value of the content property being edited, which the host hands in.</summary>
        public DefaultData Data { get; set; }
    }

    /// <summary>Shows the editor's render control; the host calls Save when the content is saved.</summary>
    public class AbstractDataEditorControl : Control {
        public delegate void SaveEventHandler(EventArgs e);

        public event SaveEventHandler OnSave;

        public void Save() {
            if (OnSave != null) OnSave(EventArgs.Empty);
        }
    }

    /// <summary>A content property's value, kept in cmsPropertyData so that the next request reads it.</summary>
    public class DefaultData {
        private readonly int propertyId;

        public DefaultData(int propertyId) {
            this.propertyId = propertyId;
        }

        public object Value {
            get {
                return Application.SqlHelper.ExecuteScalar<object>("SELECT value FROM cmsPropertyData WHERE propertyid = @propertyid",
                    Application.SqlHelper.CreateParameter("@propertyid", propertyId));
            }
            set {
                Application.SqlHelper.ExecuteNonQuery("INSERT OR REPLACE INTO cmsPropertyData (propertyid, value) VALUES (@propertyid, @value)",
                    Application.SqlHelper.CreateParameter("@propertyid", propertyId),
                    Application.SqlHelper.CreateParameter("@value", value));
            }
        }
    }
}
