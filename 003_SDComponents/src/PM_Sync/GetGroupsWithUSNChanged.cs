/*
 * Searches Active Directory for groups and reports each group's name together with its USNChanged
 * value. Run builds a GroupPrincipal from the context the base class creates and lets
 * PrincipalSearcher find all matching groups. For each group it reads USNChanged from the
 * underlying DirectoryEntry as a 64-bit number and stores the resulting GroupWithUSNChanged array
 * in the output variable. It then takes the Found, Not Found or Error path, and GetAddedData tells
 * the designer which variable each path adds. GroupWithUSNChangedDataHandler lets the workflow
 * create empty records and arrays of that type.
 */
using System;
using System.Collections.Generic;
using LogicBase.Components.ActiveDirectory;
using LogicBase.Core;
using LogicBase.Components.ActiveDirectory.Searches;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using LogicBase.Core.Licensing.New.Attributes;

using LogicBase.Framework;
using LogicBase.Core.Data;
using System.ComponentModel;
using LogicBase.Core.PropertySheets;

namespace SD.Components.ExchangeComponents.PMSync
{
    [ComponentName("Get Groups With USN Changed")]
    [ServiceContext("ServiceDesk")]
    public class GetGroupsWithUSNChanged : ADGroupAbstractComponent, IMultiPathDataAdded
    {

        /// <summary>
        /// Run returns these path names, and GetConnectionPaths and GetAddedData must use the same
        /// strings.
        /// </summary>
        private const string FOUND_PATH = "Found";
        private const string NOTFOUND_PATH = "Not Found";
        private const string ERROR_PATH = "Error";

        #region overrides

        /// <summary>
        /// Limits the property sheet to attribute comparison types and attribute names.
        /// </summary>
        protected override ComponentProperties PropertiesToShow
        {
            get { return ComponentProperties.AttributeComparisonTypes|ComponentProperties.AttributeNames; }
        }

        protected override bool ShowSearchType
        {
            get { return true; }
        }

        /// <summary>
        /// The variable is declared with the GroupWithUSNChanged type, matching the array that Run
        /// stores under this name.
        /// </summary>
        [DisplayName("Found Groups Variable Name")]
        [VariableType(typeof(GroupWithUSNChanged),true,true)]
        public override string OutputVariableName
        {
            get
            {
                return base.OutputVariableName;
            }
            set
            {
                base.OutputVariableName = value;
            }
        }

        #endregion

        #region componentoverrides

