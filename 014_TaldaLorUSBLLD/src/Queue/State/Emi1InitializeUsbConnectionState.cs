/*
 * Initializes an EMI1 USB connection by resetting the interface and then reading four values from
 * BCU memory one after another: mask type, PEI type, address table start and individual address.
 * Each GetProperty response triggers the request for the next value, so only one request is in
 * flight at a time. If any value differs from the expected bytes, or an unexpected message or
 * exception arrives, the state finishes with InitializeUsbConnectionFailedState. When the
 * individual address is read, it is stored and control passes to Emi1DataLinkLayerModeState.
 */
using System;
using System.Linq;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Driver.BCU;
using TaldaLor.Interface.Driver.Emi1;
using TaldaLor.USB.LLD.Commands;
using TaldaLor.USB.LLD.Indications;
using TaldaLor.USB.LLD.ProtocolCommon;
using TaldaLor.USB.LLD.Queue.State.Enum;

namespace TaldaLor.USB.LLD.Queue.State
{
	internal class Emi1InitializeUsbConnectionState : BaseState
	{
		private static readonly LogManagerFactory Logger = LogManager.GetLogger<Emi1InitializeUsbConnectionState>();
        /// <summary>
        /// Set to an empty address on Start and replaced only when the individual address response
        /// arrives, so after a failure it still holds the empty value.
        /// </summary>
        internal IndividualAddress CurrentIndividualAddress { get; private set; }

		/// <summary>
		/// Expected raw bytes for each check. Each array's length matches the Length of its request
		/// (2, 1 and 1), so SequenceEqual can match only when exactly that many bytes come back.
		/// </summary>
		private static byte[] MaskType = new byte[] { 0x00, 0x12 };
		private static byte[] PeiType = new byte[] { 0x01 };
        private static byte[] AddressTableStart = new byte[] { 0x00 };
 
		internal override OperationMode GetOperationMode() => OperationMode.Both;

		internal override void Start()
		{
			CurrentIndividualAddress = new IndividualAddress();
			// The reset is the first step; its ResetSystemStateIndication starts the chain of
			// memory reads.
			EnqueueCommand(new ResetSystemStateCommand(UsbEmi.Emi1));
		}

		internal override void HandleIndication(BaseIndication indication)
		{
			try
			{
				// Bus data frames that arrive during initialization are logged and ignored rather
				// than failing the connection.
				if (indication is LDataIndication)
				{
					Logger.Info("Unknown Indication received: {0}", indication);
					return;
				}

				if (indication is ResetSystemStateIndication)
				{
					// The reset command is finalized before the mask type request is enqueued.
					FinalizeCommand(typeof(ResetSystemStateCommand));

					var request = new Emi1PcGetValueRequest
					{
						Address = BcuMemoryMap.MaskType,
						Length = 0x02
					};

					EnqueueCommand(new GetPropertyCommand(UsbEmi.Emi1, request.Encode()));
					return;
				}

				if (indication is GetPropertyIndication gpIndication)
				{
					// Decoding happens before finalizing. If decoding throws, the catch block
					// moves to the failed state.
					var gpConfirm = Emi1PcGetValueConfirm.Decode(gpIndication.Data);
					var address = gpConfirm.Address;
					// The handlers below may enqueue the next GetPropertyCommand, so the current
					// one is finalized first.
					FinalizeCommand(typeof(GetPropertyCommand));
					switch (address)
					{
						// Addresses at or below AddressTableStart are dispatched by the inner
						// switch. Any other address there that is not one of the three known ones
						// fails the initialization.
						case var value when value <= BcuMemoryMap.AddressTableStart:
							{
								switch (address)
								{
									case BcuMemoryMap.MaskType:
										{
											HandleMaskTypeResponse(gpConfirm);
											return;
										}
									case BcuMemoryMap.PeiType:
										{
											HandlePeiTypeResponse(gpConfirm);
											return;
										}
									case BcuMemoryMap.AddressTableStart:
										{
											HandleAddressTableStartResponse(gpConfirm);
											return;
										}
									default:
										{
											Logger.Warn("Unexpected GetProperty response from memory address: {0}", gpConfirm.Address);
											DoStateExecutionFinishedEvent(new InitializeUsbConnectionFailedState());
											break;
										}
								}
								break;
							}
						// This is the last read in the chain; its handler ends the state
						// successfully.
						case BcuMemoryMap.IndividualAddress:
							{
								HandleIndividualAddressResponse(gpConfirm);
								return;
							}
						default:
							{
								Logger.Warn("Unexpected GetProperty response from memory address: {0}", gpConfirm.Address);
								DoStateExecutionFinishedEvent(new InitializeUsbConnectionFailedState());
								break;
							}
					}

					return;
				}

				// Any other indication type, such as a late reset confirmation, aborts the
				// initialization.
				Logger.Warn("Unforseen incoming message or state to handle. Indcation:{0}", indication);
				DoStateExecutionFinishedEvent(new InitializeUsbConnectionFailedState());
			}
			catch (Exception ex)
			{
				Logger.Error("An unexpected error occured while handling your incoming message. Indication: {1}. Exception: {0}", ex, indication);
				// Any exception during handling ends the state in the failed state.
				DoStateExecutionFinishedEvent(new InitializeUsbConnectionFailedState());
			}
		}

