using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.UIComponents.PropertyGrid;

namespace NorleZo.SecureTower.SearchClient
{
    /// <summary>
    /// A Skype conversation, call or SMS in the results list: its local user and remote users.
    /// </summary>
    public class SearchDocumentSkypeView : SearchDocumentView
    {
        public SearchDocumentSkypeView(SearchDocument searchResult, int numberInList, SearchRequestGenerator searchRequestGenerator)
            : this(searchResult, numberInList, searchRequestGenerator, false)
        {
        }

        public SearchDocumentSkypeView(SearchDocument searchResult, int numberInList,
            SearchRequestGenerator searchRequestGenerator, bool delayedResolving)
            : base(searchResult, numberInList, delayedResolving)
        {
        }

        public virtual string FromUserString
        {
            get
            {
                // Cached after the first read. Only null triggers a new read, so an empty value is
                // cached too, and UpdateLanguage does not clear it.
                if (_fromUser == null)
                {
                    _fromUser = SearchResult.FieldValue("local_user");
                }

                return _fromUser;
            }
        }

        /// <summary>
        /// The remote users of a conversation, or the one remote user of a call.
        /// </summary>
        public virtual string ToUsersString
        {
            get
            {
                if (_toUsers == null)
                {
                    _toUsers = SearchResult.FieldValue("remote_users");
                    // A conversation has remote_users, and a call has only remote_user. If both
                    // are empty, the empty string is cached.
                    if (_toUsers == string.Empty)
                    {
                        _toUsers = SearchResult.FieldValue("remote_user");
                    }
                }

                return _toUsers;
            }
        }

        public override ImageSource MainImage
        {
            // A new BitmapImage is built on every read.
            get { return new BitmapImage(Images.Image32_Skype); }
        }

        /// <summary>
        /// A call, an SMS or a conversation, by the document's MIME type.
        /// </summary>
        public override string Type
        {
            get
            {
                // The MIME type is lower-cased before ==, so it matches only lower-case constants.
                // Any type other than a call or SMS is shown as a conversation.
                string mimeType = SearchResult.FieldValue("MimeType").ToLower();
                if (mimeType == MimeTypes.SkypeP2PCall || mimeType == MimeTypes.SkypePstnCall)
                    return TranslationManager.Instance.Translate("Client.SearchDocument.TypeSkypeCall");
                if (mimeType == MimeTypes.SkypeSms)
                    return TranslationManager.Instance.Translate("Client.SearchDocument.TypeSkypeSMS");
                return TranslationManager.Instance.Translate("Client.SearchDocument.TypeSkypeConversation");
            }
        }

        public override List<PropertyData> ElementProperties
        {
            get
            {
                // Built once: the base rows plus local and remote users. The captions are
                // translated at that time.
                if (_documentProperties == null)
                {
                    _documentProperties = base.ElementProperties;

                    _documentProperties.Add(new PropertyData { Caption = TranslationManager.Instance.Translate("Client.SearchDocument.ElementLocalUser"), Value = FromUserString });
                    _documentProperties.Add(new PropertyData { Caption = TranslationManager.Instance.Translate("Client.SearchDocument.ElementRemoteUsers"), Value = ToUsersString });
                }

                return _documentProperties;
            }
        }

        public override Visibility IsOpenExternalAvailable
        {
            // Skype documents never offer opening outside the client.
            get { return Visibility.Collapsed; }
        }

        public override void UpdateLanguage()
        {
            // Clearing the cache makes the next read rebuild the captions in the new language. The
            // cached user strings stay.
            _documentProperties = null;

            base.UpdateLanguage();
        }

        private string _fromUser;
        private string _toUsers;
    }
}
