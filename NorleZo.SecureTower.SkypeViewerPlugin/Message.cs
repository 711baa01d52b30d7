using System;
using System.Collections.Generic;

namespace NorleZo.SecureTower.SkypeViewerPlugin
{
    /// <summary>
    /// One record of a Skype chat, with the edits made to it later.
    /// </summary>
    public class Message
    {
        public Message()
        {
            User = string.Empty;
            Text = string.Empty;
        }

        public DateTime DateTime { get; set; }

        public string User { get; set; }

        public string Text { get; set; }

        public bool IsReceived { get; set; }

        public SkypeMessageType MessageType { get; set; }

        /// <summary>
        /// Null when the record was never edited.
        /// </summary>
        public List<EditedInfo> EditedInfoList { get; set; }

        public virtual string DisplayName
        {
            get { return User + " (" + DateTime + "): "; }
        }
    }

    /// <summary>
    /// An edit of a chat record: who made it, when (as text) and the new text.
    /// </summary>
    public class EditedInfo
    {
        public string EditByUser { get; set; }

        public string DateTime { get; set; }

        public string Text { get; set; }
    }

    public static class SkypeMessageTypeExtensions
    {
        /// <summary>
        /// What a record of this kind tells, as shown before its text.
        /// </summary>
        public static string GetDescription(this SkypeMessageType messageType)
        {
            switch (messageType)
            {
                case SkypeMessageType.CreatedChatWith: return "Created a chat with";
                case SkypeMessageType.SawMembers: return "Saw members";
                case SkypeMessageType.AddedMembers: return "Added members";
                case SkypeMessageType.SetTopic: return "Set the topic";
                case SkypeMessageType.Said: return "Said";
                case SkypeMessageType.Left: return "Left";
                case SkypeMessageType.Emoted: return "Emoted";
                case SkypeMessageType.PostedContacts: return "Posted contacts";
                case SkypeMessageType.GapInChat: return "Gap in the chat";
                case SkypeMessageType.SetRole: return "Set a role";
                case SkypeMessageType.Kicked: return "Kicked";
                case SkypeMessageType.SetOptions: return "Set options";
                case SkypeMessageType.KickBanned: return "Kicked and banned";
                case SkypeMessageType.JoinedAsApplicant: return "Joined as an applicant";
                case SkypeMessageType.SetPicture: return "Set the picture";
                case SkypeMessageType.SetGuidelines: return "Set the guidelines";
                default: return "Unknown";
            }
        }
    }
}
