/*
 * Stores one IP address with an optional start date and end date. Setting any of the three
 * properties raises PropertyChanged with that property's name, even when the new value equals the
 * old one. The class is marked serializable, so its backing fields take part in serialization.
 */
using System;
using System.ComponentModel;

namespace NorleZo.SecureTower.UsersAuthServerAPI
{
	[Serializable]
	public class IPAddressLease : INotifyPropertyChanged
	{
		private string _ipAddress;
		/// <summary>
		/// Null means no date; User's XML loader stores null here when the attribute cannot be
		/// parsed or equals DateTime.MinValue.
		/// </summary>
		private DateTime? _fromDate;
		private DateTime? _toDate;

		public string IPAddress
		{
			get
			{
				return this._ipAddress;
			}
			set
			{
				this._ipAddress = value;
				this.OnPropertyChanged("IPAddress");
			}
		}

		public DateTime? FromDate
		{
			set
			{
				this._fromDate = value;
				this.OnPropertyChanged("FromDate");
			}
			get
			{
				return this._fromDate;
			}
		}

		public DateTime? ToDate
		{
			set
			{
				this._toDate = value;
				this.OnPropertyChanged("ToDate");
			}
			get
			{
				return this._toDate;
			}
		}

		private void  OnPropertyChanged(string fieldName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(fieldName));
			}
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion
	}
}
