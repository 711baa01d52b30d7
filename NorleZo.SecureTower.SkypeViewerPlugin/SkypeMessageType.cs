/*
 * Lists the kinds of chat message events with explicit integer codes; Unknown sits at -1, outside
 * the contiguous 0 to 15 range the named kinds use.
 */
namespace NorleZo.SecureTower.SkypeViewerPlugin
{
    public enum SkypeMessageType
    {
        Unknown = -1,
        CreatedChatWith = 0,
        SawMembers = 1,
        AddedMembers = 2,
        SetTopic = 3,
        Said = 4,
        Left = 5,
        Emoted = 6,
        PostedContacts = 7,
        GapInChat = 8,
        SetRole = 9,
        Kicked = 10,
        SetOptions = 11,
        KickBanned = 12,
        JoinedAsApplicant = 13,
        SetPicture = 14,
        SetGuidelines = 15,
    }
}
