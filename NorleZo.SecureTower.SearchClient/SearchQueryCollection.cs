/*
 * Holds one shared, observable list of recent search queries with the newest first, moving a
 * repeated query to the front and trimming to ten entries.
 */
using System.Collections.ObjectModel;

namespace NorleZo.SecureTower.SearchClient
{
    class SearchQueryCollection : ObservableCollection<string>
    {
        static SearchQueryCollection _instance;
        public static SearchQueryCollection Instance
        {
            get 
            {
                if (_instance == null)
                {
                    _instance = new SearchQueryCollection();
                }
                return _instance;
            }
        }

        readonly int _maxElements = 10;

        private SearchQueryCollection() { }

        public void AddQuery(string element)
        {
            if (_instance.Contains(element))
            {
                _instance.Remove(element);
            }
            
            _instance.Insert(0, element);
            // With ten entries, adding a new query makes eleven, so the oldest one at the end is
            // removed.
            while (this.Count > _maxElements)
            {
                this.RemoveAt(this.Count - 1);
			}
        }
    }
}
