/*
 * Code-behind for the control that shows one search result. Each click handler takes the
 * SearchDocumentView from the clicked TextBlock's DataContext and does one action on it: show a
 * details dialog, open it in a new tab, open it externally, open its topmost parent in a new tab,
 * or copy its link. Any sender that is not a TextBlock, or has no such view, is ignored.
 * MainAreaColor sends its brush straight to the mainArea element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.SecurityCenterServerAPI;
using NorleZo.SecureTower.UICommonParts;
using NorleZo.SecureTower.UsersAuthServerAPI;
using NorleZo.SecureTower.UIComponents;
using NorleZo.SecureTower.PriteTec;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.UIComponents.PropertyGrid;
using NorleZo.SecureTower.MultiLanguage;

namespace NorleZo.SecureTower.SearchClient
{
	public partial class SearchDocumentUserControl : System.Windows.Controls.UserControl
	{
		/// <summary>
		/// The change callback copies each new value to mainArea.Background. A value that is not a
		/// Brush becomes a null background because of the "as" cast.
		/// </summary>
		public static readonly DependencyProperty MainAreaColorProperty =
			DependencyProperty.Register("MainAreaColor",
										typeof(Brush),
										typeof(SearchDocumentUserControl),
										new PropertyMetadata(
											new PropertyChangedCallback(
												(o, e) =>
												{
													SearchDocumentUserControl searchDocumentUserControl = o as SearchDocumentUserControl;
													if (searchDocumentUserControl == null)
														return;
													searchDocumentUserControl.mainArea.Background = e.NewValue as Brush;
												}
												)));

		public Brush MainAreaColor
		{
			get { return (Brush)base.GetValue(MainAreaColorProperty); }
			set { base.SetValue(MainAreaColorProperty, value); }
		}

		/// <summary>
		/// This property always returns false.
		/// </summary>
		public static bool IsDebugMode
		{
			get
			{
				return false;
			}
		}

		public SearchDocumentUserControl()
		{
			InitializeComponent();
		}

		private void hyperlink_ShowDetails(object sender, MouseButtonEventArgs e)
		{
			var outer = sender as TextBlock;
			if (outer == null)
				return;

			var elementView = outer.DataContext as SearchDocumentView;
			if (elementView == null)
				return;

			// ShowDialog blocks until the user closes the dialog, and the event is marked handled
			// only after that.
			DocumentDetailsWindow detailsWindow = new DocumentDetailsWindow(elementView) { Owner = Application.Current.MainWindow };
			detailsWindow.ShowDialog();

			e.Handled = true;
		}

		/// <summary>
		/// This is a Preview (tunnelling) handler, so setting Handled also stops the matching
		/// bubbling MouseLeftButtonDown from reaching other handlers.
		/// </summary>
		private void openAtTabTextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var outer = sender as TextBlock;
			if (outer == null)
				return;

			var documentView = outer.DataContext as SearchDocumentView;
			if (documentView == null)
				return;

			documentView.OpenAtNewTab(documentView.SearchResult);

			e.Handled = true;
		}

		private void openExternalTextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var outer = sender as TextBlock;
			if (outer == null)
				return;

			var searchDocumentView = outer.DataContext as SearchDocumentView;
			if (searchDocumentView == null)
				return;

			searchDocumentView.OpenExternal();

			e.Handled = true;
		}

		private void openParentAtNewTabTextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var outer = sender as TextBlock;
			if (outer == null)
				return;

			var documentView = outer.DataContext as SearchDocumentView;
			if (documentView == null)
				return;

			// The parent is known once the document is open. A result with no parent does nothing
			// and leaves the event unhandled.
			documentView.SearchResult.Open();
			ISearchDocumentParent parent = documentView.SearchResult.Parent;
			if (parent == null)
				return;
			while (parent.Parent != null) parent = parent.Parent;
			documentView.OpenAtNewTab(parent.Document);

			e.Handled = true;
		}

		private void copyLinkTextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var outer = sender as TextBlock;
			if (outer == null)
				return;

			var documentView = outer.DataContext as SearchDocumentView;
			if (documentView == null)
				return;

			var doc = documentView.SearchResult;

			// The link built for the document is placed on the clipboard. This handler does not
			// mark the event as handled.
			string js = ClientMainWindow.GetDocumentLink(doc);
			Clipboard.SetDataObject(js);
		}
	}
}
