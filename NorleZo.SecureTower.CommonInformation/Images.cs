/*
 * Gives each image resource packaged in this assembly a location in two forms: a compile-time
 * string constant and a static Uri object built from it. Each string is a WPF pack URI: the
 * application authority plus an assembly;component path lets the resource loader find a file
 * compiled into that assembly. The entries are grouped by folder: 16, 32, Other and Splashes. Each
 * Uri field is created from the constant whose name it shares plus the Key suffix, so the two
 * forms never differ in text. Callers that need a constant expression take the string, and code
 * that wants an object takes the ready Uri.
 */
using System;

namespace NorleZo.SecureTower.CommonInformation
{
    /// <summary>
    /// The class is static, so it is never instantiated and holds only fields. No static
    /// constructor is declared, so the runtime may run the field initializers at any time up to the
    /// first read of a Uri field. Reading only the Key constants never triggers that, because those
    /// values are inlined where they are used.
    /// </summary>
    public static class Images
    {
        public const string Image16_IcqKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Icq.png";
        /// <summary>
        /// Because these are const, the compiler copies each string into every assembly that reads
        /// it. Changing a path here has no effect on a consumer until that consumer is rebuilt. The
        /// Uri fields below are instead read at run time from this assembly.
        /// </summary>
        public const string Image16_HttpKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Http.png";
        /// <summary>
        /// HttpGet and HttpPost have their own files beside the general Http one. Only the general
        /// Http entry has a counterpart in the 32 group.
        /// </summary>
        public const string Image16_HttpGetKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/HttpGet.png";
        public const string Image16_HttpPostKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/HttpPost.png";
        public const string Image16_MailKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Mail.png";
        public const string Image16_MsnKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Msn.png";
        public const string Image16_SkypeKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Skype.png";
        public const string Image16_FilesKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Files.png";
        public const string Image16_Folder2Key = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Folder2.png";
        public const string Image16_CloseKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Close.png";
        public const string Image16_Close2Key = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Close2.png";
        public const string Image16_CloseOnKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/CloseOn.png";
        public const string Image16_ContactsKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Contacts.png";
        /// <summary>
        /// The constant's name does not match its file name, ADUser.png. A search by file name will
        /// not lead to this constant, and the reverse holds too.
        /// </summary>
        public const string Image16_ActiveDirectoryUserKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/ADUser.png";
        public const string Image16_ContactsLockedKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/ContactsLocked.png";
        public const string Image16_CalendarKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Calendar.png";
        /// <summary>
        /// The plain Calendar file and its four variants exist only in the 16 folder. The 32 group
        /// has no calendar entries, so a larger calendar image would need a new constant and a new
        /// Uri field.
        /// </summary>
        public const string Image16_CalendarYesterdayKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/CalendarYesterday.png";
        public const string Image16_CalendarWeekKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/CalendarWeek.png";
        public const string Image16_CalendarMonthKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/CalendarMonth.png";
        public const string Image16_CalendarSpecifiedKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/CalendarSpecified.png";
        public const string Image16_NetworkCheckKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/NetworkCheck.png";
        public const string Image16_WarningKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Warning.png";
        /// <summary>
        /// Error has a file only in the 16 folder. Warning and Information also have files in the
        /// 32 folder, and Warning has a third file under Other.
        /// </summary>
        public const string Image16_ErrorKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Error.png";
        public const string Image16_GroupKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Group.png";
        public const string Image16_GroupSecurityKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/GroupSecurity.png";
        public const string Image16_InformationKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Information.png";
        public const string Image16_IndexKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Index.png";
        /// <summary>
        /// This is the only entry in the 16 folder with a .gif extension; every other entry in that
        /// folder is a .png. An extension filter or decoder choice that accepts only .png would
        /// skip this one.
        /// </summary>
        public const string Image16_IndexUpdateKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/IndexUpdate.gif";
        public const string Image16_ClockKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Clock.png";
        public const string Image16_ChatKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Chat.png";
        public const string Image16_MultiChatKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/MultiChat.png";
        public const string Image16_SmsKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Sms.png";
        public const string Image16_SoundKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Sound.png";
        public const string Image16_PhoneSoundKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/PhoneSound.png";
        public const string Image16_AttachmentKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Attachment.png";
        public const string Image16_SearchRuleKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/SearchRule.png";
        /// <summary>
        /// Disabled variants exist for the two rule kinds, plain and Statistical, and only in the
        /// 16 folder. The 32 group has rule, group and Add files but no disabled rule files.
        /// </summary>
        public const string Image16_SearchRuleDisabledKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/SearchRuleDisabled.png";
        public const string Image16_SearchGroupKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/SearchGroup.png";
        public const string Image16_SearchGroupAddKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/SearchGroupAdd.png";
        public const string Image16_SearchRuleAddKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/SearchRuleAdd.png";
        public const string Image16_SearchRuleStatisticalKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/SearchRuleStatistical.png";
        public const string Image16_SearchRuleStatisticalDisabledKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/SearchRuleStatisticalDisabled.png";
        public const string Image16_SearchRuleStatisticalAddKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/SearchRuleStatisticalAdd.png";
        public const string Image16_DeleteKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Delete.png";
        public const string Image16_ModifyKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Modify.png";
        public const string Image16_EditKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Edit.png";
        public const string Image16_Folder2AddKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Folder2Add.png";
        /// <summary>
        /// SecurityCenterSettings has files in both the 16 and 32 folders. SecurityCenter itself
        /// has a 16 file and a second one under Other, but none in 32.
        /// </summary>
        public const string Image16_SecurityCenterKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/SecurityCenter.png";
        public const string Image16_ClearKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Clear.png";
        public const string Image16_RefreshKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Refresh.png";
        public const string Image16_LoggerKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Logger.png";
        public const string Image16_SettingsKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Settings.png";
        /// <summary>
        /// The five EPA keys point to one family of files, circles told apart only by the color in
        /// the file name. Work maps to Green, Warning to Orange, Error to Red, Installing to Yellow
        /// and Off to Grey. The meaning lives only in these names, so changing which color stands
        /// for a state means editing the path here, not renaming a file.
        /// </summary>
        public const string Image16_EPAWorkKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Circle_Green.png";
        public const string Image16_EPAWarningKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Circle_Orange.png";
        public const string Image16_EPAErrorKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Circle_Red.png";
        public const string Image16_EPAInstallingKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Circle_Yellow.png";
        public const string Image16_EPAOffKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Circle_Grey.png";
        public const string Image16_SearchKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Search.png";
        public const string Image16_AdvancedSearchKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/AdvancedSearch.png";
        public const string Image16_UserActivitiesKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/UserActivities.png";
        public const string Image16_UsersFilterKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/UsersFilter.png";
        public const string Image16_ViewModeKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/ViewMode.png";
        public const string Image16_SaveKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Save.png";
        public const string Image16_SaveAttachKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/SaveAttach.png";
        public const string Image16_PrintKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Print.png";
        public const string Image16_OpenInNewTabKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/OpenInNewTab.png";
        public const string Image16_OpenExternalKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/OpenExternal.png";
        public const string Image16_MailHeaderKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/MailHeader.png";
        public const string Image16_ShowUserInfoKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/ShowUserInfo.png";
        public const string Image16_ShowUsersConversationKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/ShowUsersConversation.png";
        public const string Image16_DatabaseKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Database.png";
        public const string Image16_SelectFolderKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/SelectFolder.png";
        public const string Image16_AllowedKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Allowed.png";
        public const string Image16_DisabledKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/Disabled.png";
        public const string Image16_AddMailKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/AddMail.png";
        public const string Image16_DeleteMailKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/DeleteMail.png";
        /// <summary>
        /// In the 16 folder these files are named IPRange with Add, Modify and Delete. The 32
        /// folder uses IPFilterAdd and IPFilterModify and has no delete file. A search for both
        /// sizes of one action has to use both names.
        /// </summary>
        public const string Image16_IPRangeAddKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/IPRangeAdd.png";
        public const string Image16_IPRangeModifyKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/IPRangeModify.png";
        public const string Image16_IPRangeDeleteKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/IPRangeDelete.png";
        public const string Image16_CopyLinkKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/CopyLink.png";
        public const string Image16_SecurityCenterSettingsKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/SecurityCenterSettings.png";
        public const string Image16_GettingStartedKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/GettingStarted.png";
        public const string Image16_LoggerClearKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/LoggerClear.png";
        /// <summary>
        /// RegEx files exist in both folders, but the sets differ. The 16 folder has Add, Delete,
        /// Duplicate and Modify. The 32 folder has Add, Duplicate, Modify and Manager.
        /// </summary>
        public const string Image16_RegExAddKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/RegExAdd.png";
        public const string Image16_RegExDeleteKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/RegExDelete.png";
        public const string Image16_RegExDuplicateKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/RegExDuplicate.png";
        /// <summary>
        /// This is the last constant of the 16 group. Nothing generates the pairs, so a constant
        /// added here also needs a hand-written Uri field in the matching block further down.
        /// </summary>
        public const string Image16_RegExModifyKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/16/RegExModify.png";

