/*
 * Gives names to small integer codes, one enum per kind of field, and holds nothing but enum
 * declarations, with no logic and no references between the types. Most are one-bit flags written
 * 0b0/0b1. Others are two-bit pairs where the high bit marks the low bit as meaningful, byte-sized
 * selectors written in hex, or lists numbered from 1. A cast from a raw number lands on whichever
 * member has that number, so changing or reordering a number changes how every stored or received
 * value reads. Every enum keeps the default int underlying type whatever width its literals
 * suggest.
 */
namespace TaldaLor.API.Model.DatapointTypes
{
    #region ActiveValues

    public enum ActiveValues
    {
        /// <summary>
        /// 0 is Inactive, so a field of this type that was never assigned reads as Inactive;
        /// ChannelActivation, ChannelState and DPTStateValues use the same two numbers, so casts
        /// among them keep the names.
        /// </summary>
        Inactive = 0b0, Active = 0b1
    }

    #endregion

    #region AddressIndicator

    public enum AddressIndicator
    {
        DeviceAddress = 0b0, GroupAddress = 0b1
    }

    #endregion

    #region AlarmPriority

    public enum AlarmPriority
    {
        /// <summary>
        /// A lower number means a higher priority: High is 0 and NoPriority 3, so ordering by
        /// number with &lt; runs from most to least urgent; DPTPriorityValues uses the same four
        /// numbers with Void at 3.
        /// </summary>
        High = 0b00, Medium = 0b01, Low = 0b10, NoPriority = 0b11
    }

    #endregion

    #region AutoForcedValues

    public enum AutoForcedValues
    {
        Auto = 0b0, Forced = 0b1
    }

    #endregion

    #region BlindsDirection

    public enum BlindsDirection
    {
        Up = 0b0, Down = 0b1
    }

    #endregion

    #region BurnerTypeValue

    public enum BurnerTypeValue
    {
        /// <summary>
        /// Numbering starts at 1, so default(BurnerTypeValue), which is 0, has no name and ToString
        /// gives "0"; DPTBurnerTypeValues has the same three numbers, so a cast between the two
        /// maps each member to its namesake.
        /// </summary>
        OneStage = 1, TwoStage = 2, Modulating = 3
    }

    #endregion

    #region ChannelActivation

    public enum ChannelActivation
    {
        Inactive = 0b0, Active = 0b1
    }

    #endregion

    #region ChannelState

    public enum ChannelState
    {
        Inactive = 0b0, Active = 0b1
    }

    #endregion

    #region CodeValid

    public enum CodeValid
    {
        /// <summary>
        /// Here 0 is Invalid, the reverse of Valid and the date and time *Valid enums further down,
        /// where 0 means valid; check which enum a field uses before treating 0 as false.
        /// </summary>
        Invalid = 0b0, Valid = 0b1
    }

    #endregion

    #region CodeValue

    public enum CodeValue
    {
        /// <summary>
        /// Same numbers as DPTStepValues, DimmingDirection and StepCodeDirection, so Decrease is 0
        /// and Increase 1 in each and a cast keeps the names.
        /// </summary>
        Decrease = 0b0, Increase = 0b1
    }

    #endregion

    #region ContrModeActValues

    /// <summary>
    /// Codes 0x00 to 0x0B run without gaps, then jump to NoDem at 0x14 (20); casting any of 0x0C to
    /// 0x13 gives a value with no name, which Enum.IsDefined reports as false.
    /// </summary>
    public enum ContrModeActValues
    {
        Auto = 0x00,
        Heat = 0x01,
        MorningWarmup = 0x02,
        Cool = 0x03,
        NightPurge = 0x04,
        Precool = 0x05,
        Off = 0x06,
        Test = 0x07,
        EmergencyHeat = 0x08,
        FanOnly = 0x09,
        FreeCool = 0x0A,
        Ice = 0x0B,
        NoDem = 0x14
    }

    #endregion

    #region CriticalValues

    public enum CriticalValues
    {
        Uncritical = 0b0, Critical = 0b1
    }

    #endregion

    #region DateTimeFault

    public enum DateTimeFault
    {
        NoFault = 0b0, Fault = 0b1
    }

    #endregion

    #region DayInWeek

    public enum DayInWeek
    {
        /// <summary>
        /// AnyDay takes 0 and Monday to Sunday run 1 to 7, unlike System.DayOfWeek where Sunday is
        /// 0 and Monday 1; a direct cast shifts every day, e.g. DayOfWeek.Sunday (0) becomes AnyDay
        /// and DayInWeek.Sunday (7) is no DayOfWeek member.
        /// </summary>
        AnyDay = 0x00,
        Monday = 0x01,
        Tuesday = 0x02,
        Wednesday = 0x03,
        Thursday = 0x04,
        Friday = 0x05,
        Saturday = 0x06,
        Sunday = 0x07
    }

    #endregion

    #region DayInWeekValid

    public enum DayInWeekValid
    {
        /// <summary>
        /// 0 means valid and 1 not valid, the same polarity as MonthAndDayValid, TimeValid,
        /// WorkingDayValid, YearValid and Valid; the member shares the enum's name, so it is
        /// written DayInWeekValid.DayInWeekValid.
        /// </summary>
        DayInWeekValid = 0b0, DayInWeekNotValid = 0b1
    }