        public override string Run(IData data)
        {
            try
            {
                //Create Pricipal context to server and domain
                using (GroupPrincipal searchCriteria = new GroupPrincipal(CreateContext(data)))
                {
                    // The GroupPrincipal serves as the search filter, so the searcher returns
                    // groups. Both objects are disposed when their using blocks end, on the error
                    // path as well.
                    using (PrincipalSearcher search = new PrincipalSearcher(searchCriteria))
                    {
                        PrincipalSearchResult<Principal> searchResults = search.FindAll();
                        List<GroupWithUSNChanged> groups = new List<GroupWithUSNChanged>();

                        // Each result is cast to GroupPrincipal, matching the group filter.
                        foreach (GroupPrincipal group in searchResults)
                        {
                            DirectoryEntry directoryEntryGroup =
                                (DirectoryEntry) group.GetUnderlyingObject();

                            ActiveDs.IADsLargeInteger Li;
                            long InvocationID;

                            try
                            {
                                // ADSI returns USNChanged as an IADsLargeInteger COM object rather
                                // than a long, so it is rebuilt from its high and low parts.
                                Li = (ActiveDs.IADsLargeInteger)directoryEntryGroup.Properties["USNChanged"].Value;
                                InvocationID = GetLongFromLargeInteger(Li);
                            }
                            catch
                            {
                                // A missing or unreadable USNChanged does not stop the search. The
                                // group is still listed, with -1 as its value.
                                InvocationID = -1;
                            }
                            
                            groups.Add(new GroupWithUSNChanged(group.Name, InvocationID));
                        }
                        // The array is stored even when it is empty, so the variable is also set
                        // on the Not Found path.
                        data[OutputVariableName] = groups.ToArray();

                        if (groups.ToArray().Length > 0)
                        {
                            return FOUND_PATH;
                        }
                        else
                        {
                            return NOTFOUND_PATH;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the search, including building the context, is logged. Its
                // message is stored under ErrorMessageName and the Error path is taken.
                log.LogError(this, ex);
                data[ErrorMessageName] = ex.Message;
                return ERROR_PATH;
            }
        }

        /// <summary>
        /// The component has no state of its own, so both stream methods defer entirely to the base
        /// class.
        /// </summary>
        public override void ReadFromStream(ObjectReadStream stream)
        {
            base.ReadFromStream(stream);
        }

        public override void WriteToStream(ObjectWriteStream stream)
        {
            base.WriteToStream(stream);
        }
        
        #endregion
        #region IMultiPathComponent Members

        public override string[] GetConnectionPaths()
        {
            return new string[] { FOUND_PATH, NOTFOUND_PATH, ERROR_PATH };
        }

        #endregion

        #region IMultiPathDataAdded Members

        /// <summary>
        /// Only the Error path adds the error message. Found and Not Found both add the group
        /// array, because Run sets it in either case.
        /// </summary>
        public DataDefinition[] GetAddedData(string path)
        {
            if (path == ERROR_PATH)
            {
                return new DataDefinition[] { new DataDefinition(ErrorMessageName, typeof(string)) };
            }
            else
            {
                return new DataDefinition[] { new DataDefinition(OutputVariableName, typeof(GroupWithUSNChanged), true) };
            }
        }

        #endregion

        /// <summary>
        /// Combines two 32-bit halves into one 64-bit value. Example: HighPart 1 shifted left by 32
        /// gives 4294967296, and OR-ing in a LowPart of -1 (0xFFFFFFFF) gives 8589934591.
        /// </summary>
        private static long GetLongFromLargeInteger(ActiveDs.IADsLargeInteger Li)
        {
            long num = Li.HighPart;
            num <<= 32;
            // The cast to uint stops a negative LowPart from sign-extending and overwriting the
            // high 32 bits.
            num |= (uint)Li.LowPart;

            return num;
        }
    }

    /// <summary>
    /// Record that pairs a group name with its USNChanged value. The data handler's CreateNew uses
    /// the parameterless constructor.
    /// </summary>
    [Serializable]
    public class GroupWithUSNChanged
    {
        string group;
        long usnchanged;

        public GroupWithUSNChanged()
        {
        }

        public GroupWithUSNChanged(string g, long u)
        {
            this.group = g;
            this.usnchanged = u;
        }

        public string Group
        {
            get
            {
                return group;
            }
            set
            {
                group = value;
            }
        }

        public long USNChanged
        {
            get
            {
                return usnchanged;
            }
            set
            {
                usnchanged = value;
            }
        }

        /// <summary>
        /// Two records are equal when both Group and USNChanged match. Objects of any other type
        /// fall back to reference equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is GroupWithUSNChanged)
            {
                GroupWithUSNChanged newObj = obj as GroupWithUSNChanged;
                if (newObj == null)
                {
                    return base.Equals(obj);
                }
                else
                {
                    return this.Group.Equals(newObj.Group) &&
                        this.USNChanged.Equals(newObj.USNChanged);
                }
            }
            return base.Equals(obj);
        }
    }

    /// <summary>
    /// Registers GroupWithUSNChanged as a workflow data type. CreateNew returns an empty array or a
    /// blank record.
    /// </summary>
    public class GroupWithUSNChangedDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        public override object CreateNew(bool array)
        {
            //if an array, return an empty array
            if (array)
                return new GroupWithUSNChanged[0];

            //otherwise create new
            return new GroupWithUSNChanged();
        }

        public override Type DataType
        {
            get { return typeof(GroupWithUSNChanged); }
        }

        /// <summary>
        /// Returns false for every type, so this handler converts no other type into
        /// GroupWithUSNChanged.
        /// </summary>
        protected override bool CanConvertFrom(Type type)
        {
            return false;
        }
    }
}
