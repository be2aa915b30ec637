/*
 * Tests that each datapoint type turns a value into bus bytes with SetValue and GetData and reads
 * it back with HandleTelegram and GetValue. They also check that values outside a type's limits
 * and payloads too short for it are refused, and that a telegram built from a type carries its
 * group address and bytes. Round trips go through Receive, which decodes a sender's bytes with a
 * fresh instance of the same class, so sender and receiver share no state. Every expected byte
 * array here starts with a 0 byte ahead of the value bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using TaldaLor.API.Model.DatapointTypes;
using TaldaLor.API.Model.Templates;
using TaldaLor.Interface.Driver;
using Xunit;

namespace TaldaLor.API.Model.Tests
{
    public class DatapointTypeTests
    {
        // Decodes the bytes a type sends with a fresh instance of the same type.
        private static T Receive<T>(T sender) where T : DatapointType
        {
            // Uses the runtime type rather than T, so a sender typed as DatapointType still gets
            // its concrete class, and passes true so a class whose parameterless constructor is
            // not public can still be built.
            var receiver = (T)Activator.CreateInstance(sender.GetType(), true);
            // A false return means the receiver refused the bytes, so the test fails here rather
            // than later on a stale value.
            Assert.True(receiver.HandleTelegram(sender.GetData()));
            return receiver;
        }

        /// <summary>
        /// Each row pairs a type with a value whose CLR type picks the SetValue overload at run
        /// time, so 50 is an int, 3000000000u a uint and 1234.5f a float; changing a literal's type
        /// changes which overload runs and what GetValue must give back.
        /// </summary>
        public static IEnumerable<object[]> SimpleValues => new[]
        {
            new object[] { new DPTScaling(), 50 },                // 8-bit scaled 0..100 % on 0..255
            new object[] { new DPTDeltaTimeSec(), -300.0 },       // 2-byte signed
            new object[] { new DPTBrightness(), 1234.0 },         // 2-byte unsigned
            new object[] { new DPTValueWsp(), 12.5 },             // 2-byte float
            new object[] { new DPTActiveEnergy(), -100000 },      // 4-byte signed
            new object[] { new DPTValue4Ucount(), 3000000000u },  // 4-byte unsigned
            new object[] { new DPTValuePower(), 1234.5f },        // 4-byte float
            new object[] { new DPTCharASCII(), 'A' },             // character
            new object[] { new DPTString8859(), "Grüße" },        // string
            new object[] { new DPTLengthmm(), -1200.0 },          // 2-byte signed length
        };

        [Theory]
        [MemberData(nameof(SimpleValues))]
        public void ValueComesBackFromItsOwnBytes(DatapointType dpt, object value)
        {
            // SetValue and GetValue take and return different types from one class to the next, so
            // the calls are bound through dynamic at run time.
            dynamic sender = dpt;
            // Casting the boxed value to dynamic lets the runtime choose the overload from the
            // value's real type rather than from object.
            Assert.True(sender.SetValue((dynamic)value));
            dynamic receiver = Receive(dpt);
            // Boxed as object, the two values are equal only if the decoded value has the same CLR
            // type as well as the same number, so an int coming back for a double would fail.
            Assert.Equal(value, (object)receiver.GetValue());
        }

        [Fact]
        public void SwitchComesBackFromItsOwnBytes()
        {
            // The switch goes through the same Receive path as the values above, with an enum
            // value instead of a number.
            var sender = new DPTSwitch();
            sender.SetValue(DPTSwitchValues.On);
            Assert.Equal(DPTSwitchValues.On, Receive(sender).GetValue());
        }

        /// <summary>
        /// An enumerated type built inside the test over HttpStatusCode with a 16-bit field, to
        /// check that enum values wider than one byte are written across two bytes.
        /// </summary>
        private class StatusCode16 : EnumeratedDPT<HttpStatusCode>
        {
            public StatusCode16() { DataLengthInBits = 16; Value = HttpStatusCode.OK; }
        }

        [Fact]
        public void EnumOfTwoBytesComesBackFromItsOwnBytes()
        {
            var sender = new StatusCode16();
            sender.SetValue(HttpStatusCode.NotFound);
            // NotFound is 404, which is 0x0194, so the high byte 0x01 comes before the low byte
            // 0x94, both after the leading 0.
            Assert.Equal(new byte[] { 0, 0x01, 0x94 }, sender.GetData());
            Assert.Equal(HttpStatusCode.NotFound, Receive(sender).GetValue());
        }

        [Fact]
        public void DimmingComesBackFromItsOwnBytes()
        {
            var sender = new DPTControlDimming();
            // A step of 5 fits the 3-bit step field; a step of 8 is among the refused values
            // below.
            Assert.True(sender.SetValue(new DPTControlDimmingType { DimmingDirection = DimmingDirection.Increase, DimmingStep = 5 }));
            var value = Receive(sender).GetValue();
            Assert.Equal((DimmingDirection.Increase, 5), (value.DimmingDirection, value.DimmingStep));
        }

        /// <summary>
        /// The two rows lie in different centuries and the second falls on a leap day, so both
        /// kinds of year and that day must survive the round trip.
        /// </summary>
        [Theory]
        [InlineData(1995, 7, 31)]
        [InlineData(2024, 2, 29)]
        public void DateComesBackFromItsOwnBytes(int year, int month, int day)
        {
            var sender = new DPTDate();
            Assert.True(sender.SetValue(new DPTDateType { Year = year, Month = month, Day = day }));
            var value = Receive(sender).GetValue();
            Assert.Equal((year, month, day), (value.Year, value.Month, value.Day));
        }

        [Fact]
        public void TimeOfDayComesBackFromItsOwnBytes()
        {
            var sender = new DPTTimeOfDay();
            Assert.True(sender.SetValue(new DPTTimeOfDayType { DayInWeek = DayInWeek.Friday, Hour = 23, Minutes = 59, Seconds = 58 }));
            var value = Receive(sender).GetValue();
            Assert.Equal((DayInWeek.Friday, 23, 59, 58), (value.DayInWeek, value.Hour, value.Minutes, value.Seconds));
        }

        [Fact]
        public void DateTimeComesBackFromItsOwnBytes()
        {
            var sender = new DPTDateTime();
            // Every field is set, including the working-day, summer-time and clock-quality flags,
            // so a flag lost or swapped in the encoding shows up in the comparison.
            var sent = new DPTDateTimeType { Year = 2026, Month = 12, Day = 13, DayInWeek = DayInWeek.Sunday, Hour = 11, Minutes = 5, Seconds = 9, WorkingDay = WorkingDay.WorkingDay, Suti = Suti.SummerDaylightSavingTime, QualityOfClock = QualityOfClock.Synchronisation };
            Assert.True(sender.SetValue(sent));
            // Comparing the printed forms checks every field of the value in one assertion.
            Assert.Equal(sent.ToString(), Receive(sender).GetValue().ToString());
        }

        [Fact]
        public void ColourRgbwComesBackFromItsOwnBytes()
        {
            var sender = new DPTColourRGBW();
            // Only the red and white valid flags are set; green and blue keep their default.
            Assert.True(sender.SetValue(new DPTColourRGBWType { R = 255, G = 51, B = 0, W = 102, ValueValidRed = ValueValid.Valid, ValueValidWhite = ValueValid.Valid }));
            // Green and blue still carry their values 51 and 0 but come back marked Invalid, so
            // the valid flags travel separately from the colour bytes.
            Assert.Equal("R:255 G:51 B:0 W:102 ValueValidRed:Valid ValueValidGreen:Invalid ValueValidBlue:Invalid ValueValidWhite:Valid", Receive(sender).GetValue().ToString());
        }

        [Fact]
        public void GeneralStatusTakesBitsZeroToFourOfOneByte()
        {
            var sender = new DPTStatusGen();
            Assert.True(sender.SetValue(new DPTStatusGenType { Overriden = true, AlarmUnAck = true }));
            // 0b10100 is 0x14, with bits 2 and 4 set by the two flags and bits 0, 1 and 3 left
            // clear.
            Assert.Equal(new byte[] { 0, 0b10100 }, sender.GetData());
            var value = Receive(sender).GetValue();
            Assert.True(value.Overriden && value.AlarmUnAck && !value.Fault);
        }

        [Fact]
        public void ValueWithStatusComesBackFromItsOwnBytes()
        {
            var u16 = new DPTSunIntensityZ();
            // 40000 lies above the signed 16-bit range, so it only survives if the field is
            // carried unsigned; the decoded value is compared as a float.
            var sent16 = new DPTU16Z8Type(true) { Value = 40000 };
            sent16.StatusCommand.Status.Fault = true;
            Assert.True(u16.SetValue(sent16));
            var got16 = Receive(u16).GetValue();
            Assert.Equal((40000f, true), (got16.Value, got16.StatusCommand.Status.Fault));

            var u8 = new DPTRelValueZ();
            // 200 lies above the signed 8-bit range in the same way, and here the InAlarm status
            // flag must come back set.
            var sent8 = new DPTU8Z8Type(true) { Value = 200 };
            sent8.StatusCommand.Status.InAlarm = true;
            Assert.True(u8.SetValue(sent8));
            var got8 = Receive(u8).GetValue();
            Assert.Equal((200, true), (got8.Value, got8.StatusCommand.Status.InAlarm));

            var v32 = new DPTVolumeLiterZ();
            // A negative value checks that the 32-bit field keeps its sign through the round trip.
            Assert.True(v32.SetValue(new DPTV32Z8Type(true) { Value = -123456 }));
            Assert.Equal(-123456, Receive(v32).GetValue().Value);
        }

        [Fact]
        public void CreateTelegramAddressesTheFirstGroupAddress()
        {
            var dpt = new DPTScaling();
            // The telegram is addressed to the first entry of GroupAddress.
            dpt.GroupAddress.Add(new byte[] { 0x0A, 0x03 });
            dpt.SetValue(100);
            var source = new IndividualAddress { Area = 1, Line = 1, DeviceAddress = 5 };

            var write = dpt.CreateTelegram(source, false);
            Assert.Equal((TelegramCommandType.GroupValueWrite, DestinationAddressType.GroupAddress, TelegramCommunicationType.UnnumberedDataPacket),
                (write.TelegramCommandType, write.DestinationAddressType, write.TelegramCommunicationType));
            Assert.Equal(new byte[] { 0x0A, 0x03 }, write.DestinationAddress);
            // 100 percent is scaled to 255 and sent after the leading 0 byte.
            Assert.Equal(new byte[] { 0, 255 }, write.Payload);
            // The telegram keeps the very source address object that was passed in.
            Assert.Same(source, write.SourceAddress);

            var read = dpt.CreateTelegram(source, true);
            // A read request carries only the leading byte, so its payload length is 1.
            Assert.Equal((TelegramCommandType.GroupValueRead, 1), (read.TelegramCommandType, read.PayloadLength));
        }

        /// <summary>
        /// Each row holds a value outside a limit of its type and SetValue must return false:
        /// scaling above 100, -1.0 for DPTValueWsp, a dimming step of 8 that does not fit three
        /// bits, scene number 64 that does not fit six bits, and a year, temperature or demand past
        /// its range.
        /// </summary>
        public static IEnumerable<object[]> RefusedValues => new[]
        {
            new object[] { new DPTScaling(), 101 },
            new object[] { new DPTValueWsp(), -1.0 },
            new object[] { new DPTValueTemp(), 30.0 },
            new object[] { new DPTControlDimming(), new DPTControlDimmingType { DimmingStep = 8 } },
            new object[] { new DPTDate(), new DPTDateType { Year = 2090, Month = 1, Day = 1 } },
            new object[] { new DPTTempFlowWaterDemAbs(), new DPTTempFlowWaterDemAbsType { TempFlowDem = 700000 } },
            new object[] { new DPTSceneControl(), new DPTSceneControlType { SceneNumber = 64 } },
        };

        [Theory]
        [MemberData(nameof(RefusedValues))]
        public void ValueOutOfRangeIsRefused(DatapointType dpt, object value)
        {
            dynamic d = dpt;
            // As in the round trip, the overload is chosen from the runtime type of the value.
            Assert.False(d.SetValue((dynamic)value));
        }

        [Fact]
        public void ValueInsideTheLimitsIsTaken()
        {
            // 17.0 is taken where 30.0 was refused above, and a TempFlowDem of 55 where 700000 was
            // refused, so the refusals come from range checks and not from the types as a whole.
            Assert.True(new DPTValueTemp().SetValue(17.0));
            Assert.True(new DPTTempFlowWaterDemAbs().SetValue(new DPTTempFlowWaterDemAbsType { TempFlowDem = 55 }));
            Assert.True(new DPTSpecHeatProd().SetValue(new DPTSpecHeatProdType { BstageLimit = 7, BurnerType = BurnerTypeValue.TwoStage }));
            Assert.True(new DPTTempHVACAbsNext().SetValue(new DPTTempHVACAbsNextType { DelayTime = 2500, Temp = 21 }));
        }

        [Fact]
        public void EightBitModeIsSentInItsOwnByte()
        {
            var mode = new DPTSSSBMode();
            mode.SetValue(DPTSSSBModeValues.TwoPush);
            // TwoPush is written as 4 in a byte of its own after the leading 0.
            Assert.Equal(new byte[] { 0, 4 }, mode.GetData());
        }

        /// <summary>
        /// The payload is the leading 0, two value bytes, a demand byte and a status byte, and
        /// HandleTelegram must accept all five.
        /// </summary>
        [Fact]
        public void StatusByteAfterTheFloatAndDemandIsRead()
        {
            // 18 * 19 = 342 = 0x0156, demand 1, no flags.
            Assert.True(new DPTPowerFlowWaterDemCPM().HandleTelegram(new byte[] { 0, 0x01, 0x56, 0x01, 0x00 }));
        }

        [Fact]
        public void AllOnesOnTheBusIsTheInvalidValue()
        {
            var dpt = new DPTValue2Count();
            // 0xFFFF in the two value bytes marks the value invalid.
            Assert.True(dpt.HandleTelegram(new byte[] { 0, 0xFF, 0xFF }));
            Assert.True(dpt.IsInvalidValue);
            // 0xFED4 is -300 as a signed 16-bit number; a valid value clears the flag again, so
            // IsInvalidValue follows the latest telegram.
            Assert.True(dpt.HandleTelegram(new byte[] { 0, 0xFE, 0xD4 }));
            Assert.False(dpt.IsInvalidValue);
        }

        /// <summary>
        /// Each payload is shorter than what the type itself sends, down to an empty array for
        /// dimming.
        /// </summary>
        public static IEnumerable<object[]> ShortPayloads => new[]
        {
            new object[] { new DPTValueWsp(), new byte[] { 0, 0x0C } },
            new object[] { new DPTDate(), new byte[] { 0, 1, 1 } },
            new object[] { new DPTSunIntensityZ(), new byte[] { 0, 1, 2 } },
            new object[] { new DPTVolumeLiterZ(), new byte[] { 0, 1, 2, 3 } },
            new object[] { new DPTControlDimming(), new byte[0] },
        };

        [Theory]
        [MemberData(nameof(ShortPayloads))]
        public void ShortPayloadIsRefusedAndTheValueKept(DatapointType dpt, byte[] payload)
        {
            // Taken before the failed decode so the test can check that the refused payload
            // changed no field.
            var before = dpt.GetData();
            Assert.False(dpt.HandleTelegram(payload));
            // Equal bytes afterwards require a decoder to check the length before it writes any
            // part of the value.
            Assert.Equal(before, dpt.GetData());
        }

        // Bytes laid out as the KNX datapoint standard gives them; each type must send and read them back.
        public static IEnumerable<object[]> StandardBytes => new[]
        {
            new object[] { "DPTStatusBOC", new DPTStatusBOCType { TempBoiler = 18, PrelBurner = 2, NoHeatAvailable = true, StatusBurnerStage1Enable = EnableDisableValue.Enable, StatusBurnerStage2Enable = EnableDisableValue.Enable, ReqNextStage = true }, "00-00-12-02-01-E0" },
            new object[] { "DPTStatusCC", new DPTStatusCCType { TempChiller = 19, PrelChiller = 1, Status = true, OffPerm = true, ReqNextStage = true, ReducedAvailability = true }, "00-01-69-01-00-B4" },
            new object[] { "DPTStatusAct", new DPTStatusActType { ActPos = 2, ValveKick = ActiveValues.Active, SynchronizationMode = ActiveValues.Active }, "00-02-18" },
            new object[] { "DPTStatusBUC", new DPTStatusBUCType { PrelBurner = 1, Fault = true }, "00-01-02" },
            new object[] { "DPTValueDemBOC", new DPTValueDemBOCType { RelBurnerDem = 2, Stage1Control = true, Stage2Control = true }, "00-02-03" },
            new object[] { "DPTHVACModeMDTCustom", new DPTHVACModeMDTCustomType { HvacMode = DPTHVACContrModeValues.Heat, IsHeating = true, IsAlarmOn = true }, "00-A1" },
            new object[] { "DPTForceSign", new DPTForceSignType { ForceRequest = true, DHWNorm = true, RoomHMax = true }, "00-91" },
            new object[] { "DPTForceSignCool", new DPTForceSignCoolType { ForceRequest = true }, "00-01" },
            new object[] { "DPTFuelTypeSet", new DPTFuelTypeSetType { Oil = true, SolidState = true }, "00-05" },
            new object[] { "DPTStatusRHC", new DPTStatusRHCType { StatusMorningBoost = true, SummerMode = true }, "00-90" },
            new object[] { "DPTStatusRCC", new DPTStatusRCCType { Fault = true }, "00-01" },
            new object[] { "DPTStatusAHU", new DPTStatusAHUType { Fault = true, Heat = true, Cool = true }, "00-0D" },
            new object[] { "DPTStatusMode3", new DPTStatusMode3Type { StatusA = StatusModeStatus.Set, StatusC = StatusModeStatus.Set, StatusE = StatusModeStatus.Set, Mode = StatusModeMode.Mode1 }, "00-52" },
            new object[] { "DPTDALIDiagnostics", new DPTDALIDiagnosticsType { DeviceAddress = 5, LampFailure = ErrorIndication.Error }, "00-45" },
            new object[] { "DPTDALIFadeTime", new DPTDALIFadeTimeType { Value = 4 }, "00-06" },
            new object[] { "DPTBinaryValueZ", new DPTB1Z8Type<DPTBinaryValueValues>(true) { Value = DPTBinaryValueValues.High }, "00-01-00" },
            new object[] { "DPTTimePeriodMinZ", new DPTU16Z8Type(true) { Value = 3 }, "00-00-03-00" },
            new object[] { "DPTTimePeriodSec", 3.0, "00-00-03" },
            new object[] { "DPTValue2Count", -300.0, "00-FE-D4" },
            new object[] { "DPTAccessData", new DPTAccessDataType { D6 = 1, D5 = 2, D4 = 3, D3 = 4, D2 = 5, D1 = 6, Index = 7 }, "00-12-34-56-07" },
            new object[] { "DPTEnergyDemWater", new DPTEnergyDemWaterType { EnergyDem = 40, ContrModeAct = ContrModeActValues.Heat }, "00-28-01" },
            new object[] { "DPTEnergyDemAir", new DPTEnergyDemAirType { EnergyDem = 50, ContrModeAct = ContrModeActValues.Heat, HVACEmergMode = DPTHVACEmergModeValues.EmergPressure }, "00-32-01-01" },
            new object[] { "DPTTempFlowWaterDemAbs", new DPTTempFlowWaterDemAbsType { TempFlowDem = 55.3f, MinTempLimit = true, DHWReq = true, VentReq = true }, "00-02-29-00-B0" },
            new object[] { "DPTTempHVACAbsNext", new DPTTempHVACAbsNextType { DelayTime = 3, Temp = 21.5f }, "00-00-03-04-33" },
            new object[] { "DPTSpecHeatProd", new DPTSpecHeatProdType { Pnom = 1000, BstageLimit = 1, BurnerType = BurnerTypeValue.TwoStage, Gas = true, SolidState = true }, "00-03-E8-01-02-06" },
            new object[] { "DPTSerNum", new DPTSerNumType { ManufacturerCode = 0xC5, IncrementedNumber = 0x01020304 }, "00-00-C5-01-02-03-04" },
            new object[] { "DPTTempSupplyAirSetpSet", new DPTTempSupplyAirSetpSetType { TempSetpCooling = 24.5f, TempSetpHeating = 20, ContrModeAct = ContrModeActValues.Heat, HVACEmergMode = DPTHVACEmergModeValues.EmergPressure }, "00-00-F5-00-C8-01-01" },
            new object[] { "DPTLightActuatorErrorInfo", new DPTLightActuatorErrorInfoType { DefectiveLoad = true, LampFailure = true }, "00-60" },
            new object[] { "DPTTempRoomDemAbs", new DPTTempRoomDemAbsType { ShiftLoadPriority = true, EmergDem = true }, "00-00-00-0C" },
            new object[] { "DPTStatusHPM", new DPTStatusHPMType { NoHeatAvailable = true }, "00-00-00-10" },
            new object[] { "DPTMBusAddress", new DPTMBusAddressType { ManufactID = 0x1234, IdentificationNumber = 0x01020304, Version = 7, Medium = Medium.Oil }, "00-12-34-01-02-03-04-07-01" },
        };

        /// <summary>
        /// Worked examples from the rows: DPTSerNum sends manufacturer code 0xC5 as 00-C5 and
        /// 0x01020304 as 01-02-03-04, high byte first; DPTAccessData packs digits 1 to 6 two to a
        /// byte as 12-34-56 before index 7; DPTSpecHeatProd sends Pnom 1000 as 03-E8.
        /// </summary>
        [Theory]
        [MemberData(nameof(StandardBytes))]
        public void TypeSendsItsStandardBytesAndReadsThemBack(string type, object value, string bytes)
        {
            // The type is looked up by name in the assembly that defines DatapointType; a misspelt
            // name gives null, and the CreateInstance call below then throws.
            var dptType = typeof(DatapointType).Assembly.GetType("TaldaLor.API.Model.DatapointTypes." + type);
            dynamic sender = Activator.CreateInstance(dptType, true);
            Assert.True(sender.SetValue((dynamic)value));
            // BitConverter.ToString writes upper-case hex pairs joined by dashes, the form of the
            // expected strings.
            Assert.Equal(bytes, BitConverter.ToString(sender.GetData()));
            var receiver = (DatapointType)Activator.CreateInstance(dptType, true);
            Assert.True(receiver.HandleTelegram(sender.GetData()));
            // The receiver must send the same bytes it was given, so every field that reaches the
            // bus is decoded, not only the ones the test set.
            Assert.Equal(bytes, BitConverter.ToString(receiver.GetData()));
        }

        [Fact]
        public void ColourAndSceneTypesHaveTheirOwnIds()
        {
            var groups = new[]
            {
                new DatapointType[] { new DPTColourRGB(), new DPTColourRGBW(), new DPTRelativeControlRGB(), new DPTRelativeControlRGBW() },
                new DatapointType[] { new DPTSceneNumber(), new DPTSceneInfo(), new DPTSceneControl(), new DPTSceneConfig(), new DPTSceneAB() }
            };
            // Within each group every type must report a different ID: the count of distinct IDs
            // must equal the number of types.
            foreach (var types in groups)
                Assert.Equal(types.Length, types.Select(t => t.ID).Distinct().Count());
        }

        [Fact]
        public void DatapointCreatesTypeWithNonPublicParameterlessConstructor()
        {
            // Datapoint builds its type from a Type object, and DPTHVACModeZ is the case with a
            // non-public parameterless constructor.
            var datapoint = new Datapoint("Mode", typeof(DPTHVACModeZ));
            Assert.IsType<DPTHVACModeZ>(datapoint.DatapointType);
        }
    }
}
