using System;
using System.Collections.Generic;
using System.Linq;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Driver.CEmi.Message;
using TaldaLor.Interface.Driver.PID;
using TaldaLor.Interface.Messages;

namespace TaldaLor.Interface.Driver.CEmi {
    public class CEmiTelegramHandler {
        private static readonly LogManagerFactory log = LogManager.GetLogger<CEmiTelegramHandler>();

        /// <summary>
        ///     Implements EncodeTDataMessageMethod according to specifications 03_06_03 EMI_IMI 1.2 AS chapter 5.2.2 to encode
        ///     the data for the setProperty request.
        /// </summary>
        /// <param name="messageCode"></param>
        /// <param name="applicationLayerControlField"></param>
        /// <param name="objectIndex"></param>
        /// <param name="propertyID"></param>
        /// <param name="numberOfElements"></param>
        /// <param name="startIndex"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static byte[] EncodeTDataMessage(CEmiMessageCode messageCode, byte[] applicationLayerControlField, byte objectIndex,
            byte propertyID, int numberOfElements, int startIndex, byte[] value) {
            // The buffer is 24 bytes plus the value, while the fields written below fill only 13
            // plus the value; trailing bytes stay zero.
            var message = new byte[24 + value.Length];
            var messageCounter = 0;

            //Messagecode 1 Octet
            message[messageCounter] = (byte)messageCode;
            messageCounter++;

            //Additional Information Length 1 Octet
            message[messageCounter] = 0x00;
            messageCounter++;

            //Leave control fields and addresses empty
            messageCounter += 6;

            //Length 1 Octet                                                    
            message[messageCounter] = (byte)(17 + value.Length);
            messageCounter++;

            //Application Layer Control Field 2 Octet
            Array.Copy(applicationLayerControlField, 0, message, messageCounter, applicationLayerControlField.Length);
            messageCounter += applicationLayerControlField.Length;

            //Object Index 1 Octet
            message[messageCounter] = objectIndex;
            messageCounter++;

            //PropertyID 1 Octet
            message[messageCounter] = propertyID;
            messageCounter++;

            //Number of elements and start index 2 Octet
            var data = CEmiHelper.EncodeNumberOfElementsAndStartIndex(numberOfElements, startIndex);
            Array.Copy(data, 0, message, messageCounter, data.Length);
            messageCounter += data.Length;

            //Add Value when necessary
            Array.Copy(value, 0, message, messageCounter, value.Length);
            messageCounter += value.Length;

            return message;
        }

        public static CEmiMessageCode GetMessageCode(byte[] message) {

            var responseStatus = CEmiMessageCode.Unknown;
            if (message.Length == 0) {
                return responseStatus;
            }

            // Enum.IsDefined needs a value of the enum's underlying type, so passing the raw byte
            // only works while CEmiMessageCode is byte-based; any unknown code yields Unknown
            // rather than an arbitrary cast.
            if (Enum.IsDefined(typeof(CEmiMessageCode), message[0])) {
                responseStatus = (CEmiMessageCode)message[0];
            } else {
                log.Info("MessageCode der empfangenen Nachricht: {0} nicht bekannt", message[0]);
            }

            return responseStatus;
        }

        /// <summary>
        ///     Get the propertyid from a telegram which is a ReadPropertyConfirm message from an interfaceobject
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static CEmiProperty GetInterfaceObjectProperty(byte[] message) {
            // Eight bytes are needed because the property id is read at index 7 and the object
            // type at index 2.
            if (message.Length < 8) {
                return 0;
            }

            var objectType = DecodeObjectType(message);

            if (objectType == CEmiObjectType.DeviceObject) {
                return GetPropertyID_DeviceObject(message);
            } else if (objectType == CEmiObjectType.InterfaceObject) {
                return GetPropertyID_KNXnetIPParameterObject(message);
            }

            // Object types other than the device and KNXnet/IP parameter objects give 0, which
            // callers must treat as "no property".
            return 0;
        }

        /// <summary>
        ///     Get the numberofelements from a telegram which is a ReadPropertyConfirm message from an interfaceobject
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static int GetNumberOfElements(byte[] message) {
            var numberOfElements = 0;
            
            // Replies shorter than 20 bytes cannot hold bytes 17 to 19, so 0 is returned rather
            // than indexing past the end.
            if (message.Length < 20) {
                return numberOfElements;
            }

            if (message[17] == 0xF0) {
                // Used only when byte 17 is exactly 0xF0; its top bit is then 1, so the result is
                // 4096 plus bits 7..5 of byte 18 shifted up by 8 plus byte 19. Example: 0xF0,
                // 0x20, 0x05 gives 4096 | 256 | 5 = 4357.
                numberOfElements = (message[17] >> 7 & 0b0000_0001) << 12 | (message[18] >> 5 & 0b0000_0111) << 8 | message[19];
            } else if (message[17] == 0xFF && message.Length > 21) {
                numberOfElements = message[21];
            }

            return numberOfElements;
        }

