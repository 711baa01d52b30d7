/*
 * Keeps one directory user (display name, mail, description and SID string) as a row in a
 * selectable list. Only the selection flag can change after construction, and changing it raises
 * PropertyChanged so a bound view updates. The other four values have private setters and are
 * fixed by the constructor.
 */
using System.ComponentModel;

namespace NorleZo.SecureTower.UsersAuthServerAPI
{
	public class ADUser : INotifyPropertyChanged
	{
		public ADUser(string displayName, string mailAddress, string description, string objectsid)
		{
			DisplayName = displayName;
			MailAddress = mailAddress;
			Description = description;
			SID = objectsid;
			
			// Writes the backing field rather than the property, so no PropertyChanged is raised
			// during construction; every new entry starts out selected.
			_IsChecked = true;
		}

        public string SID { get; private set; }

        public string DisplayName { get; private set; }

        public string MailAddress { get; private set; }

        public string Description { get; private set; }

    	/// <summary>
		/// Поле для свойства IsChecked
		/// </summary>
		private bool _IsChecked;

		/// <summary>
		/// Выбран ли элемент
		/// </summary>
		public bool IsChecked 
		{
			get
			{
				return _IsChecked;
			}
			set
			{
				_IsChecked = value;
				// The name passed must match the property name exactly, or bindings to IsChecked
				// will not refresh.
				this.OnPropertyChanged("IsChecked");
			}
		}

		#region INotifyPropertyChanged Members

		#region Support functions

		private void OnPropertyChanged(string fieldName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(fieldName));
			}
		}

		#endregion
		
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion
	}
}
