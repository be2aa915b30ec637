/*
 * Looks up catalog data for device instances: a product's text by its id, and the communication
 * object reference behind an instance ref together with its object and size. GetGroupAddressLength
 * relies on GetComObjectByRefId, which tries the full id first and then the forms relative to the
 * application program or a module. IsTargetModule picks the module. Lookups that find nothing
 * return null or an empty string, and a missing ref is logged as a warning.
 */
using System;
using System.Linq;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.ETS.Project.Import.Exceptions;
using TaldaLor.ETS.Project.Import.ETS.Model;
using System.Collections.Generic;

namespace TaldaLor.ETS.Project.Import.Transformer
{
    internal partial class ManufacturerTransformer
    {
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<ManufacturerTransformer>();

        /// <summary>
        /// Returns the Text of the first product whose Id equals the given string, or null when no
        /// product has that id.
        /// </summary>
        internal static string GetIndividualAddressDescription(string individualAddress, List<Product> products)
        {
            string match_indivual_address = individualAddress;
            bool match_exists = false;
            Product product = null;

            product = products.FirstOrDefault(p => p.Id == match_indivual_address);
            match_exists = (product != null);

            return match_exists ? product.Text : null;
        }

        /// <summary>
        /// Takes the ref's ObjectSize and falls back to the referenced ComObject's ObjectSize when
        /// the ref's is null or empty. The result is an empty string when the ref is not found or
        /// neither side has a size.
        /// </summary>
        internal static string GetGroupAddressLength(DeviceInstance deviceInstance, ComObjectInstanceRef comObjectInstanceRef, InternalManufacturerData intManufacturerData, string appProgRefId)
        {
            string objectSize = string.Empty;
            Tuple<ComObjectRef, ComObject> reffedComObject = GetComObjectByRefId(deviceInstance, comObjectInstanceRef, intManufacturerData, appProgRefId);
            ComObjectRef comObjectRef = reffedComObject.Item1;
            ComObject comObject = reffedComObject.Item2;

            if (comObjectRef != null)
            {
                objectSize = comObjectRef.ObjectSize;
                if (string.IsNullOrEmpty(objectSize))
                {
                    objectSize = comObject != null ? comObject.ObjectSize : string.Empty;
                }
            }

            return objectSize;
        }

        /// <summary>
        /// Finds the catalog ComObjectRef behind an instance ref and the ComObject it refers to.
        /// Schema 12-14 give the full id; from schema 20 the id is relative to the application
        /// program, or to one of its modules when it starts with the module id ("MD-1_M-1_MI-1_O-3-1_R-2").
        /// Either item is null when the catalog does not hold it.
        /// </summary>
        internal static Tuple<ComObjectRef, ComObject> GetComObjectByRefId(DeviceInstance deviceInstance, ComObjectInstanceRef comObjectInstanceRef, InternalManufacturerData intManufacturerData, string appProgRefId)
        {
            string refId = comObjectInstanceRef.RefId;
            ComObjectRef comObjectRef = null;
            // The direct lookup covers full ids. The relative forms are tried only when it fails
            // and an application program id is given.
            if (!intManufacturerData.ComObjectRefs.TryGetValue(refId, out comObjectRef) && appProgRefId != null)
            {
                if (refId.StartsWith("MD-"))
                {
                    // In the summary's example the first underscore segment is MD-1. So this takes
                    // the first module whose id starts with appProgRefId followed by an underscore
                    // and whose last underscore segment is MD-1.
                    ModuleDef module = intManufacturerData.ModuleDefs.Values.FirstOrDefault(m => m.Id.StartsWith(appProgRefId + "_") && IsTargetModule(comObjectInstanceRef, m));
                    // In the example this keeps _O-3-1_R-2, which is then matched against the ends
                    // of the module's ref ids.
                    string objectPart = refId.Substring(refId.IndexOf("_O-"));
                    comObjectRef = module?.Static.ComObjectRefs.ComObjectsRefList.FirstOrDefault(r => r.Id.EndsWith(objectPart));
                }
                else
                {
                    intManufacturerData.ComObjectRefs.TryGetValue(appProgRefId + "_" + refId, out comObjectRef);
                }
            }

            ComObject comObject = null;
            // The ComObject is looked up only through a found ref. Otherwise both tuple items stay
            // null and the warning is logged.
            if (comObjectRef != null)
            {
                intManufacturerData.ComObjects.TryGetValue(comObjectRef.RefId, out comObject);
            }
            else
            {
                Logger.Warn($"ComObjectRef {refId} of device {deviceInstance.Id} not found in the catalog");
            }

            return Tuple.Create(comObjectRef, comObject);
        }

        private static bool IsMatch(string x, string y, string x_maskId, string y_maskId)
        {
            const string mask_dev = "_A";
            string s1 = x.Replace(x_maskId + mask_dev, "");
            string s2 = y.Replace(y_maskId + mask_dev, "");
            bool result = (s1 == s2);

            return result;
        }

        private static bool IsTargetModule(ComObjectInstanceRef comObjectInstanceRef, ModuleDef moduleDef)
        {
            // The instance ref's first underscore segment must equal the module id's last segment.
            string comObjMagicPart = ExcludeModuleIdPartFromComObject(comObjectInstanceRef.RefId);
            string moduleMagicPart = ExcludeModuleIdPartFromModule(moduleDef.Id);
            bool isTarget = (comObjMagicPart == moduleMagicPart);

            return isTarget;
        }

        private static string ExcludeModuleIdPartFromComObject(string comObjectInstanceRefRefId)
        {
            string[] split = comObjectInstanceRefRefId.Split(new char[] { '_' });
            string firstPart = split.First();
            string output = null;

            output = firstPart;

            return output;
        }

        private static string ExcludeModuleIdPartFromModule(string moduleDefId)
        {
            string[] split = moduleDefId.Split(new char[] { '_' });
            string lastPart = split.Last();
            string output = null;

            output = lastPart;

            return output;
        }
    }
}
