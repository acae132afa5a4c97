/*
 * Describes one CAN hardware handle entry. The constants give byte offsets of each field inside a
 * 0x14-byte description record, plus the two direction values. The properties hold the decoded
 * field values.
 */
using System;

namespace DortaVan.CustomCode.Models
{
    public class CanBusHardwareHandle
    {
        /// <summary>
        /// Offsets step by each field's width: 4 bytes for Id and the mask, single bytes from 0x08
        /// to 0x0B, then 2 bytes each at 0x0C, 0x0E, and 0x10, ending at the 0x14 record size.
        /// </summary>
        public const Int32 Id_uo_ArrayPosition = 0x00;
        public const Int32 AcceptanceMask_u32_ArrayPosition = 0x04;
        public const Int32 Interrupt_b_ArrayPosition = 0x08;
        public const Int32 Direction_u8_ArrayPosition = 0x09;
        public const Int32 Node_u8_ArrayPosition = 0x0A;
        public const Int32 Idtype_u8_ArrayPosition = 0x0B;
        public const Int32 CanIfHrhId_uo_ArrayPosition = 0x0C;
        public const Int32 Buffer_u8_ArrayPosition = 0x0e;
        public const Int32 Handle_uo_ArrayPosition = 0x10;
        public const Int32 HandleDescriptionSize = 0x14;
        /// <summary>
        /// Direction_u8 holds 0x01 for receive and 0x00 for transmit.
        /// </summary>
        public const byte RxDirection_u8 = 0x01;
        public const byte TxDirection_u8 = 0x00;

        public Int16 Id_uo { get; set; }
        public byte Direction_u8 { get; set; }
        public Int16 CanIfHrhId_uo { get; set; }
        public UInt32 AcceptanceMask_u32 { get; set; }
        public byte Buffer_u8 { get; set; }
        public Int16 Handle_uo { get; set; }
        public byte Idtype_u8 { get; set; }
        public byte Interrupt_b { get; set; }
        public byte Node_u8 { get; set; }
    }
}
