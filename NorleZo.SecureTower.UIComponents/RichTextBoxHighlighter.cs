/*
 * Renders a text file into a RichTextBox, line by line, through a pluggable SyntaxProvider.
 * RichTextBoxHighlighter reads all lines and passes each to HighlightData. It then pulls inlines
 * with GetNextHighlightedData until that returns null, appending them to one paragraph that
 * replaces the box's document. SyntaxProviderManager chooses a provider from a file extension. The
 * base provider emits each line as one plain Run ending in a newline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO;

namespace NorleZo.SecureTower.UIComponents
{
	public class RichTextBoxHighlighter
	{
		#region Constructor
		/// <summary>
		/// SyntaxProvider must be assigned before HighlightFile is called, since this constructor
		/// leaves it unset.
		/// </summary>
		public RichTextBoxHighlighter( RichTextBox richTextBox )
		{
			RichTextBox = richTextBox;
		}

		public RichTextBoxHighlighter( RichTextBox richTextBox, SyntaxProvider syntaxProvider )
			: this( richTextBox )
		{
			SyntaxProvider = syntaxProvider;
		}
		#endregion

		#region Properties

		public SyntaxProvider SyntaxProvider
		{
			get;
			set;
		}

		public RichTextBox RichTextBox
		{
			get;
			set;
		}

		#endregion Properties

		public void HighlightFile( string fileName )
		{
			string[] lines = File.ReadAllLines( fileName, Encoding.Default );
            FlowDocument document = new FlowDocument();
            Paragraph paragraph = new Paragraph();
			foreach ( string line in lines )
			{
				SyntaxProvider.HighlightData( line );
				// The inner loop must run right after HighlightData for each line, because that
				// call refills the list and resets the read position.
				for ( Inline inline = SyntaxProvider.GetNextHighlightedData(); inline != null; inline = SyntaxProvider.GetNextHighlightedData() )
				{
					paragraph.Inlines.Add( inline );
				}
			}
            document.Blocks.Add(paragraph);
			RichTextBox.Document = document;
		}
	}

	public static class SyntaxProviderManager
	{
		/// <summary>
		/// An empty format returns null, and a leading dot is dropped before a case-insensitive
		/// match. For example, ".JS" becomes "JS" and returns JSSyntaxProvider, while an unmatched
		/// format gets the plain base provider.
		/// </summary>
		public static SyntaxProvider GetSyntaxProviderForFormat( string format )
		{
			if ( format.Length == 0 )
				return null;
			if ( format[ 0 ] == '.' )
				format = format.Substring( 1 );
			if ( String.Compare( format, "pas", true ) == 0 )
			{
				return new PascalSyntaxHighlighter( );
			}
			if (String.Compare(format, "js", true) == 0)
            {
                return new JSSyntaxProvider();
            }
			return new SyntaxProvider( );
		}
	}

	public class SyntaxProvider
	{
        /// <summary>
        /// Filled by HighlightData and drained by GetNextHighlightedData; subclasses share both
        /// fields.
        /// </summary>
        protected readonly IList<Inline> _highlightedData = new List<Inline>();
		protected int _index;

		public List<char> Specials;
		public List<string> Tags;

		/// <summary>
		/// Tags must be assigned first, and matching ignores case.
		/// </summary>
		public bool IsKnownTag( string tag )
		{
			return Tags.Exists( s => String.Compare( s, tag, true ) == 0 );
		}

		public virtual void HighlightData( string line )
		{
            _highlightedData.Clear();
            _highlightedData.Add(new Run(line + "\n"));
            _index = 0;
		}

		/// <summary>
		/// _index is incremented before the check. After a reset to 0 with one inline stored, the
		/// first call returns element 0 and the second returns null.
		/// </summary>
		public Inline GetNextHighlightedData()
		{
			++_index;
			if ( _index <= _highlightedData.Count )
				return _highlightedData[ _index - 1 ];
			return null;
		}
	}
}
