// Stands in for the host CMS's document types, read from its cmsDocumentType table.
using System;
using System.Collections.Generic;
using System.Data;
using umbraco.BusinessLogic;
using umbraco.DataLayer;

namespace umbraco.cms.businesslogic.web {
    public class DocumentType {
        public int Id { get; private set; }
        public string Alias { get; private set; }
        public string Text { get; private set; }

        /// <summary>Throws ArgumentException when no document type has this id.</summary>
        public DocumentType(int id) {
            DocumentType documentType = GetAllAsList().Find(d => d.Id == id);
            if (documentType == null) throw new ArgumentException("No document type has id " + id);
            Id = id;
            Alias = documentType.Alias;
            Text = documentType.Text;
        }

        private DocumentType(IDataRecord record) {
            Id = Convert.ToInt32(record["id"]);
            Alias = (string)record["alias"];
            Text = (string)record["text"];
        }

        public static List<DocumentType> GetAllAsList() {
            return new SqliteHelper(Application.ConnectionString).Run("SELECT id, alias, text FROM cmsDocumentType ORDER BY text",
                new IDbDataParameter[0], command => {
                    List<DocumentType> documentTypes = new List<DocumentType>();
                    using (IDataReader reader = command.ExecuteReader())
                        while (reader.Read()) documentTypes.Add(new DocumentType(reader));
                    return documentTypes;
                });
        }
    }
}
