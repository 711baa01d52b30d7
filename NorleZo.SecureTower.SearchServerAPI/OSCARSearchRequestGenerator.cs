/*
 * Builds a restriction tree for finding OSCAR messages and stores it in the inherited Processor
 * whenever RestrictionsString is read. Each tree ANDs a type filter, requiring the OSCAR protocol
 * name in ProtocolName and the OSCAR MIME type in MimeType, with a user filter chosen by Type from
 * the UIN and IP properties. Callers set those properties first. Each read then rebuilds the tree
 * and replaces the previous one.
 */
using System;
using System.Collections.Generic;
using NorleZo.SecureTower.CommonInformation;

namespace NorleZo.SecureTower.SearchServerAPI
{
    public class OSCARSearchRequestGenerator : SearchRequestGenerator
    {
        public string LocalUserUIN { get; set; }
        public string LocalUserIPAddress { get; set; }
        public string RemoteUserUIN { get; set; }
        public SearchRequestType Type { get; set; }

        /// <summary>
        /// Reading this property has a side effect: Processor.RequestRestrictionsTree is rebuilt
        /// from the current property values before the base getter runs.
        /// </summary>
        public override string RestrictionsString
        {
            get
            {
                GenerateRestrictionsRequest();

                return base.RestrictionsString;
            }
        }


