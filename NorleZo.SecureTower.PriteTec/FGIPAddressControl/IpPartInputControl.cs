using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace NorleZo.SecureTower.PriteTec.FGIPAddressControl
{
	public class CedeFocusEventArgs : EventArgs
	{
		public int FieldIndex { get; set; }
		public Direction Direction { get; set; }
		public Selection	Selection { get; set; }
	}

	public class IpPartInputControl : TextBox
	{
		#region Events
		public event EventHandler<CedeFocusEventArgs> CedeFocusEvent;
		#endregion
		#region Private Members
		public const int MinValue = 0;
		public const int MaxValue = 255;
		#endregion
		#region Constructors
		static IpPartInputControl()
		{

			DefaultStyleKeyProperty.OverrideMetadata(typeof(IpPartInputControl), new FrameworkPropertyMetadata(typeof(IpPartInputControl)));
		}

		public IpPartInputControl()
		{
			this.VerticalAlignment = VerticalAlignment.Bottom;

		}
		#endregion
		#region Public and Protected
		public int FieldIndex { get; set; }
		public string Value
		{
			get
			{
				return this.Text;
			}
		}
		#region Overrides
		protected override void OnPreviewTextInput(TextCompositionEventArgs e)
		{
			base.OnPreviewTextInput(e);

			int number;

			// Allows digits only; e.Text holds the new characters, and anything that is not an
			// int, such as "." or a letter, is dropped.
			if (!int.TryParse(e.Text, out number))
			{
				e.Handled = true;
				return;
			}

			// A caret at 3 means three digits are already typed, so the keystroke moves on to the
			// next field instead of going into this one.
			if (base.CaretIndex == 3)
			{
				// the field is full, so move on to the next one
				this.MoveForward();
				// we set handle to true because it has already
				// been forwarded to the next field.  This will avoid
				// situations where the next field grabs the input
				// and sends it again.
				e.Handled = true;
			}
		}

		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			base.OnPreviewKeyDown(e);
			if (e.Key == Key.Delete)
			{
				if (this.CaretIndex == 3)
				{
					// no point
					e.Handled = true;
				}
			}
			else if (e.Key == Key.Back)
			{
				if (base.CaretIndex == 0)
				{
					// we're at the first character, move to previous
					MoveBack();
					e.Handled = true;
				}
			}
			else if ((e.Key == Key.Left || e.Key == Key.Down))
			{
				// we want to move backwards because the user
				// pressed a backward navigation key.
				this.MoveBack();
				e.Handled = true;
			}
			else if ((e.Key == Key.Right || e.Key == Key.Space || e.Key == Key.Up))
			{
				// we want to move forward because the user
				// hit an indicator key.
				this.MoveForward();
				e.Handled = true;
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Key == Key.Right)
			{
				//send the cede focus event
				if (this.CaretIndex == 3 || this.Text == string.Empty)
				{
					this.SendCedeFocusEvent(Direction.Forward, Selection.None);
				}
			}
		}

		protected override void OnTextInput(TextCompositionEventArgs e)
		{
			base.OnTextInput(e);

			// Clamps after each keystroke, so typing "300" leaves "255".
			this.Text = IpPartInputControl.ValidatePartValue(this.Text);
			if (this.Text.Length == 3 && CaretIndex == 3)
			{
				MoveForward();
			}
		}

		protected override void OnTextChanged(TextChangedEventArgs e)
		{
			base.OnTextChanged(e);
			this.Text = IpPartInputControl.ValidatePartValue(this.Text);
		}
		#endregion
		#endregion
		#region Private Members
		private void SendCedeFocusEvent(Direction direction, Selection selection)
		{
			if (this.CedeFocusEvent != null)
			{
				var eventArgs = new CedeFocusEventArgs
				{
					FieldIndex = FieldIndex,
					Direction = direction,
					Selection = selection
				};
				CedeFocusEvent(this, eventArgs);
			}
		}

		public void TakeFocus(Direction direction, Selection selection)
		{
			this.Focus();
			// Coming forward puts the caret at the start of the field, and coming back puts it at
			// the end, so Backspace goes on from the end.
			base.SelectionStart = direction == Direction.Forward ? 0 : this.Text.Length;
		}
		#endregion
		#region Static and Internal

		public static string ValidatePartValue(string inValue)
		{
			var resultValue = inValue;
			int nValue; var isNumber = int.TryParse(inValue, out nValue);
			if (isNumber)
			{
				// -1 is the empty-part marker used by IPAddressControl, so it becomes an empty
				// field.
				if (nValue == -1)
					return string.Empty;

				if (nValue < MinValue)
				{
					nValue = MinValue;
					resultValue = nValue.ToString();
				}

				if (nValue > MaxValue)
					resultValue = MaxValue.ToString();

			}
			else
				resultValue = string.Empty;
			return resultValue;
		}


		public static bool ValidateAllAddress(int[] inValues, out int part)
		{
			bool result = true;
			part = -1;
			// part holds the last value checked, so on failure it is the first value outside the
			// range; on success it is the last value.
			foreach (int stas in inValues)
			{
				if (!result)
					break;

				part = stas;
				if (stas == -1) continue;
				if (stas < MinValue)
					result = false;
				if (stas > MaxValue)
					result = false;
			}
			return result;

		}

		public static bool ValidateIPString(string strIpAddress, out string[] strArr)
		{
			bool result = true;
			strArr = strIpAddress.Split('.');
			if (strArr.Length != 4)
			{
				strArr = new string[0];
				return false;
			}

			int partValue;

			foreach (string part in strArr)
			{
				// A part that is not a number, such as an empty one from "1..2.3", makes the
				// string invalid.
				if (!int.TryParse(part, out partValue))
				{
					result = false;
					break;
				}

				if (!result)
					break;

				if (partValue == -1)
					continue;
				if (partValue < MinValue)
					result = false;
				if (partValue > MaxValue)
					result = false;
			}
			return result;
		}

		private void MoveForward()
		{
			// The caret moves one place right inside the text; at the end of the text or in an
			// empty field, focus passes to the next field.
			if (base.CaretIndex != 3 && this.Text != string.Empty && CaretIndex != this.Text.Length)
				base.CaretIndex = ++base.CaretIndex;
			else
			{
				//send the cede focus event
				this.SendCedeFocusEvent(Direction.Forward, Selection.None);
			}
		}

		private void MoveBack()
		{
			//move to previous
			if (this.CaretIndex != 0 && this.Text != string.Empty)
				this.CaretIndex = --this.CaretIndex;
			else
			{
				//send the cede focus event
				this.SendCedeFocusEvent(Direction.Reverse, Selection.None);
			}
		}
		#endregion
	}
}