    #endregion

    #region DeactivationOfPriority

    public enum DeactivationOfPriority
    {
        /// <summary>
        /// The set bit (1) is DeactivationOfPriority, so a cleared field keeps the priority active.
        /// </summary>
        ActivationOfPriority = 0b0, DeactivationOfPriority = 0b1
    }

    #endregion

    #region DetectionError

    public enum DetectionError
    {
        NoError = 0b0, Error = 0b1
    }

    #endregion

    #region DimmingDirection

    public enum DimmingDirection
    {
        Decrease = 0b0, Increase = 0b1
    }

    #endregion

    #region DPTADATypeValues

    public enum DPTADATypeValues
    {
        /// <summary>
        /// Like the other lists numbered from 1, 0 has no member here, so a zero-initialised field
        /// holds an unnamed value.
        /// </summary>
        AirDamper = 1, VAV = 2
    }

    #endregion

    #region DPTAckValues

    public enum DPTAckValues
    {
        NoAction = 0b0, AcknowledgeCommand = 0b1
    }

    #endregion

    #region DPTActuatorConnectTypeValues

    public enum DPTActuatorConnectTypeValues
    {
        SensorConnection = 1, ControllerConnection = 2
    }

    #endregion

    #region DPTAddInfoTypesValues

    public enum DPTAddInfoTypesValues
    {
        /// <summary>
        /// Only the first member has an explicit number and the rest follow by one each, so
        /// RFControlOctetAandSerialNumberOrDoA is 2, RelativeTimestamp 4 and BiBatInformation 7;
        /// inserting a member renumbers everything after it.
        /// </summary>
        PLMediumDomainAddress = 1,
        RFControlOctetAandSerialNumberOrDoA,
        BusmonitorErrorFlags,
        RelativeTimestamp,
        TimeDelay,
        ExtendedRelativeTimestamp,
        BiBatInformation
    }

    #endregion

    #region DPTAlarmClassTypeValues

    public enum DPTAlarmClassTypeValues
    {
        SimpleAlarm = 1, BasicAlarm = 2, ExtendedAlarm = 3
    }

    #endregion

    #region DPTAlarmControlValues

    public enum DPTAlarmControlValues
    {
        /// <summary>
        /// Two-bit pair: with the high bit (2) clear both numbers are NoControl_*, and with it set
        /// the low bit picks NoAlarm (0b10 = 2) or Alarm (0b11 = 3). Thus value &amp; 1 gives the
        /// DPTAlarmValues number (3 &amp; 1 = 1 = Alarm) and value &gt;&gt; 1 the control bit;
        /// every *ControlValues enum below uses this layout.
        /// </summary>
        NoControl_0 = 0b00, NoControl_1 = 0b01, NoAlarm = 0b10, Alarm = 0b11
    }

    #endregion

    #region DPTAlarmReactionValues

    public enum DPTAlarmReactionValues
    {
        /// <summary>
        /// Only three of the four two-bit numbers are named; a cast from 3 gives an unnamed value.
        /// </summary>
        NoAlarm = 0b00, AlarmUp = 0b01, AlarmDown = 0b10
    }

    #endregion

    #region DPTAlarmValues

    public enum DPTAlarmValues
    {
        NoAlarm = 0b0, Alarm = 0b1
    }

    #endregion

    #region DPTApplicationAreaValues

    public enum DPTApplicationAreaValues
    {
        /// <summary>
        /// Areas are spaced by tens and only the first member of each run is explicit, so
        /// HVACHotWaterHeating is 11, HVACDirectElectricalHeating 12, HVACTerminalUnits 13 and
        /// HVACVAC 14; a member added after HVACVAC would take 15.
        /// </summary>
        NoFault = 0,
        System = 1,
        HVACGeneralFBs = 10,
        HVACHotWaterHeating,
        HVACDirectElectricalHeating,
        HVACTerminalUnits,
        HVACVAC,
        Lighting = 20,
        Security = 30,
        LoadManagement = 40,
        ShuttersAndBlinds = 50
    }

    #endregion

    #region DPTBackupModeValues

    public enum DPTBackupModeValues
    {
        BackupValue = 0b0, KeepLastState = 0b1
    }

    #endregion

    #region DPTBeaufortWindForceScaleValues

    public enum DPTBeaufortWindForceScaleValues
    {
        /// <summary>
        /// Numbered implicitly from Calm = 0 to Hurricane = 12, so each member's number equals its
        /// force on the Beaufort scale and an int cast yields that force directly.
        /// </summary>
        Calm = 0,
        LightAir,
        LightBreeze,
        GentleBreeze,
        ModerateBreeze,
        FreshBreeze,
        StrongBreeze,
        ModerateGale,
        FreshGale,
        StrongGale,
        Storm,
        ViolentStorm,
        Hurricane
    }

    #endregion

    #region DPTBehaviourBusPowerUpDownValues

    public enum DPTBehaviourBusPowerUpDownValues
    {
        /// <summary>
        /// Shares 0 to 3 with DPTBehaviourLockUnlockValues, but 4 is Last here and
        /// MemoryFunctionValue there, so a cast between the two renames 4, and 5 and 6 from that
        /// enum have no name here.
        /// </summary>
        Off = 0x00, On = 0x01, NoChange = 0x02, ValueAccordingAdditionalParameter = 0x03, Last = 0x04
    }

