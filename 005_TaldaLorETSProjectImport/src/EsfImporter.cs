/*
 * Reads a tab-separated group-address export into an ETS project model. The first line is the
 * project name, and each later line holds a dot-separated range path ending in a slash-separated
 * address, then a name and a data type. Import drives the loop, ParseGroupAddress turns one line
 * into a small chain of ranges holding one address, and UpdateGroupRangesHierarchy merges that
 * chain into the shared range tree by range name. Results build up in instance fields, so a second
 * Import on the same instance adds to the ranges from the first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.ETS.Project.Import.Exceptions;
using TaldaLor.ETS.Project.Import.Model;
using TaldaLor.ETS.Project.Import.ETS.Model;

namespace TaldaLor.ETS.Project.Import
{
    internal sealed class EsfImporter
    {
        #region Fields

        private static readonly LogManagerFactory _logManagerFactory = LogManager.GetLogger<EsfImporter>();
        /// <summary>
        /// Overwritten by every non-blank parsed line, so the style stored in the project
        /// information is that of the last such line.
        /// </summary>
        private EEtsAddressStyle _etsAddressStyle;
        private EtsProjectInformation _etsProjectInformation;
        private EtsTopology _etsTopology;
        private List<EtsBuildingPart> _etsBuildingParts;
        private List<EtsGroupRange> _etsGroupRanges;
        private List<EtsGroupAddress> _etsGroupAddresses;

        #endregion

        #region Public methods

        internal EsfImporter()
        {
            _etsBuildingParts = new List<EtsBuildingPart>();
            _etsGroupRanges = new List<EtsGroupRange>();
            _etsGroupAddresses = new List<EtsGroupAddress>();
            _etsProjectInformation = new EtsProjectInformation();
            _etsAddressStyle = EEtsAddressStyle.unknown;
            _etsTopology = new EtsTopology();
        }

        internal EtsProjectData Import(string etsProjectFile)
        {
            EtsProjectData data;

            try
            {
                // Windows-1252 is served by the code pages provider on .NET.
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                using FileStream fileStream = File.Open(etsProjectFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                var streamReader = new StreamReader(fileStream, Encoding.GetEncoding("Windows-1252"));
                string line;

                // The whole first line becomes the project name; for an empty file it is null and
                // the loop below never runs.
                _etsProjectInformation.Name = streamReader.ReadLine();

                while ((line = streamReader.ReadLine()) != null)
                {
                    // ParseGroupAddress is an iterator, so its body, including the update of
                    // _etsAddressStyle, runs only when UpdateGroupRangesHierarchy enumerates it on
                    // the next line.
                    var parsedGroupRanges = ParseGroupAddress(line);
                    UpdateGroupRangesHierarchy(parsedGroupRanges, _etsGroupRanges);
                }

                _etsProjectInformation.GroupAddressStyle = _etsAddressStyle;

                data = new EtsProjectData(_etsProjectInformation, _etsTopology, _etsGroupRanges, _etsBuildingParts);
            }
            catch (Exception ex)
            {
                // Any failure is logged and becomes a null result instead of a thrown exception,
                // for example a line with fewer than three tab fields or two sibling ranges with
                // the same name.
                _logManagerFactory.Error(ex.ToString());
                data = null;
            }

            return data;
        }

        #endregion

        #region Private methods

        private void UpdateGroupRangesHierarchy(IEnumerable<EtsGroupRange> source, IList<EtsGroupRange> target)
        {
            EtsGroupRange parent = null;
            bool parentIsNull = false;

            foreach (var groupRange in source)
            {
                // SingleOrDefault throws when two ranges at this level share a name, and Import
                // catches that.
                parent = target.SingleOrDefault(x => x.Name == groupRange.Name);
                parentIsNull = parent == null;

                if (parentIsNull)
                {
                    // A range not yet known at this level is attached together with its whole
                    // parsed subtree.
                    target.Add(groupRange);
                    continue;
                }

                // For a known range, child ranges are merged first and then its addresses.
                UpdateGroupRangesHierarchy(groupRange.GroupRanges, parent.GroupRanges);

                bool noGroupAddresses;

                foreach (var groupAddress in groupRange.GroupAddresses)
                {
                    // Addresses are matched by their address string, so a repeated address keeps
                    // the name from the line seen first.
                    noGroupAddresses = parent.GroupAddresses.Any(x => x.Address == groupAddress.Address) == false;
                    
                    if (!noGroupAddresses)
                    {
                        continue;
                    }

                    parent.GroupAddresses.Add(groupAddress);
                    _etsGroupAddresses.Add(groupAddress);
                }

                // Sorting by length first puts 1/0/2 before 1/0/10, which a plain string sort
                // would reverse.
                parent.GroupAddresses = parent.GroupAddresses.OrderBy(x => x.Address.Length).ThenBy(x => x.Address).ToList();
            }

            target = target.OrderBy(x => x.RangeStart).ToList();
        }

        private IEnumerable<EtsGroupRange> ParseGroupAddress(string line)
        {
            if (string.IsNullOrWhiteSpace(line))
            {
                yield break;
            }

            // Field 0 is the dotted path, field 1 the address name and field 2 the data type.
            string[] fields = line.Split(new[] { '\t' });
            int dataType = ImportUtil.ParseDataType(fields[2]);
            string[] groupAddressParts = fields[0].Split('.');
            string address = groupAddressParts[groupAddressParts.Length - 1];
            _etsAddressStyle = GetAddressStyle(address);

            if (_etsAddressStyle == EEtsAddressStyle.Free || _etsAddressStyle == EEtsAddressStyle.unknown)
            {
                yield break;
            }

            // Every dotted part except the last is a range name, outermost first.
            IEnumerable<string> rangeAdresses = groupAddressParts.Take(groupAddressParts.Length - 1);
            string name = fields[1];
            // This is the number of slashes, so 1/2/3 gives 2.
            int groupLevel = address.Split(new[] { '/' }).Count() - 1;

            IEnumerable<string> rangeNames = GetRangeAddresses(address, groupLevel);

            // Names come from the path parts, and the strings from GetRangeAddresses only cap the
            // count at groupLevel. For Main.Middle.1/2/3 this builds the ranges Main and Middle.
            var parsedGroupRanges = rangeNames
                .Zip(rangeAdresses.Take(groupLevel + 1), (x, y) => new EtsGroupRange
                {
                    Name = y
                }).ToList();

            // With no dotted range parts the list is empty and this is null, so the Add below
            // throws and Import logs it.
            var etsGroupRange = parsedGroupRanges.FirstOrDefault();

            var groupAddress = new EtsGroupAddress
            {
                Address = address,
                Name = name,
                Length = dataType
            };

            switch (_etsAddressStyle)
            {
#pragma warning disable CS0618 // Type or member is obsolete
                case EEtsAddressStyle.TwoLevel:
                    {
                        etsGroupRange.GroupAddresses.Add(groupAddress);
                        break;
                    }
#pragma warning restore CS0618 // Type or member is obsolete
                case EEtsAddressStyle.ThreeLevel:
                    {
                        // The address goes into the inner range, which is nested under the outer
                        // one, giving Main > Middle > 1/2/3.
                        EtsGroupRange etsParentGroupRange = parsedGroupRanges.LastOrDefault();
                        etsParentGroupRange.GroupAddresses.Add(groupAddress);
                        etsGroupRange.GroupRanges.Add(etsParentGroupRange);
                        break;
                    }
            }

            // Only the outermost range is yielded; the inner ranges hang beneath it.
            yield return etsGroupRange;
        }

        private static EEtsAddressStyle GetAddressStyle(string line)
        {
            var parts = line.Split(new[] { '/' }).Count();

            switch (parts)
            {
                case 1:
                    return EEtsAddressStyle.Free;
                case 2:
#pragma warning disable CS0618 // Type or member is obsolete
                    return EEtsAddressStyle.TwoLevel;
#pragma warning restore CS0618 // Type or member is obsolete
                case 3:
                    return EEtsAddressStyle.ThreeLevel;
                default:
                    // Addresses with four or more parts are also treated as three-level.
                    return EEtsAddressStyle.ThreeLevel;
            }
        }

        private IEnumerable<string> GetRangeAddresses(string address, int groupLevel)
        {
            // Level 0 still yields one empty string, but ParseGroupAddress never reaches this with
            // 0 because free addresses stop earlier.
            if (groupLevel == 0)
            {
                yield return string.Empty;
            }

            for (int i = 0; i < groupLevel; i++)
            {
                // For 1/2/3 this yields 1 and then 1/2.
                yield return address.Substring(0, 2 * i + 1);
            }
        }

        #endregion
    }
}
