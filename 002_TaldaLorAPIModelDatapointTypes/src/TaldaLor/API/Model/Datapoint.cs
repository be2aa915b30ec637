/*
 * Pairs a name with a DatapointType instance. The instance is either passed in directly or created
 * by reflection from a Type, which must derive from DatapointType.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace TaldaLor.API.Model
{
    public class Datapoint
    {
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        private string name;

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        private DatapointType datapointType;

        private Datapoint()
        {
        }

        public Datapoint( string name, DatapointType datapointType )
        {
            this.Name = name;
            this.DatapointType = datapointType;
        }

        public Datapoint( string name, Type DPTType )
        {
            // IsSubclassOf is false for DatapointType itself, so passing the abstract base type is
            // rejected here along with unrelated types. Only concrete or abstract subclasses pass.
            var isDatapointTypeClass = DPTType.GetTypeInfo().IsSubclassOf( typeof( DatapointType ) ) == true;
            if(isDatapointTypeClass == false)
                throw new ArgumentException( "The DPTType must be a subclass of DatapointType!" );

            this.Name = name;
            // Needs a parameterless constructor on the derived type (public or not), otherwise
            // Activator throws.
            this.DatapointType = Activator.CreateInstance( DPTType, true ) as DatapointType;
        }

        public string Name
        {
            get => name;
            set => name = value;
        }

        public DatapointType DatapointType
        {
            get => datapointType;
            set => datapointType = value;
        }
    }
}