    #endregion

    #region DPTBehaviourLockUnlockValues

    public enum DPTBehaviourLockUnlockValues
    {
        Off = 0x00 // Aus
        ,
        On = 0x01 // Ein
        ,
        NoChange = 0x02 // Keine Änderung
        ,
        ValueAccordingAdditionalParameter = 0x03 // Wert abhängig vom Zusatzparameter
        ,
        MemoryFunctionValue = 0x04 // Wert der Memoryfunktion
        ,
        UpdatedValue = 0x05 // Aktualisierter Wert
        ,
        ValueBeforeLocking = 0x06 // Wert vor Sperren
    }

    #endregion

    #region DPTBinaryValueControlValues

    public enum DPTBinaryValueControlValues
    {
        /// <summary>
        /// Same control-pair layout, so High (0b11 = 3) &amp; 1 gives DPTBinaryValueValues.High
        /// (1).
        /// </summary>
        NoControl_0 = 0b00, NoControl_1 = 0b01, Low = 0b10, High = 0b11
    }

    #endregion

    #region DPTBinaryValueValues

    public enum DPTBinaryValueValues
    {
        Low = 0b0, High = 0b1
    }

    #endregion

    #region DPTBlindsControlModeValues

    public enum DPTBlindsControlModeValues
    {
        AutomaticControl = 0b0, ManualControl = 0b1
    }

    #endregion

    #region DPTBlinkingModeValues

    public enum DPTBlinkingModeValues
    {
        /// <summary>
        /// 0b11 is left unnamed, so a raw 3 casts to a value with no member.
        /// </summary>
        BlinkingDisabled = 0b00, WithoutAcknowledge = 0b01, BlinkingWithAcknowledge = 0b10
    }

    #endregion

    #region DPTBoolControlValues

    public enum DPTBoolControlValues
    {
        /// <summary>
        /// The low bit of False (2) and True (3) equals the DPTBoolValues number, so value &amp; 1
        /// converts once the high bit is known to be set.
        /// </summary>
        NoControl_0 = 0b00, NoControl_1 = 0b01, False = 0b10, True = 0b11
    }

    #endregion

    #region DPTBoolValues

    public enum DPTBoolValues
    {
        False = 0b0, True = 0b1
    }

    #endregion

    #region DPTBuildingModeNextValues

    public enum DPTBuildingModeNextValues
    {
        /// <summary>
        /// Same three numbers as DPTBuildingModeValues, so a cast between the two keeps the
        /// like-named member; 0b11 is unnamed in both.
        /// </summary>
        BuildingInUse = 0b00, BuildingNotUsed = 0b01, BuildingProtection = 0b10
    }

    #endregion

    #region DPTBuildingModeValues

    public enum DPTBuildingModeValues
    {
        BuildingInUse = 0b00, BuildingNotUsed = 0b01, BuildingProtection = 0b10
    }

    #endregion

    #region DPTBurnerTypeValues

    public enum DPTBurnerTypeValues
    {
        OneStage = 1, TwoStage = 2, Modulating = 3
    }

    #endregion

    #region DPTChangeoverModeValues

    public enum DPTChangeoverModeValues
    {
        Auto = 0x00, CoolingOnly = 0x01, HeatingOnly = 0x02
    }

    #endregion

    #region DPTCommModeValues

    public enum DPTCommModeValues
    {
        DataLinkLayer = 0x00,
        DataLinkLayerBusmonitor = 0x01,
        DataLinkLayerRawFrames = 0x02,
        /// <summary>
        /// NoLayer sits at 0xFF (255), apart from the layer codes 0 to 2, so 3 to 254 have no name.
        /// </summary>
        NoLayer = 0xFF
    }

    #endregion

    #region DPTDamperModeValues

    public enum DPTDamperModeValues
    {
        FreshAir = 1, SupplyAir = 2, ExtractAir = 3
    }

    #endregion

    #region DPTDayNightValues

    public enum DPTDayNightValues
    {
        Day = 0b0, Night = 0b1
    }

    #endregion

    #region DPTDHWModeNextValues

    public enum DPTDHWModeNextValues
    {
        /// <summary>
        /// Matches DPTDHWModeValues number for number except that 0 is Undefined here and Auto
        /// there.
        /// </summary>
        Undefined = 0x00,
        LegioProtect = 0x01,
        Normal = 0x02,
        Reduced = 0x03,
        Off_FrostProtect = 0x04
    }

    #endregion

    #region DPTDHWModeValues

    public enum DPTDHWModeValues
    {
        Auto = 0x00, LegioProtect = 0x01, Normal = 0x02, Reduced = 0x03, Off_FrostProtect = 0x04
    }

    #endregion

    #region DPTDimmPBModelValues

    public enum DPTDimmPBModelValues
    {
        /// <summary>
        /// Starts at 1, so 0 has no name; DPTSwitchPBModelValues uses 1 and 2 for the single and
        /// double push-button modes, and casting 4 here into it gives no member.
        /// </summary>
        OnePBBinaryInputSwitchOnOffInvertsOnEachTransmission = 1,
        OnePBBinaryInputOnDimUpMessageSent = 2,
        OnePBBinaryInputOffDimDownMessageSent = 3,
        TwoPBsBinaryInputsMode = 4
    }

