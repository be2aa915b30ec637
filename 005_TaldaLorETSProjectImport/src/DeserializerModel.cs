using TaldaLor.ETS.Project.Import.ETS.Model;

namespace TaldaLor.ETS.Project.Import
{
    /// <summary>
    /// What the Deserializer hands to the KnxProjectTransformer: the merged KNX document and the
    /// project namespace it was read with.
    /// </summary>
    internal class DeserializerModel
    {
        internal KNX RawData { get; set; }

        internal string IdDefinition { get; set; }
    }
}