        /// <summary>
        /// If Type matches none of the three cases, no tree is assigned and Processor keeps
        /// whatever tree it already had.
        /// </summary>
        private void GenerateRestrictionsRequest()
        {
            IRequestRestrictionOperationTextSearch typeOscar = RequestRestrictionsProcessor.Create_TextSearch_RequestRestriction();
            typeOscar.FieldName = "ProtocolName";
            typeOscar.Strings = new List<string>
			    {
				    AvailableProtocols.OSCARProtocolName
			    };

            IRequestRestrictionOperationTextSearch mimetext = RequestRestrictionsProcessor.Create_TextSearch_RequestRestriction();
            mimetext.FieldName = "MimeType";
            mimetext.Strings = new List<string>
			    {
				    MimeTypes.Oscar
			    };

            
            // This type filter is built on every call and becomes the second operand of the final
            // AND in each case.
            IRequestRestrictionBinary typeRestrictions = RequestRestrictionsProcessor.Create_AND_RequestRestriction();
            typeRestrictions.Operand1 = typeOscar;
            typeRestrictions.Operand2 = mimetext;
            

            switch (Type)
            {
                case SearchRequestType.BothUsers:
                    {
                        IRequestRestrictionOperationTextSearch localUserIMRestriction = null;
                        IRequestRestrictionOperationTextSearch remoteUserIMRestriction = null;
                        // Only an empty UIN skips these two nodes, and they then stay null. They
                        // are still placed as operands below.
                        if (LocalUserUIN != String.Empty)
                        {
                            localUserIMRestriction = RequestRestrictionsProcessor.Create_TextSearch_RequestRestriction();
                            localUserIMRestriction.FieldName = "local_user";
                            localUserIMRestriction.Strings = new List<String>()
							    {
								    LocalUserUIN
							    };

                            // The same local ID is searched in remote_user as well, so it can be
                            // used for the reversed direction.
                            remoteUserIMRestriction = RequestRestrictionsProcessor.Create_TextSearch_RequestRestriction();
                            remoteUserIMRestriction.FieldName = "remote_user";
                            remoteUserIMRestriction.Strings = new List<String>()
							    {
								    LocalUserUIN
							    };
                        }

                        IRequestRestrictionOperationIPAddressSearch ipLocalSearch = null;
                        if (LocalUserIPAddress != String.Empty)
                        {
                            ipLocalSearch = RequestRestrictionsProcessor.Create_IPAddressSearch_RequestRestriction();
                            ipLocalSearch.FieldName = "local_ip";
                            ipLocalSearch.IPAddress1 = LocalUserIPAddress;
                        }


                        // Matches the local side by UIN or by IP, and either operand may be null.
                        IRequestRestrictionBinary binLocalRestrictions = RequestRestrictionsProcessor.Create_OR_RequestRestriction();
                        binLocalRestrictions.Operand1 = localUserIMRestriction;
                        binLocalRestrictions.Operand2 = ipLocalSearch;

                        IRequestRestrictionOperationTextSearch remoteUserIMRestrictionR = null;
                        IRequestRestrictionOperationTextSearch localUserIMRestrictionR = null;
                        if (RemoteUserUIN != String.Empty)
                        {
                            remoteUserIMRestrictionR = RequestRestrictionsProcessor.Create_TextSearch_RequestRestriction();
                            remoteUserIMRestrictionR.FieldName = "remote_user";
                            remoteUserIMRestrictionR.Strings = new List<String>()
						    {
							    RemoteUserUIN
						    };

                            localUserIMRestrictionR = RequestRestrictionsProcessor.Create_TextSearch_RequestRestriction();
                            localUserIMRestrictionR.FieldName = "local_user";
                            localUserIMRestrictionR.Strings = new List<String>()
						    {
							    RemoteUserUIN
						    };
                        }

                        // Direct direction: the local side as recorded in local_user or local_ip,
                        // together with the remote UIN in remote_user.
                        IRequestRestrictionBinary directRestrictions = RequestRestrictionsProcessor.Create_AND_RequestRestriction();
                        directRestrictions.Operand1 = binLocalRestrictions;
                        directRestrictions.Operand2 = remoteUserIMRestrictionR;

                        // Reversed direction: the two UINs swap fields. The local IP takes no part
                        // in this branch.
                        IRequestRestrictionBinary reversedRestrictions = RequestRestrictionsProcessor.Create_AND_RequestRestriction();
                        reversedRestrictions.Operand1 = remoteUserIMRestriction;
                        reversedRestrictions.Operand2 = localUserIMRestrictionR;

                        // Example with local UIN 111 and remote UIN 222: ((local_user=111 OR
                        // local_ip) AND remote_user=222) OR (remote_user=111 AND local_user=222).
                        IRequestRestrictionBinary userRestrictions = RequestRestrictionsProcessor.Create_OR_RequestRestriction();
                        userRestrictions.Operand1 = directRestrictions;
                        userRestrictions.Operand2 = reversedRestrictions;

                        IRequestRestrictionBinary bin = RequestRestrictionsProcessor.Create_AND_RequestRestriction();
                        bin.Operand1 = userRestrictions;
                        bin.Operand2 = typeRestrictions;

                        // Replaces any tree left by an earlier read.
                        Processor.RequestRestrictionsTree = bin;
                        break;
                    }

                // Matches the local UIN in either local_user or remote_user, and ORs the local IP
                // onto that when it is given.
                case SearchRequestType.LocalUser:
                    {
                        IRequestRestrictionBinary userRestrictions = null;
                        if (LocalUserUIN != String.Empty)
                        {
                            IRequestRestrictionOperationTextSearch localUserIMRestriction = RequestRestrictionsProcessor.Create_TextSearch_RequestRestriction();
                            localUserIMRestriction.FieldName = "local_user";
                            localUserIMRestriction.Strings = new List<String>()
						    {
							    LocalUserUIN
						    };

                            IRequestRestrictionOperationTextSearch remoteUserIMRestriction = RequestRestrictionsProcessor.Create_TextSearch_RequestRestriction();
                            remoteUserIMRestriction.FieldName = "remote_user";
                            remoteUserIMRestriction.Strings = new List<String>()
						    {
							    LocalUserUIN
						    };

                            userRestrictions = RequestRestrictionsProcessor.Create_OR_RequestRestriction();
                            userRestrictions.Operand1 = localUserIMRestriction;
                            userRestrictions.Operand2 = remoteUserIMRestriction;
                        }

                        if (LocalUserIPAddress != String.Empty)
                        {
                            IRequestRestrictionOperationIPAddressSearch ipLocalSearch = RequestRestrictionsProcessor.Create_IPAddressSearch_RequestRestriction();
                            ipLocalSearch.FieldName = "local_ip";
                            ipLocalSearch.IPAddress1 = LocalUserIPAddress;

                            // With only an IP, the OR node gets just Operand1 and its Operand2
                            // stays null.
                            if (userRestrictions == null)
                            {
                                userRestrictions = RequestRestrictionsProcessor.Create_OR_RequestRestriction();
                                userRestrictions.Operand1 = ipLocalSearch;
                            }
                            else
                            {
                                // Wraps the existing OR so the result is (local_user OR
                                // remote_user) OR local_ip.
                                IRequestRestrictionBinary tempBin = userRestrictions;
                                userRestrictions = RequestRestrictionsProcessor.Create_OR_RequestRestriction();
                                userRestrictions.Operand1 = tempBin;
                                userRestrictions.Operand2 = ipLocalSearch;
                            }
                        }

                        // When both the UIN and the IP are empty, userRestrictions is still null
                        // and becomes this AND's first operand.
                        IRequestRestrictionBinary bin = RequestRestrictionsProcessor.Create_AND_RequestRestriction();
                        bin.Operand1 = userRestrictions;
                        bin.Operand2 = typeRestrictions;

                        Processor.RequestRestrictionsTree = bin;
                        break;
                    }
                // Matches the remote UIN in either field, so it finds the user on either side of a
                // conversation. No IP is used here.
                case SearchRequestType.RemoteUser:
                    {
                        IRequestRestrictionBinary userRestrictions = null;
                        if (RemoteUserUIN != String.Empty)
                        {
                            IRequestRestrictionOperationTextSearch localUserIMRestriction = RequestRestrictionsProcessor.Create_TextSearch_RequestRestriction();
                            localUserIMRestriction.FieldName = "local_user";
                            localUserIMRestriction.Strings = new List<String>()
						    {
							    RemoteUserUIN
						    };

                            IRequestRestrictionOperationTextSearch remoteUserIMRestriction = RequestRestrictionsProcessor.Create_TextSearch_RequestRestriction();
                            remoteUserIMRestriction.FieldName = "remote_user";
                            remoteUserIMRestriction.Strings = new List<String>()
						    {
							    RemoteUserUIN
						    };

                            userRestrictions = RequestRestrictionsProcessor.Create_OR_RequestRestriction();
                            userRestrictions.Operand1 = localUserIMRestriction;
                            userRestrictions.Operand2 = remoteUserIMRestriction;
                        }

                        IRequestRestrictionBinary bin = RequestRestrictionsProcessor.Create_AND_RequestRestriction();
                        bin.Operand1 = userRestrictions;
                        bin.Operand2 = typeRestrictions;

                        Processor.RequestRestrictionsTree = bin;
                        break;
                    }
            }
        }
    }
}