        /// <summary>
        /// These entries come from the 32 folder. Many names repeat from the 16 group, such as
        /// Mail, Settings, SearchRule, Database and Logger, but each points to its own file in its
        /// own folder, so the two sizes can be replaced independently.
        /// </summary>
        public const string Image32_IcqKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/Icq.png";
        /// <summary>
        /// Only the 32 group has an Encrypted variant of this file; the 16 group has just the plain
        /// one.
        /// </summary>
        public const string Image32_IcqEncryptedKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/IcqEncrypted.png";
        public const string Image32_HttpKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/Http.png";
        public const string Image32_MailKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/Mail.png";
        public const string Image32_MailSentKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/MailSent.png";
        public const string Image32_MailReceivedKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/MailReceived.png";
        public const string Image32_MsnKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/Msn.png";
        public const string Image32_SkypeKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/Skype.png";
        /// <summary>
        /// Folder appears only in the 32 group, while Folder2 has a file in both groups.
        /// </summary>
        public const string Image32_FolderKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/Folder.png";
        public const string Image32_Folder2Key = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/Folder2.png";
        public const string Image32_ContactsKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/24/Contacts.png";
        public const string Image32_GroupKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/GroupModify.png";
        public const string Image32_InformationKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/Information.png";
        public const string Image32_WarningKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/Warning.png";
        public const string Image32_SettingsKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/Settings.png";
        public const string Image32_SearchRuleKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/SearchRule.png";
        public const string Image32_SearchGroupKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/SearchGroup.png";
        public const string Image32_SearchGroupAddKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/SearchGroupAdd.png";
        public const string Image32_SearchRuleAddKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/SearchRuleAdd.png";
        public const string Image32_SearchRuleStatisticalKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/SearchRuleStatistical.png";
        public const string Image32_SearchRuleStatisticalAddKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/SearchRuleStatisticalAdd.png";
        public const string Image32_ModifyKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/Modify.png";
        public const string Image32_DeleteKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/Delete.png";
        public const string Image32_ConnectToServerKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/ConnectToServer.png";
        public const string Image32_DatabaseKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/Database.png";
        public const string Image32_IPFilterAddKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/IPFilterAdd.png";
        public const string Image32_IPFilterModifyKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/IPFilterModify.png";
        public const string Image32_ProtocolPropertiesKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/ProtocolProperties.png";
        public const string Image32_LoggerKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/Logger.png";
        public const string Image32_OpenDocumentIDKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/OpenDocumentID.png";
        public const string Image32_SecurityCenterSettingsKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/SecurityCenterSettings.png";
        public const string Image32_ChooseFormatKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/ChooseFormat.png";
        public const string Image32_RegExAddKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/RegExAdd.png";
        public const string Image32_RegExDuplicateKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/RegExDuplicate.png";
        public const string Image32_RegExModifyKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/RegExModify.png";
        public const string Image32_RegExManagerKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/RegExManager.png";
        /// <summary>
        /// Mail2 and its Add and Modify variants are files separate from the plain Mail entry in
        /// the same folder, and none of them has a 16 counterpart. The 16 folder's AddMail and
        /// DeleteMail put the verb first instead.
        /// </summary>
        public const string Image32_Mail2Key = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/Mail2.png";
        public const string Image32_Mail2AddKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/Mail2Add.png";
        public const string Image32_Mail2ModifyKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/32/Mail2Modify.png";