    #endregion

    #region DPTDimSendStyleValues

    public enum DPTDimSendStyleValues
    {
        StartStop = 0, Cyclically = 1
    }

    #endregion

    #region DPTDirection1ControlValues

    public enum DPTDirection1ControlValues
    {
        /// <summary>
        /// Control pair where Value_0 is 2 and Value_1 is 3; DPTDirection2ControlValues has
        /// identical numbers and names.
        /// </summary>
        NoControl_0 = 0b00, NoControl_1 = 0b01, Value_0 = 0b10, Value_1 = 0b11
    }

    #endregion

    #region DPTDirection2ControlValues

    public enum DPTDirection2ControlValues
    {
        NoControl_0 = 0b00, NoControl_1 = 0b01, Value_0 = 0b10, Value_1 = 0b11
    }

    #endregion

    #region DPTEnableControlValues

    public enum DPTEnableControlValues
    {
        /// <summary>
        /// Disable (2) and Enable (3) reduce with &amp; 1 to DPTEnableValues.Disable (0) and Enable
        /// (1).
        /// </summary>
        NoControl_0 = 0b00, NoControl_1 = 0b01, Disable = 0b10, Enable = 0b11
    }

    #endregion

    #region DPTEnableHCstageZValues

    public enum DPTEnableHCstageZValues
    {
        /// <summary>
        /// EnabledBothStages (3) equals EnabledStageA | EnabledStageB (1 | 2), so bit 0 stands for
        /// stage A and bit 1 for stage B; the enum has no [Flags] attribute, but every two-bit
        /// combination is named, so ToString always finds one.
        /// </summary>
        Disabled = 0b00, EnabledStageA = 0b01, EnabledStageB = 0b10, EnabledBothStages = 0b11
    }

    #endregion

    #region DPTEnableValues

    public enum DPTEnableValues
    {
        Disable = 0b0, Enable = 0b1
    }

    #endregion

    #region DPTErrorClassHVACValues

    public enum DPTErrorClassHVACValues
    {
        /// <summary>
        /// Implicit numbers run from NoFault = 0 to OtherFault = 4.
        /// </summary>
        NoFault = 0, SensorFault, ControllerFault, ActuatorFault, OtherFault
    }

    #endregion

    #region DPTErrorClassSystemValues

    public enum DPTErrorClassSystemValues
    {
        /// <summary>
        /// Contiguous from 0x00 to 0x12 (18), so every code up to 18 has a name and anything higher
        /// casts to an unnamed value.
        /// </summary>
        NoFault = 0x00,
        GeneralDeviceFault = 0x01,
        CommunicationFault = 0x02,
        ConfigurationFault = 0x03,
        HardwareFault = 0x04,
        SoftwareFault = 0x05,
        InsufficientNonVolatileMemory = 0x06,
        InsufficientVolatileMemory = 0x07,
        MemoryAllocationCommandWwithSize0Received = 0x08,
        CRCError = 0x09,
        WatchdogResetDetected = 0x0a,
        InvalidOpcodeDetected = 0x0b,
        GeneralProtectionFault = 0x0c,
        MaximalTableLengthExceeded = 0x0d,
        UndefinedLoadCommandReceived = 0x0e,
        GroupAddressTableIsNotSorted = 0x0f,
        InvalidConnectionNumber = 0x10,
        InvalidGroupObjectNumber = 0x11,
        GroupObjectTypeExceeds = 0x12
    }

    #endregion

    #region DPTFanModeValues

    public enum DPTFanModeValues
    {
        NotRunning = 0x00, PermanentlyRunning = 0x01, RunningInIntervals = 0x02
    }

    #endregion

    #region DPTFuelTypeValues

    public enum DPTFuelTypeValues
    {
        Auto = 0x00, Oil = 0x01, Gas = 0x02, SolidStateFuel = 0x03
    }

    #endregion

    #region DPTHeaterModeValues

    public enum DPTHeaterModeValues
    {
        HeatStageAOn_Off = 1, HeatStageAProportional = 2, HeatStageBProportional = 3
    }

    #endregion

    #region DPTHeatCoolValues

    public enum DPTHeatCoolValues
    {
        Cooling = 0b0, Heating = 0b1
    }

    #endregion

    #region DPTHVACContrModeValues

    public enum DPTHVACContrModeValues
    {
        /// <summary>
        /// Extends ContrModeActValues' 0x00 to 0x0B with 0x0C to 0x11, skips 0x12 and 0x13, and
        /// ends at NoDem (0x14); casting to ContrModeActValues leaves 0x0C to 0x11 unnamed.
        /// </summary>
        Auto = 0x00,
        Heat = 0x01,
        MorningWarmup = 0x02,
        Cool = 0x03,
        NightPurge = 0x04,
        Precool = 0x05,
        Off = 0x06,
        Test = 0x07,
        EmergencyHeat = 0x08,
        FanOnly = 0x09,
        FreeCool = 0x0A,
        Ice = 0x0B,
        MaximumHeatingMode = 0x0C,
        EconomicHeat_CoolMode = 0x0D,
        Dehumidification = 0x0E,
        CalibrationMode = 0x0F,
        EmergencyCoolMode = 0x10,
        EmergencySteamMode = 0x11,
        NoDem = 0x14
    }

