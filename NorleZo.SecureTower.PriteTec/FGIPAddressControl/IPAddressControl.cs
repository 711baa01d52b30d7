/*
 * Presents an IPv4 address as four IpPartInputControl fields separated by three dot TextBlocks
 * inside the template's mainPanel, and keeps the AddressString dependency property in step with
 * those fields. Every field edit flows through Pctrl_TextChanged into AddressString. An outside
 * change to AddressString is parsed by LoadIpAddressFromString and written back into the fields,
 * and the _inChanging flag keeps the two paths from feeding each other. Empty fields travel as -1
 * in the string and int forms. Sizes are recomputed from the current font on load, on resize and
 * on FontSize change, and fields hand focus to each other through CedeFocusEvent.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Net;
using System.ComponentModel;

namespace NorleZo.SecureTower.PriteTec.FGIPAddressControl
{
	public class IPAddressControl : TextBox
	{
		#region Private members
		/// <summary>
		/// Starting size; CalculateSizeByFont later widens the control when the measured text needs
		/// more room, but never narrows it.
		/// </summary>
		const double DefaultWidth = 118.0;
		const double DefaultHeight = 23.0;
		/// <summary>
		/// Format text used when ValidateIPPart rejects a value; {0} receives the offending number.
		/// </summary>
		const string _errMessage = "{0} is not valid entry. Please specify a value between 1 and 255";
		private const string _errMessageStrValid = "{0} is not valid entry.";

		private StackPanel mainPanel;

		/// <summary>
		/// Filled in the constructor with four fields and three dots; later members index them
		/// directly as 0..3 and 0..2.
		/// </summary>
		private IpPartInputControl[] _ipPartInputControls;
		private TextBlock[] _ipDotControls;

		/// <summary>
		/// _focusLoad records focus that arrived before Loaded so it can be handed to the first
		/// field afterwards; _loadedControls becomes true in the Loaded handler.
		/// </summary>
		private bool _focusLoad = false;
		private bool _loadedControls = false;

		/// <summary>
		/// Default is an empty string; each change runs OnIPAddressChanged, which pushes any
		/// non-null value into the fields.
		/// </summary>
		public static readonly DependencyProperty AddressStringProperty =
		DependencyProperty.Register("AddressString", typeof(String), typeof(IPAddressControl), new UIPropertyMetadata(string.Empty, OnIPAddressChanged));


		/// <summary>
		/// Set while LoadIpAddressFromString writes field texts. Those writes raise TextChanged,
		/// which sets AddressString again, and this flag makes the nested load return at once
		/// instead of recursing.
		/// </summary>
		private bool _inChanging;
		#endregion
		#region Constructors
		static IPAddressControl()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(IPAddressControl), new FrameworkPropertyMetadata(typeof(IPAddressControl)));
		}

		private static void OnIPAddressChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var strValue = e.NewValue as string;
			if (strValue != null)
				((IPAddressControl)sender).LoadIpAddressFromString(strValue);
		}

		public IPAddressControl()
		{
			this._focusLoad = false;
			this._loadedControls = false;
			this.Width = DefaultWidth;
			this.Height = DefaultHeight;
			this.SnapsToDevicePixels = true;
			this.SizeChanged += IPAddressControl_SizeChanged;
			this.CreateIpPartInputControls();
			this.Loaded += IPAddressControl_Loaded;

			this.IsEnabledChanged += IPAddressControl_IsEnabledChanged;

			this.VerticalAlignment = VerticalAlignment.Center;

			// Listens for FontSize changes through the property descriptor so the fields and dots
			// are resized for the new font.
			PropertyDescriptor descriptor = TypeDescriptor.GetProperties(typeof(IPAddressControl))["FontSize"];
			descriptor.AddValueChanged(this, this.OnFontSizeValueChanged);
		}

		private void IPAddressControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Copies the new enabled state to each field.
			foreach (var child in this._ipPartInputControls)
				child.IsEnabled = (bool)e.NewValue;
		}
		#endregion
		#region Properties

		/// <summary>
		/// Reads each field as an int, and an empty field gives -1, so fields 10, empty, 0, 1 give
		/// {10, -1, 0, 1}. The setter throws from ValidateIPPart if any entry other than -1 lies
		/// outside 0..255, and writes -1 back as an empty field.
		/// </summary>
		public int[] Address
		{
			get
			{
				var ipValues = new int[4];
				for (int index = 0; index < 4; index++)
					ipValues[index] = (string.IsNullOrEmpty(this._ipPartInputControls[index].Text) ? -1 : Convert.ToInt32((this._ipPartInputControls[index].Text)));
				return ipValues;

			}
			set
			{
				var parts = value;
				IPAddressControl.ValidateIPPart(parts);
				for (int index = 0; index < 4; index++)
				{
					this._ipPartInputControls[index].Text = parts[index] == -1 ? string.Empty : parts[index].ToString();
				}
			}
		}

		/// <summary>
		/// The getter rebuilds the text from the fields through ToString rather than reading the
		/// dependency property.
		/// </summary>
		public string AddressString
		{
			get
			{
				return this.ToString();
			}
			set
			{
				// SetValue runs OnIPAddressChanged only when the value differs from the stored
				// one; the comparison below loads the fields again when the stored value was equal
				// but the fields no longer match it.
				this.SetValue(AddressStringProperty, value);
				if (string.Compare(value, this.AddressString) != 0)
					this.LoadIpAddressFromString(value);
			}
		}

		/// <summary>
		/// Empty fields read as 0 here, unlike Address, which uses -1. The setter converts the
		/// bytes to ints for the range check and then writes every byte as text, so no field is
		/// left empty.
		/// </summary>
		public byte[] AddressByte
		{
			get
			{
				var ipValues = new byte[4];
				for (int index = 0; index < 4; index++)
					ipValues[index] = (string.IsNullOrEmpty(this._ipPartInputControls[index].Text) ? (byte)0 : Convert.ToByte((this._ipPartInputControls[index].Text)));
				return ipValues;

			}
			set
			{
				var bytesIp = value;
				var parts = (from part in bytesIp select (int)part).ToArray();

				IPAddressControl.ValidateIPPart(parts);
				for (int index = 0; index < 4; index++)
				{
					this._ipPartInputControls[index].Text = bytesIp[index].ToString();
				}
			}
		}

		/// <summary>
		/// Accepts dotted text in the form ToString produces, where -1 marks an empty field:
		/// "192.-1.1.5" fills the fields with 192, empty, 1 and 5. Null or empty input leaves the
		/// fields untouched.
		/// </summary>
		private void LoadIpAddressFromString(string address)
		{
			if (this._inChanging) return;

			this._inChanging = true;
			try
			{
				var strIpAddress = address;
				if (string.IsNullOrEmpty(strIpAddress)) return;

				string[] strArr;
				// Only the length of the split array decides whether to go on. A string without
				// exactly four parts yields an empty array and returns here. A four-part string is
				// written even when its values fail the check, and each field's own text handling
				// then adjusts them, so 300 becomes 255 and a non-number becomes empty.
				IPAddressControl.ValidateIPString(strIpAddress, out strArr);
				if (strArr.Length <= 0) return;
				for (int index = 0; index < 4; index++)
				{
					this._ipPartInputControls[index].Text = strArr[index] == "-1" ? string.Empty : strArr[index];
				}
			}
			finally
			{ this._inChanging = false; }
		}


		#endregion

		/// <summary>
		/// Builds the four fields, each given the index it reports back in CedeFocusEvent, and the
		/// three dots. They are only created here and are placed into the template later by
		/// LoadChildren.
		/// </summary>
		private void CreateIpPartInputControls()
		{
			this._ipPartInputControls = new IpPartInputControl[4];
			this._ipDotControls = new TextBlock[3];

			for (int index = 0; index < 4; index++)
			{
				var fieldControl = new IpPartInputControl
				{
					FieldIndex = index,
					Name = string.Format("InputPart{0}", index),

					TextAlignment = TextAlignment.Center,
					VerticalAlignment = VerticalAlignment.Bottom,
					HorizontalAlignment = System.Windows.HorizontalAlignment.Center
				};

				// Both subscriptions route every field's focus hand-off and text change through
				// this control.
				fieldControl.CedeFocusEvent += this.Pctrl_CedeFocusEvent;
				fieldControl.TextChanged += this.Pctrl_TextChanged;

				this._ipPartInputControls[index] = fieldControl;

				if (index < 3)
				{
					var dotControl = new TextBlock()
					{
						Name = string.Format("Dot{0}", index),
						Text = ".",
						Padding = new Thickness(0, 1.5, 0, 0),
						TextAlignment = TextAlignment.Center,
						SnapsToDevicePixels = true,
						VerticalAlignment = VerticalAlignment.Bottom,
						HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
					};
					this._ipDotControls[index] = dotControl;
				}
			}
		}


		protected override void OnGotFocus(RoutedEventArgs e)
		{
			base.OnGotFocus(e);

			// Before Loaded the children may not be in the template yet, so the request is
			// remembered and served by IPAddressControl_Loaded.
			if (!this._loadedControls)
			{
				this._focusLoad = true;
				return;
			}

			// Focus goes to the first field, with the caret at its start.
			this._ipPartInputControls[0].TakeFocus(Direction.Forward, Selection.None);
		}

		protected override void OnLostFocus(RoutedEventArgs e)
		{
			base.OnLostFocus(e);
			this._focusLoad = false;
		}

		private void LoadChildren()
		{
			// The template is expected to supply a StackPanel named mainPanel.
			this.mainPanel = (StackPanel)this.GetTemplateChild("mainPanel");

			if (this.mainPanel.Children.Count > 0)
				this.mainPanel.Children.Clear();

			// Adds field, dot, field, dot, field, dot, field: seven children in reading order.
			for (int index = 0; index < 4; index++)
			{
				this.mainPanel.Children.Add(this._ipPartInputControls[index]);
				if (index < 3)
					this.mainPanel.Children.Add(this._ipDotControls[index]);
			}

		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// Detaches the same field and dot instances from an earlier template's panel before
			// they are added to the new one, since a WPF element can have only one parent panel.
			if (this.mainPanel != null)
				this.mainPanel.Children.Clear();
			this.LoadChildren();

		}

		private void IPAddressControl_Loaded(object sender, RoutedEventArgs e)
		{
			// Sets the size from the current font, then serves any focus request recorded by
			// OnGotFocus.
			this.CalculateSizeByFont();
			this._loadedControls = true;
			if (this._focusLoad)
			{
				_ipPartInputControls[0].Focus();
				this._focusLoad = false;
			}
		}

		private void OnFontSizeValueChanged(object sender, System.EventArgs e)
		{
			this.CalculateSizeByFont();
		}

		private static void ValidateIPPart(int[] parts)
		{
			int invalidPart;
			// ValidateAllAddress leaves the failing value in invalidPart, so {10, 300, 1, 1}
			// throws with "300 is not valid entry...".
			if (!IpPartInputControl.ValidateAllAddress(parts, out invalidPart))
				throw new Exception(string.Format(_errMessage, invalidPart));
		}

		private static void ValidateIPString(string strIpAddress, out string[] ipParts)
		{
			IpPartInputControl.ValidateIPString(strIpAddress, out ipParts);
		}

		private void IPAddressControl_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			this.CalculateSizeByFont();
		}

		private void Pctrl_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Any keystroke in any field republishes the whole address, so bindings on
			// AddressString see the new value at once.
			this.AddressString = this.ToString();
		}

		private void Pctrl_CedeFocusEvent(object sender, CedeFocusEventArgs e)
		{
			var fieldIndex = e.FieldIndex;

			if (e.Direction == Direction.Forward)
				fieldIndex++;
			else
				fieldIndex--;

			// Moving back from field 0 or forward from field 3 falls outside 0..3 and is ignored,
			// so focus stays where it is.
			if (fieldIndex < 0 || fieldIndex >= 4) return;

			_ipPartInputControls[fieldIndex].TakeFocus(e.Direction, e.Selection);
		}

		private void CalculateSizeByFont()
		{
			// Measures the widest part text "255" and a dot in the current font. For example, a
			// 20-wide "255" and a 4-wide dot give mainWidth (20+9)*4 + 4*3 - 0.03 = 127.97, which
			// exceeds the default 118 and becomes the width.
			var defaultSize = IPAddressControl.GetSampleSize("255", this.FontSize, this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch);
			var dotSize = IPAddressControl.GetSampleSize(".", this.FontSize, this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch);


			if (this._ipDotControls != null && this._ipDotControls.Length > 0)
			{
				foreach (var dot in this._ipDotControls)
				{
					dot.Height = dotSize.Height + 5;
					dot.Width = dotSize.Width + 3;
				}

				var height = defaultSize.Height + 9.73;
				var mainWidth = ((defaultSize.Width + 9) * 4) + dotSize.Width * 3 - 0.03;

				this.Height = height;
				// The control only grows to fit the text; a width already larger than needed is
				// kept and shared among the fields.
				if (mainWidth >= this.Width)
					this.CalculateWidth(mainWidth);
				else
					this.CalculateWidth(this.Width);
			}
		}

		private void CalculateWidth(double width)
		{
			this.Width = width;

			if (this._ipDotControls != null && this._ipDotControls.Length > 0)
			{
				var dotWidth = this._ipDotControls[0].Width;
				var totalDotSize = dotWidth * 4;

				// With the example above, dots are 4+3 = 7 wide, so each field gets (127.97 - 28)
				// / 4, about 24.99.
				var fieldWidth = (width - totalDotSize) / 4;

				foreach (var child in this._ipPartInputControls)
				{
					child.Height = this.Height;
					child.Width = fieldWidth;
				}
			}
		}

		private static Size GetSampleSize(string str, double fontSize, FontFamily fontFamily, System.Windows.FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch)
		{
			var typeFace = new Typeface(fontFamily, fontStyle, fontWeight, fontStretch);
			var ft = new FormattedText(str, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.RightToLeft,
			typeFace, fontSize, System.Windows.Media.Brushes.Black);


			return new Size(ft.Width, ft.Height);
		}

		/// <summary>
		/// Empty fields are written as -1 so all four positions survive a round trip through
		/// LoadIpAddressFromString. An empty string comes back only while the fields do not exist
		/// yet.
		/// </summary>
		public override string ToString()
		{
			string sAddress = string.Empty;
			if (this._ipPartInputControls != null)
			{
				var ipParts = new string[4];
				for (int index = 0; index < 4; index++)
					ipParts[index] = (string.IsNullOrEmpty(this._ipPartInputControls[index].Text) ? "-1" : this._ipPartInputControls[index].Text);
				sAddress = string.Join(".", ipParts);
			}
			return sAddress;
		}

		/// <summary>
		/// Orders two addresses numerically, returning a negative, zero or positive value as
		/// CompareTo does; IPAddress.Parse throws FormatException on text it cannot read.
		/// </summary>
		public static int CompareIp(string ipFirst, string ipSecond)
		{
			var ipValue1 = IPAddress.Parse(ipFirst);
			var ipValue2 = IPAddress.Parse(ipSecond);

			if (ipValue1 == null || ipValue2 == null)
				throw new FormatException("An invalid IP address was specified");

			var value1 = AddressToLong(ipValue1);
			var value2 = AddressToLong(ipValue2);

			return value1.CompareTo(value2);
		}

		public int CompareIp(string ipSecond)
		{
			// Same comparison as the static overload, with this control's current address as the
			// first operand.
			var ipValue1 = IPAddress.Parse(this.AddressString);
			var ipValue2 = IPAddress.Parse(ipSecond);

			if (ipValue1 == null || ipValue2 == null)
				throw new FormatException("An invalid IP address was specified");

			var value1 = AddressToLong(ipValue1);
			var value2 = AddressToLong(ipValue2);

			return value1.CompareTo(value2);
		}

		private static long AddressToLong(IPAddress ip)
		{
			byte[] bytes = ip.GetAddressBytes();

			long ipNum = (long)bytes[0] << 24;
			ipNum += (long)bytes[1] << 16;
			ipNum += (long)bytes[2] << 8;
			ipNum += bytes[3];
			return ipNum;
		}
	}
}
