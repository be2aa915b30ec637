using System.Diagnostics;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// This is a plain holder of the alarm fields; DPTAlarmInfo.GetData turns it into bytes, so a
    /// field added here is not sent unless GetData writes it.
    /// </summary>
    public class DPTAlarmInfoType
    {
        #region Properties
        /// <summary>
        /// The backing fields are hidden from the debugger so that only the properties show.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        byte logNumber;
        /// <summary>
        /// Logical binding number of the detected alarm
        /// </summary>
        public byte LogNumber { get => logNumber; set => logNumber = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        AlarmPriority alarmPriority;
        /// <summary>
        /// Related alarm property
        /// </summary>
        public AlarmPriority AlarmPriority { get => alarmPriority; set => alarmPriority = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        DPTApplicationAreaValues applicationArea;
        /// <summary>
        /// Related application area
        /// </summary>
        public DPTApplicationAreaValues ApplicationArea { get => applicationArea; set => applicationArea = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        byte errorClass;
        /// <summary>
        /// Related error class
        /// </summary>
        public byte ErrorClass { get => errorClass; set => errorClass = value; }

        /// <summary>
        /// AckSup is written to bit 0 of byte 5 by GetData.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool ackSup;
        /// <summary>
        /// 0-> The alarm shall not be individually acknowledged.
        /// </summary>
        public bool AckSup { get => ackSup; set => ackSup = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool timeStampSup;
        /// <summary>
        /// 0 = A timestamp shall not be transferred
        /// </summary>
        public bool TimeStampSup { get => timeStampSup; set => timeStampSup = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool alarmTextSup;
        /// <summary>
        /// 0 = No alarm text is available within the device. 
        /// The alarm send telegram should be without an alarm text field. 
        /// In this case, the source address of 
        /// the telegram may contain the information, which sensor in a device has detected the alarm.
        /// </summary>
        public bool AlarmTextSup { get => alarmTextSup; set => alarmTextSup = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool errorCodeSup;
        /// <summary>
        /// 0 = No error code field supported by the source device. 
        /// In this case, the error code shall not be sent.
        /// </summary>
        public bool ErrorCodeSup { get => errorCodeSup; set => errorCodeSup = value; }

        /// <summary>
        /// InAlarm goes to bit 0 of byte 6, AlarmUnAck to bit 1 and Locked to bit 2.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool inAlarm;
        /// <summary>
        /// True if alarm state
        /// </summary>
        public bool InAlarm { get => inAlarm; set => inAlarm = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool alarmUnAck;
        /// <summary>
        /// 0 = alarm has been acknowledged.
        /// </summary>
        public bool AlarmUnAck { get => alarmUnAck; set => alarmUnAck = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool locked;
        /// <summary>
        /// State of the alarm object
        /// </summary>
        public bool Locked { get => locked; set => locked = value; }
        #endregion

        #region Ctor

        /// <summary>
        /// Every field starts at its default of zero or false, so a new instance packs to seven
        /// zero bytes.
        /// </summary>
        public DPTAlarmInfoType()
        {
        }
        #endregion


        #region Overrides


        public override string ToString()
        {
            // The text lists the fields in declaration order and not in their byte order on the
            // bus.
            return string.Format("Number:{0} {1},{2},{3},{4},{5},{6},{7},{8},{9},{10}",
                LogNumber,
                AlarmPriority,
                ApplicationArea,
                ErrorClass,
                AckSup,
                TimeStampSup,
                AlarmTextSup,
                ErrorCodeSup,
                InAlarm,
                AlarmUnAck,
                Locked);
        }
        #endregion
    }
}