    #endregion

    #region DPTHVACEmergModeValues

    public enum DPTHVACEmergModeValues
    {
        Normal = 0x00,
        EmergPressure = 0x01,
        EmergDepressure = 0x02,
        EmergPurge = 0x03,
        EmergShutdown = 0x04,
        EmergFire = 0x05
    }

    #endregion

    #region DPTHVACModeNextValues

    public enum DPTHVACModeNextValues
    {
        /// <summary>
        /// Matches DPTHVACModeValues except that 0 is Undefined here and Auto there.
        /// </summary>
        Undefined = 0x00, Comfort = 0x01, Standby = 0x02, Economy = 0x03, BuildingProtection = 0x04
    }

    #endregion

    #region DPTHVACModeValues

    public enum DPTHVACModeValues
    {
        Auto = 0x00, Comfort = 0x01, Standby = 0x02, Economy = 0x03, BuildingProtection = 0x04
    }

    #endregion

    #region DPTHVACPBActionValues

    public enum DPTHVACPBActionValues
    {
        /// <summary>
        /// DPTPBActionHVACExtendedValues keeps 0 and 3 with these names but uses Comfort and
        /// Economy for 1 and 2 and adds 4 to 7, so casting from it drops 4 to 7 to unnamed values.
        /// </summary>
        Comfort_Economy = 0b00,
        Comfort_Nothing = 0b01,
        Economy_Nothing = 0b10,
        BuildingProt_Auto = 0b11
    }

    #endregion

    #region DPTInputSourceValues

    public enum DPTInputSourceValues
    {
        Fixed = 0b0, Calculated = 0b1
    }

    #endregion

    #region DPTInvertControlValues

    public enum DPTInvertControlValues
    {
        NoControl_0 = 0b00, NoControl_1 = 0b01, NotInverted = 0b10, Inverted = 0b11
    }

    #endregion

    #region DPTInvertValues

    public enum DPTInvertValues
    {
        NotInverted = 0b0, Inverted = 0b1
    }

    #endregion

    #region DPTLightApplicationModeValues

    public enum DPTLightApplicationModeValues
    {
        Normal = 0x00, PresenceSimulation = 0x01, NightRound = 0x02
    }

    #endregion

    #region DPTLightControlModeValues

    public enum DPTLightControlModeValues
    {
        AutomaticLightControl = 0b0, ManualLightControl = 0b1
    }

    #endregion

    #region DPTLoadPriorityValues

    public enum DPTLoadPriorityValues
    {
        None = 0b00, ShiftLoadPriority = 0b01, AbsoluteLoadPriority = 0b10
    }

    #endregion

    #region DPTLoadTypeDetectedValues

    public enum DPTLoadTypeDetectedValues
    {
        /// <summary>
        /// Shares 1 and 2 with DPTLoadTypeSetValues; 0 is Undefined here but Automatic there, and 3
        /// is named only here.
        /// </summary>
        Undefined = 0b00,
        LeadingEdge_InductiveLoad = 0b01,
        TrailingEdge_CapacitiveLoad = 0b10,
        DetectionNotPossibleOrError = 0b11
    }

    #endregion

    #region DPTLoadTypeSetValues

    public enum DPTLoadTypeSetValues
    {
        Automatic = 0b00, LeadingEdge_InductiveLoad = 0b01, TrailingEdge_CapacitiveLoad = 0b10
    }

    #endregion

    #region DPTLogicalFunctionValues

    public enum DPTLogicalFunctionValues
    {
        OR = 0b0, AND = 0b1
    }

    #endregion

    #region DPTMasterSlaveModeValues

    public enum DPTMasterSlaveModeValues
    {
        /// <summary>
        /// Master is 1 and Slave 2 here but the reverse in DPTSCLOModeValues, so a plain cast
        /// between the two turns Master into Slave and Slave into Master.
        /// </summary>
        Autonomous = 0b00, Master = 0b01, Slave = 0b10
    }

    #endregion

    #region DPTOccModeValues

    public enum DPTOccModeValues
    {
        /// <summary>
        /// Occupied is 0 here but 1 in DPTOccupancyValues, so numbers from the two enums are not
        /// interchangeable.
        /// </summary>
        Occupied = 0b00, Standby = 0b01, NotOccupied = 0b10
    }

    #endregion

    #region DPTOccupancyValues

    public enum DPTOccupancyValues
    {
        NotOccupied = 0b0, Occupied = 0b1
    }

    #endregion

    #region DPTOnOffActionValues

    public enum DPTOnOffActionValues
    {
        /// <summary>
        /// Same four-number shape as DPTUpDownActionValues: two single actions at 0 and 1, then the
        /// two orderings at 2 and 3.
        /// </summary>
        Off = 0x00, On = 0x01, OffOn = 0x02, OnOff = 0x03
    }

    #endregion

    #region DPTOpenCloseValues

    public enum DPTOpenCloseValues
    {
        Open = 0b0, Close = 0b1
    }

    #endregion

    #region DPTPBActionHVACExtendedValues

    public enum DPTPBActionHVACExtendedValues
    {
        Comfort_Economy = 0x00, Comfort = 0x01, Economy = 0x02, BuildingProt_Auto = 0x03, BuildingProt = 0x04, Auto = 0x05,
        Standby = 0x06, Comfort_Standby = 0x07
    }