        /// <summary>
        ///     Get the startindex from a telegram which is a ReadPropertyConfirm message from an interfaceobject
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static int GetStartIndex(byte[] message) {
            var startindex = 0;

            if (message.Length < 20) {
                return startindex;
            }

            // Matches every byte whose low nibble is 0xE, so 0xFE as well as 0x0E; the 0xFF branch
            // below is therefore only reached when this test fails.
            if ((message[17] & 0b_1111) == 0xE) {
                // The low nibble is always 0xE here, so the result always starts at 0xE000.
                // Example: bytes 0x1E, 0x12, 0x34 give 0xE000 | 0x120 | 0x3 = 0xE123.
                startindex = (message[17] & 0b_1111) << 12 | message[18] << 4 | (message[19] >> 4 & 0b_1111);
            } else if (message[17] == 0xFF && message.Length > 23) {
                // Builds an 8-bit value from the low nibble of byte 22 and the high nibble of byte
                // 23, e.g. 0x05, 0x30 give 0x53.
                startindex = (message[22] & 0b_1111) << 4 | (message[23] >> 4 & 0b_1111);
            }
            
            return startindex;
        }

        /// <summary>
        ///     Get the objectindex from a telegram which is a ReadProperty message from an interfaceobject
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static byte GetTDataObjectIndex(byte[] message) {
            // Frames of 10 bytes or fewer give 0, which cannot be told apart from a real object
            // index of 0.
            return message.Length > 10 ? message[10] : (byte)0;
        }

        /// <summary>
        ///     Get the propertyid from a telegram which is a ReadProperty message from an interfaceobject
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static byte GetTDataInterfaceObjectProperty(byte[] message) {
            // Frames of 23 bytes or fewer give 0, which cannot be told apart from a real property
            // id of 0.
            return message.Length > 23 ? message[23] : (byte)0;
        }

        /// <summary>
        ///     Get the numberofelements of a telegram which is a ReadProperty message from an interfaceobject
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static int GetTDataNumberOfElements(byte[] message) {
            if (message.Length < 27) {
                return 0;
            }

            // Same bit layout as the confirm parser, but read from bytes 24 to 26 of a request
            // frame.
            return (message[24] >> 7 & 0b0000_0001) << 12 | (message[25] >> 5 & 0b0000_0111) << 8 | message[26];
        }

        /// <summary>
        ///     Get the startindex from a telegram which is a ReadProperty message from an interfaceobject.
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static int GetTDataStartIndex(byte[] message) {
            if (message.Length < 27) {
                return 0;
            }

            // Uses all of the low nibble of byte 24, then byte 25, then the high nibble of byte
            // 26. Example: 0x01, 0x23, 0x40 give 0x1234.
            return (message[24] & 0b_1111) << 12 | message[25] << 4 | (message[26] >> 4 & 0b_1111);
        }

        /// <summary>
        ///   Retrieves the individual address from a data (KNX message) e.g. is used to parse the device individual address from Device Object (PID 1210)
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static IndividualAddress GetIndividualAddress(byte[] message) {
            // No length check is made; a frame shorter than 11 bytes passes fewer than two bytes
            // to Parse.
            return IndividualAddress.Parse(message.Skip(9).Take(2).ToArray());
        }

        /// <summary>
        /// Get the addition individual address count from a data (KNX message)
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static int GetAdditionalIndividualAddressCount(byte[] message) {
            var numberOfAdditionalIndividualAddresses = 0;

            // Only a 24-byte reply is accepted. Marker 0x00 reads a big-endian count from bytes 11
            // and 12, 0x01 means exactly one address, 0xFF and any other marker give 0.
            if (message.Length == 24) {
                switch (message[9]) {
                    case 0x00:
                        numberOfAdditionalIndividualAddresses = message[11] << 8 | message[12];
                        break;
                    case 0x01:
                        numberOfAdditionalIndividualAddresses = 1;
                        break;
                    case 0xFF:
                        log.Warn("Number of presettable additional individual addresses invalid: {0}", BitConverter.ToString(message));
                        break;
                }
            } else {
                log.Warn("Number of presettable additional individual addresses invalid: {0}", BitConverter.ToString(message));
            }

            return numberOfAdditionalIndividualAddresses;
        }

