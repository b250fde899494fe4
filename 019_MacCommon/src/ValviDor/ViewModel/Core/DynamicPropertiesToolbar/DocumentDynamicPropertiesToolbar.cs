using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Mirilix.Foundation.Core.Features;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar
{
    /// <summary>
    /// The toolbar shown when no markup is selected: with no document open, the file access
    /// buttons (New Document, Open, New Project); for a local document, its info (read from its
    /// file), its security, its attachments, the measurement totals and insert blank page.
    /// </summary>
    public class DocumentDynamicPropertiesToolbar : IDynamicPropertiesToolbar, INotifyPropertyChanged
    {
        private readonly List<BaseDynamicPropertiesToolbarComponent> _components = new List<BaseDynamicPropertiesToolbarComponent>();
        private readonly Document _document;
        private readonly IFeatureManager _featureManager;

        public event PropertyChangedEventHandler PropertyChanged;

        public DocumentDynamicPropertiesToolbar(IDocumentContext pDocumentContext, IFeatureManager pFeatureManager, IMeasurementTotalsViewModel pMeasurementTotals)
        {
            _document = pDocumentContext?.Document;
            _featureManager = pFeatureManager;
            if (_document == null)
            {
                _components.Add(new FileAccessDynamicPropertiesToolbarComponent());
                return;
            }
            _components.Add(new LocalOrNetworkPDFDocumentInfoComponent
            {
                SourceObject = this,
                FileNamePath = nameof(FileName),
                PageCountPath = nameof(PageCount),
                AuthorPath = nameof(Author),
                CreatedPath = nameof(Created),
                LastModifiedPath = nameof(LastModified),
                SizePath = nameof(Size),
                CanEditPath = nameof(HasFile)
            });
            _components.Add(new DocumentSecurityDynamicPropertiesToolbarComponent
            {
                SourceObject = this,
                HasSecurityPath = nameof(HasSecurity),
                CanEditPath = nameof(HasSecurity)
            });
            _components.Add(new DocumentAttachmentsDynamicPropertiesToolbarComponent { SourceObject = this, CanEditPath = nameof(CanEdit) });
            _components.Add(new MeasurementTotalsFlyoutDynamicPropertiesToolbarComponent { MeasurementTotals = pMeasurementTotals });
            _components.Add(new InsertBlankPageComponent { SourceObject = this, CanEditPath = nameof(CanEdit) });
        }

        public string FileName
        {
            get { return Path.GetFileName(_document.FullFileName); }
        }

        public int PageCount
        {
            get { return _document.Pages.Count; }
        }

        public string Author
        {
            get { return _document.DocumentInfo.Author; }
        }

        /// <summary>
        /// When the document's file was made; null for a document not saved to a file yet.
        /// </summary>
        public DateTimeOffset? Created
        {
            get { return HasFile ? new DateTimeOffset(File.GetCreationTime(_document.FullFileName)) : (DateTimeOffset?)null; }
        }

        public DateTimeOffset? LastModified
        {
            get { return HasFile ? new DateTimeOffset(File.GetLastWriteTime(_document.FullFileName)) : (DateTimeOffset?)null; }
        }

        /// <summary>
        /// The size of the document's file in bytes.
        /// </summary>
        public double Size
        {
            get { return HasFile ? new FileInfo(_document.FullFileName).Length : 0; }
        }

        public bool HasFile
        {
            get { return File.Exists(_document.FullFileName); }
        }

        /// <summary>
        /// Whether the document is encrypted: opened with a password or given one.
        /// </summary>
        public bool HasSecurity
        {
            get { return _document.SecurityEnabled; }
        }

        /// <summary>
        /// Whether the document's security lets pages be added, as the insert blank page feature says.
        /// </summary>
        public bool CanEdit
        {
            get { return _featureManager["Document.InsertBlankPageNoDialog"].Enabled; }
        }

        /// <summary>
        /// The document's security read again: CanEdit follows it.
        /// </summary>
        public void RefreshCanEdit()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CanEdit)));
        }

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components
        {
            get { return _components; }
        }
    }
}