    #endregion

    #region DPTPBActionValues

    public enum DPTPBActionValues
    {
        /// <summary>
        /// All four two-bit numbers are named, with Inactive at 0.
        /// </summary>
        Inactive = 0b00, SwitchOffMessageSent = 0b01, SwitchOnMessageSent = 0b10, InverseValueOfInfoOnOffIsSent = 0b11
    }

    #endregion

    #region DPTPriorityValues

    public enum DPTPriorityValues
    {
        High = 0, Medium = 1, Low = 2, Void = 3
    }

    #endregion

    #region DPTPSUModeValues

    public enum DPTPSUModeValues
    {
        Disabled = 0x00, Enabled = 0x01, Auto = 0x02
    }

    #endregion

    #region DPTRampControlValues

    public enum DPTRampControlValues
    {
        /// <summary>
        /// NoRamp (2) and Ramp (3) reduce with &amp; 1 to DPTRampValues.NoRamp (0) and Ramp (1).
        /// </summary>
        NoControl_0 = 0b00, NoControl_1 = 0b01, NoRamp = 0b10, Ramp = 0b11
    }

    #endregion

    #region DPTRampValues

    public enum DPTRampValues
    {
        NoRamp = 0b0, Ramp = 0b1
    }

    #endregion

    #region DPTResetValues

    public enum DPTResetValues
    {
        NoAction = 0b0, ResetCommand = 0b1
    }

    #endregion

    #region DPTRFFilterSelectValues

    public enum DPTRFFilterSelectValues
    {
        NoFiltering = 0x00,
        FilteringByDomainAddress = 0x01,
        FilteringByKNXSerialNumberTable = 0x02,
        /// <summary>
        /// FilteringByDomainAddressAndSerialNumberTable (3) is the OR of the two single filters (1
        /// | 2), so bit 0 selects the domain address filter and bit 1 the serial number table.
        /// </summary>
        FilteringByDomainAddressAndSerialNumberTable = 0x03
    }

    #endregion

    #region DPTRFModeSelectValues

    public enum DPTRFModeSelectValues
    {
        Asynchronous = 0x00, AsynchronousBiBatMaster = 0x01, AsynchronousBiBatSlave = 0x02
    }

    #endregion

    #region DPTSABBehaviourLockUnlockValues

    public enum DPTSABBehaviourLockUnlockValues
    {
        /// <summary>
        /// Shares 0 to 4 with DPTSABExceptBehaviourValues and adds 5 and 6, so casting 5 or 6 into
        /// that enum gives unnamed values.
        /// </summary>
        Up = 0x00 // Auf
        ,
        Down = 0x01 // Ab
        ,
        NoChange = 0x02 // Keine Änderung
        ,
        ValueAccordingAdditionalParameter = 0x03 // Wert abhängig vom Zusatzparameter
        ,
        Stop = 0x04 // Stop
        ,
        UpdatedValue = 0x05 // Aktualisierter Wert
        ,
        ValueBeforeLocking = 0x06 // Wert vor Sperren
    }

    #endregion

    #region DPTSABExceptBehaviourValues

    public enum DPTSABExceptBehaviourValues
    {
        Up = 0x00 // Auf
        ,
        Down = 0x01 // Ab
        ,
        NoChange = 0x02 // Keine Änderung
        ,
        ValueAccordingAdditionalParameter = 0x03 // Wert abhängig vom Zusatzparameter
        ,
        Stop = 0x04 // Stop
    }

    #endregion

    #region DPTSceneABValues

    public enum DPTSceneABValues
    {
        SceneA = 0b0, SceneB = 0b1
    }

    #endregion

    #region DPTSCLOModeValues

    public enum DPTSCLOModeValues
    {
        Autonomous = 0b00, Slave = 0b01, Master = 0b10
    }

    #endregion

    #region DPTSensorSelectValues

    public enum DPTSensorSelectValues
    {
        /// <summary>
        /// Implicit numbers run from Inactive = 0 to TemperatureSensorInput = 4.
        /// </summary>
        Inactive = 0, DigitalInputNotInverted, DigitalInputInverted, AnalogInput, TemperatureSensorInput
    }

    #endregion

    #region DPTShutterBlindsModeValues

    public enum DPTShutterBlindsModeValues
    {
        MoveUpDown = 0b0, MoveUpDownWithStepStop = 0b1
    }

    #endregion

    #region DPTSSSBModeValues

    public enum DPTSSSBModeValues
    {
        /// <summary>
        /// Starts at 1, so 0 is unnamed; TwoPush is 4.
        /// </summary>
        OnePush_MoveUpDown = 1,
        OnePush_MoveUpStepUp = 2,
        OnePush_MoveDownStepDown = 3,
        TwoPush = 4
    }

    #endregion

    #region DPTStartControlValues

    public enum DPTStartControlValues
    {
        NoControl_0 = 0b00, NoControl_1 = 0b01, Stop = 0b10, Start = 0b11
    }

    #endregion

    #region DPTStartSynchronizationValuse

    public enum DPTStartSynchronizationValuse
    {
        /// <summary>
        /// 0x03 has no member, so a raw 3 casts to an unnamed value.
        /// </summary>
        PositionUnchanged = 0x00, SingleClose = 0x01, SingleOpen = 0x02
    }

