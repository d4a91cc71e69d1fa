/*
 * Converts a stored selection string, as written by the picker, into DocumentType objects built
 * from integer ids.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using umbraco.cms.businesslogic.web;

namespace Velririx.DocumentTypePicker {
    public static class DocumentTypePickerExtensions {
        public static List<DocumentType> ToDocumentTypeList(this string inputString) {
            List<DocumentType> documentTypes = new List<DocumentType>();
            List<string> split = inputString.Split(',').ToList();

            foreach (var item in split) {
                // Empty parts are skipped, so "12,,15" yields two types and "" yields none. A
                // non-numeric part makes Convert.ToInt32 throw.
                if (!string.IsNullOrEmpty(item)) {
                    documentTypes.Add(new DocumentType(Convert.ToInt32(item)));
                }
            }

            return documentTypes;
        }

        public static DocumentType ToDocumentType(this string inputString) {
            return new DocumentType(Convert.ToInt32(inputString));
        }
    }
}
