using System.Text;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /*
    Data type:  n(V16) x V16

    This data structure describes data type DPT_TempDHWSetpSet+4,
    which is used for sending all four setpoint temperatures for
    domestic hot water (DHW) to a temperature controller.

    Each temperature setpoint is a V16 value.

    Function:
    This data structure allows to send the supply water temperature
    demand to a temperature controller. In the controller all
    temperature setpoints used for hot water heating are
    stored in one object.
    The main application of this configuration is generation of hot
    water with variable temperature setpoints.

    Encoding:
    The encoding is done in slots, where one slot (entry) is one fixed
    instance of a temperature setpoint type.

    This datapoint has four slots of type V16 for:
    - TempSetpLegioProtect: Setpoint temperature for legionella protection of DHW
    - TempSetpNormal: Setpoint temperature for normal heating of hot water
    - TempSetpReduced: Setpoint temperature for reduced heating of hot water
    - TempSetpOff_FrostProtect: Setpoint temperature in idle mode / frost protection
    */
    public class DPTTempDHWSetpSet_4Type : DPTV16V16V16V16Type
    {
        /// <summary>
        /// Setpoint temperature for legionella protection of DHW
        /// </summary>
        /// <value>The temp setp legio protect.</value>
        public float TempSetpLegioProtect
        {
            // The four properties map one-to-one onto Value1..Value4. Reordering them changes
            // which setpoint lands in which slot.
            get => Value1;
            set => Value1 = value;
        }

        /// <summary>
        /// Setpoint temperature for normal heating of hot water
        /// </summary>
        /// <value>The temp setp normal.</value>
        public float TempSetpNormal
        {
            get => Value2;
            set => Value2 = value;
        }

        /// <summary>
        /// Setpoint temperature for reduced heating of hot water
        /// </summary>
        /// <value>The temp setp reduced.</value>
        public float TempSetpReduced
        {
            get => Value3;
            set => Value3 = value;
        }

        /// <summary>
        /// Setpoint temperature in idle mode / frost protection
        /// </summary>
        /// <value>The temp setp off frost protect.</value>
        public float TempSetpOff_FrostProtect
        {
            get => Value4;
            set => Value4 = value;
        }
    }

    /// <summary>
    /// Binds the four-slot V16 layout to DPTTempDHWSetpSet_4Type, so a decoded telegram surfaces
    /// through the named setpoint properties.
    /// </summary>
    public class DPTTempDHWSetpSet_4 : DPTV16V16V16V16<DPTTempDHWSetpSet_4Type>
    {
        /// <summary>
        /// Every slot is limited to -670760 to 670760 by the shared ValueLimit. The base class
        /// receives the factor 10 along with the ID and name.
        /// </summary>
        public DPTTempDHWSetpSet_4()
            : base("4.001", "DHW_TSetp_Set_N_4", 10, new ValueLimit(-670760, 670760))
        {
        }
    }
}