    #endregion

    #region DPTStartValues

    public enum DPTStartValues
    {
        Stop = 0b0, Start = 0b1
    }

    #endregion

    #region DPTStateControlValues

    public enum DPTStateControlValues
    {
        NoControl_0 = 0b00, NoControl_1 = 0b01, Inactive = 0b10, Active = 0b11
    }

    #endregion

    #region DPTStateValues

    public enum DPTStateValues
    {
        Inactive = 0b0, Active = 0b1
    }

    #endregion

    #region DPTStatusRoomSetpValues

    public enum DPTStatusRoomSetpValues
    {
        /// <summary>
        /// 0b11 is unnamed here.
        /// </summary>
        NormalSetpoint = 0b00, AlternativeSetpoint = 0b01, BuildingProtectionSetpoint = 0b10
    }

    #endregion

    #region DPTStepControlValues

    public enum DPTStepControlValues
    {
        NoControl_0 = 0b00, NoControl_1 = 0b01, Decrease = 0b10, Increase = 0b11
    }

    #endregion

    #region DPTStepValues

    public enum DPTStepValues
    {
        Decrease = 0b0, Increase = 0b1
    }

    #endregion

    #region DPTSwitchControlValues

    public enum DPTSwitchControlValues
    {
        NoControl_0 = 0b00, NoControl_1 = 0b01, Off = 0b10, On = 0b11
    }

    #endregion

    #region DPTSwitchOnModeValues

    public enum DPTSwitchOnModeValues
    {
        /// <summary>
        /// Three of the four two-bit numbers are named; 0b11 has no member.
        /// </summary>
        LastActualValue = 0b00, ValueAccordingAdditionalParameter = 0b01, LastReceivedAbsoluteSetvalue = 0b10
    }

    #endregion

    #region DPTSwitchPBModelValues

    public enum DPTSwitchPBModelValues
    {
        OnePBBinaryInputMode = 1, TwoPBsBinaryInputsMode = 2
    }

    #endregion

    #region DPTSwitchValues

    public enum DPTSwitchValues
    {
        Off = 0b0, On = 0b1
    }

    #endregion

    #region DPTTimeDelayValues

    public enum DPTTimeDelayValues
    {
        /// <summary>
        /// Numbers are indices, not durations: Delay5S is 4 and Delay1Min 10, and the steps are
        /// uneven (Delay3Min 15, Delay5Min 16, Delay15Min 17), so a delay length must come from the
        /// member rather than arithmetic on its number. There are 26 codes, 0 to 25.
        /// </summary>
        NotActive = 0,
        Delay1S = 1,
        Delay2S = 2,
        Delay3S = 3,
        Delay5S = 4,
        Delay10S = 5,
        Delay15S = 6,
        Delay20S = 7,
        Delay30S = 8,
        Delay45S = 9,
        Delay1Min = 10,
        Delay1Min15S = 11,
        Delay1Min30S = 12,
        Delay2Min = 13,
        Delay2Min30S = 14,
        Delay3Min = 15,
        Delay5Min = 16,
        Delay15Min = 17,
        Delay20Min = 18,
        Delay30Min = 19,
        Delay1H = 20,
        Delay2H = 21,
        Delay3H = 22,
        Delay5H = 23,
        Delay12H = 24,
        Delay24H = 25
    }

    #endregion

    #region DPTTriggerValues

    public enum DPTTriggerValues
    {
        Trigger_0 = 0b0, Trigger_1 = 0b1
    }

    #endregion

    #region DPTUpDownActionValues

    public enum DPTUpDownActionValues
    {
        Up = 0x00, Down = 0x01, UpDown = 0x02, DownUp = 0x03
    }

    #endregion

    #region DPTUpDownValues

    public enum DPTUpDownValues
    {
        Up = 0b0, Down = 0b1
    }

    #endregion

    #region DPTValveModeValues

    public enum DPTValveModeValues
    {
        HeatStageA = 1, HeatStageB = 2, CoolStageA = 3, CoolStageB = 4, Heat_Cool = 5
    }

    #endregion

    #region DPTWindowDoorValues

    public enum DPTWindowDoorValues
    {
        /// <summary>
        /// Closed is 0 and Open 1, the reverse of DPTOpenCloseValues, where Open is 0.
        /// </summary>
        Closed = 0b0, Open = 0b1
    }

    #endregion

    #region DriveState

    public enum DriveState
    {
        /// <summary>
        /// 0 means the drive is still moving; only the set bit reports the target position reached.
        /// </summary>
        DriveIsMoving = 0b0, TargetPositionReached = 0b1
    }

    #endregion

    #region EnableDisableValue

    public enum EnableDisableValue
    {
        Disable = 0b0, Enable = 0b1
    }

    #endregion

    #region EnabledDisabledValues

    public enum EnabledDisabledValues
    {
        Disabled = 0b0, Enabled = 0b1
    }

    #endregion

    #region Encryption

    public enum Encryption
    {
        No = 0b0, Yes = 0b1
    }

    #endregion

    #region ErrorIndication

    public enum ErrorIndication
    {
        NoError = 0b0, Error = 0b1
    }

    #endregion

    #region HeatCoolMode

    public enum HeatCoolMode
    {
        Cooling = 0b0, Heating = 0b1
    }