		/// <summary>
		/// Handles a Mask Type of EMI.
		/// </summary>
		/// <param name="getPropertyConfirm">The EMI1 GetPropertyConfirm containing the MaskType</param>
		private void HandleMaskTypeResponse(Emi1PcGetValueConfirm getPropertyConfirm)
		{
			// The mask type must equal MaskType exactly. Only then is the 1-byte PEI type read.
			if (getPropertyConfirm.Data.SequenceEqual(MaskType))
			{
				var argument = new Emi1PcGetValueRequest
				{
					Address = BcuMemoryMap.PeiType,
					Length = 0x01
				};

				EnqueueCommand(new GetPropertyCommand(UsbEmi.Emi1, argument.Encode()));
				return;
			}

			Logger.Warn("EMI1 Mask Type is not EMI1, Meaning the Mask Type is not supported via LDataFrames, please look for another MASK TYPE!");
			DoStateExecutionFinishedEvent(new InitializeUsbConnectionFailedState());
			return;
		}

		/// <summary>
		/// Handles a Pei Type of EMI.
		/// </summary>
		/// <param name="getPropertyConfirm">The EMI1 GetPropertyConfirm containing the PeiType</param>
		private void HandlePeiTypeResponse(Emi1PcGetValueConfirm getPropertyConfirm)
		{
			// When the PEI type matches, the 1-byte address table start is read next.
			if (getPropertyConfirm.Data.SequenceEqual(PeiType))
			{
				var argument = new Emi1PcGetValueRequest
				{
					Address = BcuMemoryMap.AddressTableStart,
					Length = 0x01
				};

				EnqueueCommand(new GetPropertyCommand(UsbEmi.Emi1, argument.Encode()));
				return;
			}

			Logger.Warn("EMI1 Pei Type is not EMI1, Meaning the Mask Type is not supported via LDataFrames, please look for another USB device!");
			DoStateExecutionFinishedEvent(new InitializeUsbConnectionFailedState());
			return;
		}

		/// <summary>
		/// Handles a Address Table Start of EMI.
		/// </summary>
		/// <param name="getPropertyConfirm">The EMI1 GetPropertyConfirm containing the AddressTable</param>
		private void HandleAddressTableStartResponse(Emi1PcGetValueConfirm getPropertyConfirm)
		{
			// When the address table start matches, the 2-byte individual address is read next.
			if (getPropertyConfirm.Data.SequenceEqual(AddressTableStart))
			{
				var request = new Emi1PcGetValueRequest
				{
					Address = BcuMemoryMap.IndividualAddress,
					Length = 0x02
				};

				EnqueueCommand(new GetPropertyCommand(UsbEmi.Emi1, request.Encode()));
				return;
			}

			Logger.Warn("EMI1 AddressTableStart got unexpected response.");
			DoStateExecutionFinishedEvent(new InitializeUsbConnectionFailedState());
			return;
		}

		private void HandleIndividualAddressResponse(Emi1PcGetValueConfirm getPropertyConfirm)
		{
			// The 2 bytes read at BcuMemoryMap.IndividualAddress are parsed and stored before the
			// switch, so the next state can read CurrentIndividualAddress.
			CurrentIndividualAddress = IndividualAddress.Parse(getPropertyConfirm.Data);
			Logger.Info("Individual address received, switching to data link layer mode.");
				  DoStateExecutionFinishedEvent(new Emi1DataLinkLayerModeState());
		}
	}
}
