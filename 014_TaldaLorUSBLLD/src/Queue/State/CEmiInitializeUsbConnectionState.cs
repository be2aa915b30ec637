/*
 * Drives a USB interface in cEMI mode through its start-up handshake as a chain of command and
 * indication round trips, where each handled indication enqueues the next property read or write.
 * The sequence is: reset, write CEmiServer property 52 with a zero byte, read it back, read device
 * object properties 57 and 58 to build the individual address, read server property 51 for the
 * medium type, read device property 12 for the manufacturer id, then reset again. The second reset
 * indication finds a nonzero medium type or manufacturer id and hands over to
 * CEmiDataLinkLayerModeState. An unexpected indication, object type or property id, or an
 * exception, ends the state with InitializeUsbConnectionFailedState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Driver.CEmi;
using TaldaLor.Interface.Driver.CEmi.Message;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.USB.LLD.Commands;
using TaldaLor.USB.LLD.Indications;
using TaldaLor.USB.LLD.ProtocolCommon;
using TaldaLor.USB.LLD.Queue.State.Enum;

namespace TaldaLor.USB.LLD.Queue.State
{
  /// <summary>
  /// Values gathered during the handshake build up in the fields and properties below across many
  /// HandleIndication calls, so the order in which indications arrive matters.
  /// </summary>
  internal class CEmiInitializeUsbConnectionState : BaseState
  {
    private static readonly LogManagerFactory _logger;
    private static byte[] emiSettingRequestForCemiServer;
    private static byte[] emiSettingRequestCemiServerObject;
    private static byte[] emiSettingRequestDeviceObject;
    /// <summary>
    /// Set from device object property 57 and combined with DeviceAddress once property 58 arrives.
    /// </summary>
    internal byte SubnetAddress;
    internal byte DeviceAddress;
    internal IndividualAddress IndividualAddress { get; private set; }
    internal CEmiServerMediumType MediumType { get; private set; }
    internal ushort ManufacturerId { get; private set; }

    internal override OperationMode GetOperationMode() => OperationMode.Undefined;

    internal override void Start()
    {
      // Clearing these matters because HandleResetSystemStateIndication treats a zero MediumType
      // and ManufacturerId as the sign of the first reset.
      this.IndividualAddress = new IndividualAddress();
      this.ManufacturerId = (ushort) 0;
      this.SubnetAddress = 0;
      this.DeviceAddress = 0;
      this.MediumType = (CEmiServerMediumType) 0;
      this.EnqueueCommand((BaseCommand) new ResetSystemStateCommand(UsbEmi.CEmi));
    }

    internal override void HandleIndication(BaseIndication indication)
    {
      try
      {
        // Each case matches one reply type; only the reset, get and set replies move the handshake
        // forward.
        switch (indication)
        {
          case BusConnectionStatusIndication connectionStatusIndication:
            this.DoKnxCableStateChangedEvent(connectionStatusIndication.KnxCableState);
            break;
          // Bus frames arriving this early are logged and dropped without leaving the state.
          case LDataIndication _:
            CEmiInitializeUsbConnectionState._logger.Info<BaseIndication>("Recieved LDataIndication message before bus attached: {indication}", indication);
            break;
          case ResetSystemStateIndication _:
            this.FinalizeCommand(typeof (ResetSystemStateCommand));
            this.HandleResetSystemStateIndication();
            break;
          case GetPropertyIndication getPropertyIndication:
            this.HandleGetPropertyIndication(getPropertyIndication);
            this.FinalizeCommand(typeof (GetPropertyCommand));
            break;
          case SetPropertyIndication setPropertyIndication:
            this.HandleSetPropertyindication(setPropertyIndication);
            this.FinalizeCommand(typeof (SetPropertyCommand));
            break;
          default:
            CEmiInitializeUsbConnectionState._logger.Warn<BaseIndication>("Received unexpected or invalid indication data before bus attached: {indication}", indication);
            // Any other indication type aborts the whole initialization.
            this.DoStateExecutionFinishedEvent((BaseState) new InitializeUsbConnectionFailedState());
            break;
        }
      }
      catch (Exception ex)
      {
        // Exceptions also end in the failed state, for example an IndexOutOfRangeException when a
        // confirm's Data is shorter than the one or two bytes the handlers index.
        this.DoStateExecutionFinishedEvent((BaseState) new InitializeUsbConnectionFailedState());
        CEmiInitializeUsbConnectionState._logger.Error<BaseIndication>("Failed to process {Indication}", ex, indication);
      }
    }

    private void HandleResetSystemStateIndication()
    {
      // Tells the first reset from the closing one: after Start both values are zero, and after
      // the property 12 read at least one is usually set. If the device really reports medium type
      // 0 and manufacturer 0, the write of property 52 and the reads that follow run again.
      if (this.MediumType == (CEmiServerMediumType) 0 && this.ManufacturerId == (ushort) 0)
      {
        // Writes one element at start index 1 of CEmiServer instance 1, property 52, with the
        // single byte 0; its SetPropertyIndication triggers a read-back of the same property.
        this.EnqueueCommand((BaseCommand) new SetPropertyCommand(UsbEmi.CEmi, new CEmiPropertyWriteRequest(CEmiObjectType.CEmiServer, (byte) 1, (byte) 52, 1, 1, new byte[1]).Encode(), true));
      }
      else
      {
        this.DoStateExecutionFinishedEvent((BaseState) new CEmiDataLinkLayerModeState());
      }
    }

    private void HandleGetPropertyIndication(GetPropertyIndication gpIndication)
    {
      CEmiPropertyReadConfirm emiPropertyReadConfirm = CEmiPropertyReadConfirm.Decode(gpIndication.Data);
      CEmiObjectType objectType = emiPropertyReadConfirm.ObjectType;
      if (objectType == CEmiObjectType.DeviceObject)
      {
        this.HandleGetPropertyIndicationDeviceObject(emiPropertyReadConfirm);
      }
      else if (objectType == CEmiObjectType.CEmiServer)
      {
        this.HandleGetPropertyIndicationCEMIServerObject(emiPropertyReadConfirm);
      }
      else
      {
        CEmiInitializeUsbConnectionState._logger.Warn<CEmiObjectType>("Unknown object type received: {ObjectType}", emiPropertyReadConfirm.ObjectType);
        this.DoStateExecutionFinishedEvent((BaseState) new InitializeUsbConnectionFailedState());
      }
    }

    private void HandleGetPropertyIndicationDeviceObject(CEmiPropertyReadConfirm gpResponse)
    {
      // Only the first data byte is used for each half of the address.
      if (gpResponse.PropertyId == (byte) 57)
        this.SubnetAddress = gpResponse.Data[0];
      else if (gpResponse.PropertyId == (byte) 58)
      {
        // Relies on property 57 having been handled already; the two reads are enqueued 57 first,
        // and if 58 came back first SubnetAddress would still be 0.
        this.DeviceAddress = gpResponse.Data[0];
        this.EnqueueCommand((BaseCommand) new GetPropertyCommand(UsbEmi.CEmi, new CEmiPropertyReadRequest(CEmiObjectType.CEmiServer, (byte) 1, (byte) 51, 1, 1).Encode()));
        byte[] numArray = new byte[2];
        numArray[0] = this.SubnetAddress;
        numArray[1] = this.DeviceAddress;
        // For example, subnet 0x11 and device 0x05 give the byte pair {0x11, 0x05}.
        this.IndividualAddress = IndividualAddress.Parse(numArray);
      }
      else if (gpResponse.PropertyId == (byte) 12)
      {
        this.ManufacturerId = TaldaLor.Interface.Extensions.DecodeUInt16(gpResponse.Data, 0);
        // This second reset brings the handshake back to HandleResetSystemStateIndication, which
        // now moves on to the next state.
        this.EnqueueCommand((BaseCommand) new ResetSystemStateCommand(UsbEmi.CEmi));
      }
      else
      {
        CEmiInitializeUsbConnectionState._logger.Warn<byte>("Unknown device object property id requested: {ResponsePropertyId}", gpResponse.PropertyId);
        this.DoStateExecutionFinishedEvent((BaseState) new InitializeUsbConnectionFailedState());
      }
    }

    private void HandleGetPropertyIndicationCEMIServerObject(CEmiPropertyReadConfirm gpResponse)
    {
      if (gpResponse.PropertyId == (byte) 52)
      {
        // The read-back must be exactly one zero byte: {0x00} passes, while {0x01} or {0x00, 0x00}
        // fails and is logged in hex, such as "01".
        if (gpResponse.Data.SequenceEqual<byte>((IEnumerable<byte>) new byte[1]))
        {
          // The order of these two reads sets the order in which the device object handler sees
          // them.
          this.EnqueueCommand((BaseCommand) new GetPropertyCommand(UsbEmi.CEmi, new CEmiPropertyReadRequest(CEmiObjectType.DeviceObject, (byte) 1, (byte) 57, 1, 1).Encode()));
          this.EnqueueCommand((BaseCommand) new GetPropertyCommand(UsbEmi.CEmi, new CEmiPropertyReadRequest(CEmiObjectType.DeviceObject, (byte) 1, (byte) 58, 1, 1).Encode()));
        }
        else
        {
          CEmiInitializeUsbConnectionState._logger.Warn<string>("CEMI Server: Unexpected value for EMI_SERIAL: {Serial}", BitConverter.ToString(gpResponse.Data));
          this.DoStateExecutionFinishedEvent((BaseState) new InitializeUsbConnectionFailedState());
        }
      }
      else if (gpResponse.PropertyId == (byte) 51)
      {
        // The medium type read leads straight into the manufacturer id read.
        this.MediumType = this.GetMediumType(gpResponse);
        this.EnqueueCommand((BaseCommand) new GetPropertyCommand(UsbEmi.CEmi, new CEmiPropertyReadRequest(CEmiObjectType.DeviceObject, (byte) 1, (byte) 12, 1, 1).Encode()));
      }
      else
      {
        CEmiInitializeUsbConnectionState._logger.Warn<byte>("Unknown cemi server object property id requested: {ResponsePropertyId}", gpResponse.PropertyId);
        this.DoStateExecutionFinishedEvent((BaseState) new InitializeUsbConnectionFailedState());
      }
    }

    private void HandleSetPropertyindication(SetPropertyIndication spIndication)
    {
      CEmiPropertyWriteConfirm emiPropertyWriteConfirm = CEmiPropertyWriteConfirm.Decode(spIndication.Data);
      CEmiObjectType objectType = emiPropertyWriteConfirm.ObjectType;
      if (objectType == CEmiObjectType.CEmiServer)
      {
        // The only write this state sends is property 52, so its confirmation is the only one
        // accepted.
        if (emiPropertyWriteConfirm.PropertyId == (byte) 52)
        {
          this.EnqueueCommand((BaseCommand) new GetPropertyCommand(UsbEmi.CEmi, new CEmiPropertyReadRequest(CEmiObjectType.CEmiServer, (byte) 1, (byte) 52, 1, 1).Encode()));
          return;
        }
        CEmiInitializeUsbConnectionState._logger.Warn<CEmiObjectType>("Unknown object type received: {ObjectType}", emiPropertyWriteConfirm.ObjectType);
        this.DoStateExecutionFinishedEvent((BaseState) new InitializeUsbConnectionFailedState());
        return;
      }
      // A write confirmation for any object other than the CEmiServer also aborts.
      CEmiInitializeUsbConnectionState._logger.Warn<CEmiObjectType>("Active SetProperty request object type : {ObjectType}", emiPropertyWriteConfirm.ObjectType);
      this.DoStateExecutionFinishedEvent((BaseState) new InitializeUsbConnectionFailedState());
    }

    private CEmiServerMediumType GetMediumType(CEmiPropertyReadConfirm gpResponse)
    {
      // Data[0] is the high byte and Data[1] the low byte: {0x01, 0x00} gives 256 and {0x00, 0x02}
      // gives 2.
      return (CEmiServerMediumType) (gpResponse.Data[0] << 8 | (int) gpResponse.Data[1]);
    }

    /// <summary>
    /// Creates the class logger and fills the three static byte arrays once per process.
    /// </summary>
    static CEmiInitializeUsbConnectionState()
    {
      CEmiInitializeUsbConnectionState._logger = LogManager.GetLogger<CEmiInitializeUsbConnectionState>();
      CEmiInitializeUsbConnectionState.emiSettingRequestCemiServerObject = new byte[1];
      CEmiInitializeUsbConnectionState.emiSettingRequestCemiServerObject[0] = (byte) 1;
      CEmiInitializeUsbConnectionState.emiSettingRequestForCemiServer = new byte[2];
      CEmiInitializeUsbConnectionState.emiSettingRequestForCemiServer[1] = 5;
      CEmiInitializeUsbConnectionState.emiSettingRequestDeviceObject = new byte[1];
    }
  }
}