    #endregion

    #region Medium

    public enum Medium
    {
        /// <summary>
        /// All sixteen four-bit codes from 0x0 to 0xF are named, so any value masked with 0xF casts
        /// to a named member.
        /// </summary>
        Other = 0x0,
        Oil = 0x1,
        Electricity = 0x2,
        Gas = 0x3,
        HeatOutlet = 0x4,
        Steam = 0x5,
        WarmWater = 0x6,
        Water = 0x7,
        HeatCostAllocator = 0x8,
        CompressedAir = 0x9,
        CoolingLoadMeterInlet = 0xA,
        CoolingLoadMeterOutlet = 0xB,
        HeatInlet = 0xC,
        HeatAndCool = 0xD,
        BusSystem = 0xE,
        UnknownMedium = 0xF
    }

    #endregion

    #region MonthAndDayValid

    public enum MonthAndDayValid
    {
        MonthAndDayValid = 0b0, MonthAndDayNotValid = 0b1
    }

    #endregion

    #region OnOffValue

    public enum OnOffValue
    {
        Off = 0b0, On = 0b1
    }

    #endregion

    #region OutputMask

    public enum OutputMask
    {
        NotValid = 0, Valid = 1
    }

    #endregion

    #region OutputValue

    public enum OutputValue
    {
        Off = 0, On = 1
    }

    #endregion

    #region Permission

    public enum Permission
    {
        NotAccepted = 0b0, Accepted = 0b1
    }

    #endregion

    #region QualityOfClock

    public enum QualityOfClock
    {
        NoSynchronisation = 0b0, Synchronisation = 0b1
    }

    #endregion

    #region ReadDirection

    public enum ReadDirection
    {
        LeftToRight = 0b0, RightToLeft = 0b1
    }

    #endregion

    #region ReadOrResponse

    public enum ReadOrResponse
    {
        /// <summary>
        /// Read is 1 and Response 0, so the set bit asks for data.
        /// </summary>
        Response = 0b0, Read = 0b1
    }

    #endregion

    #region SceneActivation

    public enum SceneActivation
    {
        /// <summary>
        /// Active is 0 and Inactive 1, the reverse of ActiveValues and DPTStateValues; SceneInfo
        /// uses this same polarity.
        /// </summary>
        Active = 0b0, Inactive = 0b1
    }

    #endregion

    #region SceneControl

    public enum SceneControl
    {
        ActivateScene = 0b0, LearnScene = 0b1
    }

    #endregion

    #region SceneInfo

    public enum SceneInfo
    {
        Active = 0b0, Inactive = 0b1
    }

    #endregion

    #region StatusModeMode

    public enum StatusModeMode
    {
        /// <summary>
        /// One-hot: Mode0 = 1, Mode1 = 2, Mode2 = 4, so each mode is one bit of a three-bit field
        /// and 0 has no name; without [Flags], a combined value such as 3 prints as "3" rather than
        /// as a list of modes.
        /// </summary>
        Mode0 = 0b001, Mode1 = 0b010, Mode2 = 0b100
    }

    #endregion

    #region StatusModeStatus

    public enum StatusModeStatus
    {
        /// <summary>
        /// Set is 0 and Clear 1, so a zero-initialised field reads as Set.
        /// </summary>
        Set = 0b0, Clear = 0b1
    }

    #endregion

    #region StepCodeDirection

    public enum StepCodeDirection
    {
        Decrease = 0b0, Increase = 0b1
    }

    #endregion

    #region StorageFunction

    public enum StorageFunction
    {
        /// <summary>
        /// Enable is 0 and Disable 1, the reverse of EnableDisableValue and DPTEnableValues.
        /// </summary>
        Enable = 0b0, Disable = 0b1
    }

    #endregion

    #region Suti

    public enum Suti
    {
        StandardTime = 0b0, SummerDaylightSavingTime = 0b1
    }

    #endregion

    #region TimeValid

    public enum TimeValid
    {
        TimeValid = 0b0, TimeNotValid = 0b1
    }

    #endregion

    #region Valid

    public enum Valid
    {
        /// <summary>
        /// 0 is Valid and 1 NotValid, the opposite of ValueValid and CodeValid.
        /// </summary>
        Valid = 0b0, NotValid = 0b1
    }

    #endregion

    #region ValueValid

    public enum ValueValid
    {
        Invalid = 0b0, Valid = 0b1
    }

    #endregion

    #region WorkingDay

    public enum WorkingDay
    {
        NoWorkingDay = 0b0, WorkingDay = 0b1
    }

    #endregion

    #region WorkingDayValid

    public enum WorkingDayValid
    {
        WorkingDayValid = 0b0, WorkingDayNotValid = 0b1
    }

    #endregion

    #region YearValid

    public enum YearValid
    {
        YearValid = 0b0, YearNotValid = 0b1
    }

    #endregion
}

namespace TaldaLor.API.Model.Templates
{
    #region Command

    /// <summary>
    /// Implicitly numbered from NormalWrite = 0 to SetToDefault = 6, so default(Command) is
    /// NormalWrite; inserting a member renumbers those after it.
    /// </summary>
    public enum Command
    {
        NormalWrite, Override, Release, SetOSV, ResetOSV, AlarmAck, SetToDefault
    }

    #endregion
}