        /// <summary>
        /// Get the raw addition individual addresses from a data (KNX message) 
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static List<IndividualAddress> GetAdditionalIndividualAddresses(byte[] message) {
            List<IndividualAddress> additionalIndividualAddresses = new List<IndividualAddress>();

            // Addresses start at byte 9 and take two bytes each; an odd trailing byte yields a
            // one-byte slice for the last Parse.
            var i = 9;
            while (i < message.Length) {
                additionalIndividualAddresses.Add(IndividualAddress.Parse(message.Skip(i).Take(2).ToArray()));
                i += 2;
            }

            return additionalIndividualAddresses;
        }

        public static UInt16 GetRoutingBusyWaitTime(byte[] message) {
            if (message.Length < 11) {
                return 0;
            }

            // Eleven bytes are required so that both bytes at index 9 and 10 are present.
            UInt16 routingBusyWaitTime = message.DecodeUInt16(9);

            return routingBusyWaitTime;
        }

        public static byte[] EncodeLDataConfirmResponse(LDataService lDataService, IndividualAddress sourceAddress) {
            // The message code and source are changed on a copy, so the caller's service is left
            // unaltered.
            var lDataConfirm = lDataService.CreateCopy();
            lDataConfirm.MessageCode = CEmiMessageCode.L_Data_Con;
            lDataConfirm.SourceAddress = sourceAddress;
            byte[] encodedLDataConfirm = lDataConfirm.Encode();
            
            return encodedLDataConfirm;
        }

        /// <summary>
        /// Decode Telegram
        /// </summary>
        /// <param name="lDataService"></param>
        /// <returns></returns>
        public static Telegram LDataServiceToTelegram(LDataService lDataService) {
            Telegram telegram = null;

            try {
                // Bit 7 set (FrameType.Standard) is a standard frame; anything else is Extended.
                telegram = new Telegram {
                    FrameType = lDataService.FrameType == FrameType.Standard ? TelegramFrameType.Standard : TelegramFrameType.Extended,
                    DestinationAddressType = lDataService.DestinationAddressType,
                    SourceAddress = lDataService.SourceAddress,
                    DestinationAddress = lDataService.DestinationAddress,
                    Priority = lDataService.Priority,
                    Repeat = (Repeat)(lDataService.AddressingMode),
                    RoutingCounter = lDataService.HopCount,
                    PayloadLength = lDataService.DataLength,
                };

                TelegramHandler.DecodeTelegramPayload(lDataService.Payload, telegram, 0);
            }
            catch (Exception ex) {
                telegram = null;
                log.Error("Konvertierung fehlgeschalgen. Error: {0}", ex);
            }
            
            return telegram;
        }
        
        /// <summary>
        /// Encode Telegram
        /// </summary>
        /// <param name="telegram"></param>
        /// <param name="messageCode"></param>
        /// <returns></returns>
        public static LDataService TelegramToLDataService(Telegram telegram, CEmiMessageCode messageCode) {
            var lDataService = new LDataService {
                MessageCode = messageCode,
                AdditionalInformationLength = 0x00,
                AdditionalInformation = new byte[0x00],
                FrameType = telegram.FrameType == TelegramFrameType.Standard ? FrameType.Standard : FrameType.Extended,
                RepeatMode = default(RepeatMode),
                AckMode = AckMode.Requested,
                AddressingMode = (AddressingMode)telegram.Repeat,
                ExtendedFrameFormat = LDataExtendedFrameFormat.StandardFrame,
                Priority = telegram.Priority,
                ConfirmFlag = LDataConfirmFlag.NoErrorInformation,
                Payload = TelegramHandler.EncodeTelegramPayload(telegram),
                DestinationAddressType = telegram.DestinationAddressType,
                SourceAddress = telegram.SourceAddress,
                DataLength = (byte)telegram.PayloadLength,
                DestinationAddress = telegram.DestinationAddress,
                HopCount = telegram.RoutingCounter
            };

            return lDataService;
        }
        
        public static byte[] EncodeMaskVersion(CEmiMaskVersion maskVersion) {
            var bytes = new byte[2];

            // High byte first. Example: 0x07B0 encodes as 0x07, 0xB0.
            bytes[0] = (byte)(((int)maskVersion >> 8) & 0xFF);
            bytes[1] = (byte)((int)maskVersion & 0xFF);

            return bytes;
        }
        
