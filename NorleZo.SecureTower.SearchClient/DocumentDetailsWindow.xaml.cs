/*
 * Shows one search result's metadata and field values as captioned rows in a property grid. The
 * constructor builds the window and then fills the grid in one pass. First come fixed rows for the
 * ID and the original (and, if present, extracted) file name, MIME type and charset. Then comes an
 * empty separator row, then one row per field name, grouped by whether the name is in the indexed
 * list, the document list or both.
 */
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using NorleZo.SecureTower.UIComponents.PropertyGrid;

namespace NorleZo.SecureTower.SearchClient
{
    public partial class DocumentDetailsWindow
    {
        public DocumentDetailsWindow(SearchDocumentView searchDocumentView)
        {
            // The view is stored before InitializeComponent, and FillPropertyGrid runs after it,
            // because filling needs both the view and the XAML-created propertyGrid.
            _searchDocumentView = searchDocumentView;
            InitializeComponent();

            FillPropertyGrid();
        }

        private void FillPropertyGrid()
        {
            // Open is called before any file name, type, charset or field is read from the result.
            _searchDocumentView.SearchResult.Open();
            var properties = new List<PropertyData>();
            properties.Add(new PropertyData { Caption = "Internal ID", Value = _searchDocumentView.InternalId });
            properties.Add(new PropertyData { Caption = "Original filename", Value = _searchDocumentView.SearchResult.FileName(SearchServerAPI.WithContentTypes.Original) });
            properties.Add(new PropertyData { Caption = "Original mime-type", Value = _searchDocumentView.SearchResult.MimeType(SearchServerAPI.WithContentTypes.Original) });
            properties.Add(new PropertyData { Caption = "Original charset", Value = _searchDocumentView.SearchResult.Charset(SearchServerAPI.WithContentTypes.Original) });
            // Extracted rows are added only when the result reports extracted content, so the
            // fixed block has either four or seven rows.
            if (_searchDocumentView.SearchResult.IsHasExtractedContent)
            {
                properties.Add(new PropertyData { Caption = "Extracted filename", Value = _searchDocumentView.SearchResult.FileName(SearchServerAPI.WithContentTypes.Extracted) });
                properties.Add(new PropertyData { Caption = "Extracted mime-type", Value = _searchDocumentView.SearchResult.MimeType(SearchServerAPI.WithContentTypes.Extracted) });
                properties.Add(new PropertyData { Caption = "Extracted charset", Value = _searchDocumentView.SearchResult.Charset(SearchServerAPI.WithContentTypes.Extracted) });
            }

            // --- [ Blank line ] ---
            properties.Add(new PropertyData { Caption = string.Empty, Value = string.Empty });

            var indexedFields = new List<string>();
            var documentFields = new List<string>();

            for (var i = 0; i < _searchDocumentView.SearchResult.IndexedFieldCount; i++)
            {
                var fieldName = _searchDocumentView.SearchResult.IndexedFieldName(i);
                indexedFields.Add(fieldName);
            }

            for (var i = 0; i < _searchDocumentView.SearchResult.DocumentFieldCount; i++)
            {
                var fieldName = _searchDocumentView.SearchResult.DocumentFieldName(i);
                documentFields.Add(fieldName);
            }

            // Intersect and Except return each name once, so a name repeated in a list gets one
            // row; names in both lists keep the order of the indexed list and carry no prefix.
            var stored = indexedFields.Intersect(documentFields);
            foreach (var fieldName in stored)
            {
                var fieldValue = _searchDocumentView.SearchResult.FieldValue(fieldName);
                properties.Add(new PropertyData { Caption = fieldName, Value = fieldValue });
            }

            // Names only in the indexed list are prefixed "(Stored) "; for example indexed [a, b]
            // and document [b, c] give rows b, (Stored) a, (Document) c.
            var onlyIndexed = indexedFields.Except(documentFields);
            foreach (var fieldName in onlyIndexed)
            {
                var fieldValue = _searchDocumentView.SearchResult.FieldValue(fieldName);
                properties.Add(new PropertyData { Caption = "(Stored) " + fieldName, Value = fieldValue });
            }

            var notIndexed = documentFields.Except(indexedFields);
            foreach (var fieldName in notIndexed)
            {
                var fieldValue = _searchDocumentView.SearchResult.FieldValue(fieldName);
                properties.Add(new PropertyData { Caption = "(Document) " + fieldName, Value = fieldValue });
            }

            // The grid gets the list once, after every row is built.
            propertyGrid.Properties = properties;
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private readonly SearchDocumentView _searchDocumentView;
    }
}