        /// <summary>
        /// These entries come from Images/Other and carry no size folder in the path. Logo is the
        /// only .jpg in the class. Search, SecurityCenter and UserActivities here are separate
        /// files from the entries with the same names in the 16 folder.
        /// </summary>
        public const string ImageOther_LogoKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/Other/Logo.jpg";
        public const string ImageOther_NagScreenKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/Other/NagScreen.png";
        public const string ImageOther_SecurityCenterKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/Other/SecurityCenter.png";
        public const string ImageOther_SearchKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/Other/Search.png";
        public const string ImageOther_UserActivitiesKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/Other/UserActivities.png";

        /// <summary>
        /// The two splash files sit in their own Splashes folder and have no entries in any other
        /// group.
        /// </summary>
        public const string ImageSplashes_AdminConsoleSplashKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/Splashes/AdminConsoleSplash.png";
        public const string ImageSplashes_ClientSplashKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/Splashes/ClientSplash.png";

        /// <summary>
        /// Despite the shorter Image_ prefix, both entries point into Images/Other like the
        /// ImageOther group. Image_WarningKey is therefore a third warning file, distinct from the
        /// Warning entries in the 16 and 32 folders.
        /// </summary>
        public const string Image_DefaultPhotoKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/Other/DefaultPhoto.png";
        public const string Image_WarningKey = "pack://application:,,,/NorleZo.SecureTower.CommonInformation;component/Images/Other/Warning.png";


        
        /// <summary>
        /// UriKind.RelativeOrAbsolute lets the constructor decide from the text itself. Every
        /// string above starts with a scheme, so it is read as absolute if it parses. If a string
        /// failed to parse, the exception would surface as TypeInitializationException, leaving
        /// every field of this class unusable for the lifetime of the application domain.
        /// </summary>
        public static readonly Uri Image16_Icq = new Uri(Image16_IcqKey, UriKind.RelativeOrAbsolute);
        /// <summary>
        /// Each field passes the matching constant instead of repeating the literal, so a path
        /// edited in the constant reaches the Uri too. The name minus the Key suffix is the only
        /// link between the pair.
        /// </summary>
        public static readonly Uri Image16_Http = new Uri(Image16_HttpKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_HttpGet = new Uri(Image16_HttpGetKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_HttpPost = new Uri(Image16_HttpPostKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Mail = new Uri(Image16_MailKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Msn = new Uri(Image16_MsnKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Skype = new Uri(Image16_SkypeKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Files = new Uri(Image16_FilesKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Folder2 = new Uri(Image16_Folder2Key, UriKind.RelativeOrAbsolute);

        /// <summary>
        /// The blank lines in this block only group the fields visually. Each field reads nothing
        /// but a constant, so reordering or regrouping the lines changes nothing at run time.
        /// </summary>
        public static readonly Uri Image16_Close = new Uri(Image16_CloseKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Close2 = new Uri(Image16_Close2Key, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_CloseOn = new Uri(Image16_CloseOnKey, UriKind.RelativeOrAbsolute);

        /// <summary>
        /// A static readonly field fixes the reference only, but Uri is immutable, so one shared
        /// instance can be handed to any number of consumers at once without copying.
        /// </summary>
        public static readonly Uri Image16_Contacts = new Uri(Image16_ContactsKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_ActiveDirectoryUser = new Uri(Image16_ActiveDirectoryUserKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_ContactsLocked = new Uri(Image16_ContactsLockedKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Calendar = new Uri(Image16_CalendarKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_CalendarYesterday = new Uri(Image16_CalendarYesterdayKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_CalendarWeek = new Uri(Image16_CalendarWeekKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_CalendarMonth = new Uri(Image16_CalendarMonthKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_CalendarSpecified = new Uri(Image16_CalendarSpecifiedKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_NetworkCheck = new Uri(Image16_NetworkCheckKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Warning = new Uri(Image16_WarningKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Error = new Uri(Image16_ErrorKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Group = new Uri(Image16_GroupKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_GroupSecurity = new Uri(Image16_GroupSecurityKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Information = new Uri(Image16_InformationKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Index = new Uri(Image16_IndexKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_IndexUpdate = new Uri(Image16_IndexUpdateKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Clock = new Uri(Image16_ClockKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Chat = new Uri(Image16_ChatKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_MultiChat = new Uri(Image16_MultiChatKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Sms = new Uri(Image16_SmsKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Sound = new Uri(Image16_SoundKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_PhoneSound = new Uri(Image16_PhoneSoundKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Attachment = new Uri(Image16_AttachmentKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_SearchRule = new Uri(Image16_SearchRuleKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_SearchRuleDisabled = new Uri(Image16_SearchRuleDisabledKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_SearchGroup = new Uri(Image16_SearchGroupKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_SearchGroupAdd = new Uri(Image16_SearchGroupAddKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_SearchRuleAdd = new Uri(Image16_SearchRuleAddKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_SearchRuleStatistical = new Uri(Image16_SearchRuleStatisticalKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_SearchRuleStatisticalDisabled = new Uri(Image16_SearchRuleStatisticalDisabledKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_SearchRuleStatisticalAdd = new Uri(Image16_SearchRuleStatisticalAddKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Delete = new Uri(Image16_DeleteKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Modify = new Uri(Image16_ModifyKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Edit = new Uri(Image16_EditKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Folder2Add = new Uri(Image16_Folder2AddKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_SecurityCenter = new Uri(Image16_SecurityCenterKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Clear = new Uri(Image16_ClearKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Refresh = new Uri(Image16_RefreshKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Logger = new Uri(Image16_LoggerKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Settings = new Uri(Image16_SettingsKey, UriKind.RelativeOrAbsolute);
        /// <summary>
        /// These five fields mirror the color circles above. Code that picks an image by state
        /// cannot use them as case labels, because a Uri is not a compile-time constant. A string
        /// switch can use the Key constants instead.
        /// </summary>
        public static readonly Uri Image16_EPAWork = new Uri(Image16_EPAWorkKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_EPAWarning = new Uri(Image16_EPAWarningKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_EPAError = new Uri(Image16_EPAErrorKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_EPAInstalling = new Uri(Image16_EPAInstallingKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_EPAOff = new Uri(Image16_EPAOffKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Search = new Uri(Image16_SearchKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_AdvancedSearch = new Uri(Image16_AdvancedSearchKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_UserActivities = new Uri(Image16_UserActivitiesKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_UsersFilter = new Uri(Image16_UsersFilterKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_ViewMode = new Uri(Image16_ViewModeKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Save = new Uri(Image16_SaveKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_SaveAttach = new Uri(Image16_SaveAttachKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Print = new Uri(Image16_PrintKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_OpenInNewTab = new Uri(Image16_OpenInNewTabKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_OpenExternal = new Uri(Image16_OpenExternalKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_MailHeader = new Uri(Image16_MailHeaderKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_ShowUserInfo = new Uri(Image16_ShowUserInfoKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_ShowUsersConversation = new Uri(Image16_ShowUsersConversationKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Database = new Uri(Image16_DatabaseKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_SelectFolder = new Uri(Image16_SelectFolderKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Allowed = new Uri(Image16_AllowedKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_Disabled = new Uri(Image16_DisabledKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_AddMail = new Uri(Image16_AddMailKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_DeleteMail = new Uri(Image16_DeleteMailKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_IPRangeAdd = new Uri(Image16_IPRangeAddKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_IPRangeModify = new Uri(Image16_IPRangeModifyKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_IPRangeDelete = new Uri(Image16_IPRangeDeleteKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_CopyLink = new Uri(Image16_CopyLinkKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_SecurityCenterSettings = new Uri(Image16_SecurityCenterSettingsKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_GettingStarted = new Uri(Image16_GettingStartedKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_LoggerClear = new Uri(Image16_LoggerClearKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_RegExAdd = new Uri(Image16_RegExAddKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_RegExDelete = new Uri(Image16_RegExDeleteKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image16_RegExDuplicate = new Uri(Image16_RegExDuplicateKey, UriKind.RelativeOrAbsolute);
        /// <summary>
        /// This is the last Uri of the 16 block. The block has one field per constant of the 16
        /// group, in the same order, including the separately grouped Close entries.
        /// </summary>
        public static readonly Uri Image16_RegExModify = new Uri(Image16_RegExModifyKey, UriKind.RelativeOrAbsolute);




        /// <summary>
        /// This block is built the same way for the 32 group, one field per constant and in the
        /// same order. A key added to the 32 constants needs its own line here as well.
        /// </summary>
        public static readonly Uri Image32_Icq = new Uri(Image32_IcqKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_IcqEncrypted = new Uri(Image32_IcqEncryptedKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_Http = new Uri(Image32_HttpKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_Mail = new Uri(Image32_MailKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_MailSent = new Uri(Image32_MailSentKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_MailReceived = new Uri(Image32_MailReceivedKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_Msn = new Uri(Image32_MsnKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_Skype = new Uri(Image32_SkypeKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_Folder = new Uri(Image32_FolderKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_Folder2 = new Uri(Image32_Folder2Key, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_Contacts = new Uri(Image32_ContactsKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_Group = new Uri(Image32_GroupKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_Information = new Uri(Image32_InformationKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_Warning = new Uri(Image32_WarningKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_Settings = new Uri(Image32_SettingsKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_SearchRule = new Uri(Image32_SearchRuleKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_SearchGroup = new Uri(Image32_SearchGroupKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_SearchGroupAdd = new Uri(Image32_SearchGroupAddKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_SearchRuleAdd = new Uri(Image32_SearchRuleAddKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_SearchRuleStatistical = new Uri(Image32_SearchRuleStatisticalKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_SearchRuleStatisticalAdd = new Uri(Image32_SearchRuleStatisticalAddKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_Modify = new Uri(Image32_ModifyKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_Delete = new Uri(Image32_DeleteKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_ConnectToServer = new Uri(Image32_ConnectToServerKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_Database = new Uri(Image32_DatabaseKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_IPFilterAdd = new Uri(Image32_IPFilterAddKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_IPFilterModify = new Uri(Image32_IPFilterModifyKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_ProtocolProperties = new Uri(Image32_ProtocolPropertiesKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_Logger = new Uri(Image32_LoggerKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_OpenDocumentID = new Uri(Image32_OpenDocumentIDKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_SecurityCenterSettings = new Uri(Image32_SecurityCenterSettingsKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_ChooseFormat = new Uri(Image32_ChooseFormatKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_RegExAdd = new Uri(Image32_RegExAddKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_RegExDuplicate = new Uri(Image32_RegExDuplicateKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_RegExModify = new Uri(Image32_RegExModifyKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_RegExManager = new Uri(Image32_RegExManagerKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_Mail2 = new Uri(Image32_Mail2Key, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_Mail2Add = new Uri(Image32_Mail2AddKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri Image32_Mail2Modify = new Uri(Image32_Mail2ModifyKey, UriKind.RelativeOrAbsolute);


        /// <summary>
        /// Field initializers run in textual order. A new field here that referred to another Uri
        /// field declared further down would read null at that moment, while reading any const is
        /// safe from any position.
        /// </summary>
        public static readonly Uri ImageOther_Logo = new Uri(ImageOther_LogoKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri ImageOther_NagScreen = new Uri(ImageOther_NagScreenKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri ImageOther_SecurityCenter = new Uri(ImageOther_SecurityCenterKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri ImageOther_Search = new Uri(ImageOther_SearchKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri ImageOther_UserActivities = new Uri(ImageOther_UserActivitiesKey, UriKind.RelativeOrAbsolute);

        /// <summary>
        /// As with every Uri field, the first read of one of these is what runs the class's field
        /// initializers. Code that reads only the Key strings never does.
        /// </summary>
        public static readonly Uri ImageSplashes_AdminConsoleSplash = new Uri(ImageSplashes_AdminConsoleSplashKey, UriKind.RelativeOrAbsolute);
        public static readonly Uri ImageSplashes_ClientSplash = new Uri(ImageSplashes_ClientSplashKey, UriKind.RelativeOrAbsolute);

        /// <summary>
        /// These are the last fields of the class. All initializers run together in one pass, so
        /// the first access to any Uri field constructs every Uri listed here, not just the one
        /// requested.
        /// </summary>
        public static readonly Uri Image_DefaultPhoto = new Uri(Image_DefaultPhotoKey, UriKind.RelativeOrAbsolute);
        /// <summary>
        /// Uri overrides Equals and the equality operator. A Uri parsed elsewhere from the same
        /// string compares equal to this field even though it is a different object.
        /// </summary>
        public static readonly Uri Image_Warning = new Uri(Image_WarningKey, UriKind.RelativeOrAbsolute);
    }
}