        public static byte[] EncodeAddresses(List<IndividualAddress> addresses) {
            // Each address is assumed to encode to two bytes; a longer encoding would overrun the
            // next slot or the end of the array.
            byte[] bytes = new byte[addresses.Count * 2];
            int i = 0;

            while (i < addresses.Count) {
                var address = addresses[i].EncodeAddress();
                Array.Copy(address, 0, bytes, i * 2, address.Length);

                i++;
            }

            return bytes;
        }
        
        /// <summary>
        ///     Get the object type from a telegram which is a ReadPropertyConfirm message from an interfaceobject
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        private static CEmiObjectType DecodeObjectType(byte[] b) {
            // No length check is done here; the caller has already made sure the message holds at
            // least eight bytes.
            var type = (CEmiObjectType)b[2];
            return type;
        }
        
        /// <summary>
        /// Get the propertyid from a telegram which is a ReadPropertyConfirm message from a KNX Net IP parameter interfaceobject 
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static CEmiProperty GetPropertyID_KNXnetIPParameterObject(byte[] message) {
            CEmiProperty propertyId = 0;
            if (message.Length < 8) {
                return propertyId;
            }

            var property = (KNXNetIPParameterPID)message[7];
            
            // The raw byte goes to IsDefined, so this only works while the PID enum is byte-based.
            // An unknown id is logged and gives 0.
            if (!Enum.IsDefined(typeof(KNXNetIPParameterPID), message[7]))
            {
                log.Warn("Given KNXNetIPParameterPID Property {0} in PropertyResponse is unknown to the telegramhandler ", message);
                return propertyId;
            }

            switch (property) {
                case KNXNetIPParameterPID.ROUTING_MULTICAST_ADDRESS:
                    propertyId = CEmiProperty.ROUTING_MULTI_CAST_ADDRESS;
                    break;

                case KNXNetIPParameterPID.KNX_INDIVIDUAL_ADDRESS:
                    propertyId = CEmiProperty.KNX_INDIVIDUAL_ADDRESS;
                    break;

                case KNXNetIPParameterPID.ADDITIONAL_INDIVIDUAL_ADDRESSES:
                    propertyId = CEmiProperty.ADDITIONAL_INDIVIDUAL_ADDRESSES;
                    break;

                // These ids are known but not mapped; they are logged and 0 is returned.
                case KNXNetIPParameterPID.FFAC_KNXNET_IP_PARAMETER_OBJECT_TABLE:
                case KNXNetIPParameterPID.FFAF_KNX_INDIVIDUAL_ADDRESS_MASK:
                    log.Warn("PropertyID of received PropertResponse not implemented in Telegramhandler: {0}", BitConverter.ToString(message));
                    break;

                default:
                    return propertyId;
            }

            return propertyId;
        }

        /// <summary>
        /// Get the propertyid from a telegram which is a ReadPropertyConfirm message from a Device interfaceobject  
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static CEmiProperty GetPropertyID_DeviceObject(byte[] message) {
            CEmiProperty propertyId = 0;
            if (message.Length < 8) {
                return propertyId;
            }

            var property = (DeviceObjectPID)message[7];
            
            if (!Enum.IsDefined(typeof(DeviceObjectPID), message[7]))
            {
                log.Warn("Given DeviceObjectPID Property {0} in PropertyResponse is unknown to the telegramhandler ", message);
                return propertyId;
            }
            
            switch (property)
            {
                case DeviceObjectPID.PROGRAM_VERSION:
                    propertyId = CEmiProperty.DEVICE_OBJECT_PROGRAM_VERSION;
                    break;
                case DeviceObjectPID.MAX_APDU_LENGTH:
                    propertyId = CEmiProperty.MAX_APDU_LENGTH;
                    break;
                case DeviceObjectPID.SERIAL_NUMBER:
                // Known ids with no CEmiProperty mapping are logged and 0 is returned.
                case DeviceObjectPID.DEVICE_CONTROL:
                case DeviceObjectPID.ROUTING_COUNT:
                    log.Warn("PropertyID of received PropertResponse not implemented in Telegramhandler: {0}", BitConverter.ToString(message));
                    break;
                case DeviceObjectPID.PROG_MODE:
                    propertyId = CEmiProperty.PROGRAMMING_MODE;
                    break;
                default:
                    return propertyId;
            }

            return propertyId;
        }
    }
}
