using System;
using System.Collections.Generic;
using NorleZo.SecureTower.CommonInformation;

namespace NorleZo.SecureTower.SearchServerAPI
{
    /// <summary>
    /// Builds the restriction tree for Skype conversations and calls, filtered by the local user or
    /// the local IP address, by the remote users, or by both depending on Type.
    /// </summary>
    public class SkypeSearchRequestGenerator : SearchRequestGenerator
    {
        /// <summary>
        /// Empty defaults make LocalUserRestrictions skip both fields and add no remote filter
        /// until values are set.
        /// </summary>
        public SkypeSearchRequestGenerator()
        {
            LocalUser = String.Empty;
            LocalUserIPAddress = String.Empty;
            RemoteUsers = new List<string>();
        }

        public string LocalUser { get; set; }
        public string LocalUserIPAddress { get; set; }
        public List<string> RemoteUsers { get; set; }
        public SearchRequestType Type { get; set; }

        /// <summary>
        /// Every read rebuilds Processor.RequestRestrictionsTree, replacing the previous tree, and
        /// then returns base.RestrictionsString.
        /// </summary>
        public override string RestrictionsString
        {
            get
            {
                IRequestRestrictionOperationTextSearch typeSkype = RequestRestrictionsProcessor.Create_TextSearch_RequestRestriction();
                typeSkype.FieldName = "ProtocolName";
                typeSkype.Strings = new List<string> { AvailableProtocols.SkypeProtocolName };

                IRequestRestriction userRestrictions = null;
                // RemoteUser alone skips the local side, so userRestrictions stays null in that
                // case.
                if (Type != SearchRequestType.RemoteUser)
                    userRestrictions = LocalUserRestrictions();
                // A null or empty RemoteUsers adds no remote filter, whatever Type is.
                if (Type != SearchRequestType.LocalUser && RemoteUsers != null && RemoteUsers.Count > 0)
                {
                    IRequestRestrictionOperationTextSearch remoteUsers = RequestRestrictionsProcessor.Create_TextSearch_RequestRestriction();
                    remoteUsers.FieldName = "remote_user";
                    remoteUsers.Strings = RemoteUsers;
                    userRestrictions = RequestRestrictionsProcessor.CombineRestrictionByAND(userRestrictions, remoteUsers);
                }

                // The protocol term is always ANDed in, so results are limited to Skype whatever
                // the user filters are.
                Processor.RequestRestrictionsTree = RequestRestrictionsProcessor.CombineRestrictionByAND(userRestrictions, typeSkype);
                return base.RestrictionsString;
            }
        }

        /// <summary>
        /// The local user by name or by IP address, whichever are known.
        /// </summary>
        private IRequestRestriction LocalUserRestrictions()
        {
            // With neither LocalUser nor LocalUserIPAddress set, both operands passed to
            // CombineRestrictionByOR are null.
            IRequestRestrictionOperationTextSearch localUser = null;
            if (!String.IsNullOrEmpty(LocalUser))
            {
                localUser = RequestRestrictionsProcessor.Create_TextSearch_RequestRestriction();
                localUser.FieldName = "local_user";
                localUser.Strings = new List<string> { LocalUser };
            }

            IRequestRestrictionOperationIPAddressSearch localIPAddress = null;
            if (!String.IsNullOrEmpty(LocalUserIPAddress))
            {
                localIPAddress = RequestRestrictionsProcessor.Create_IPAddressSearch_RequestRestriction();
                localIPAddress.FieldName = "local_ip";
                localIPAddress.IPAddress1 = LocalUserIPAddress;
            }

            return RequestRestrictionsProcessor.CombineRestrictionByOR(localUser, localIPAddress);
        }
    }
}
