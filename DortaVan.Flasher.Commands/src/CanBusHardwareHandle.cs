/*
 * Holds the fields of one CAN hardware handle description, with constants giving each field's byte
 * offset inside a 20-byte record and the two values a direction byte takes.
 */
namespace DortaVan.Flasher.Commands
{
  public class CanBusHardwareHandle
  {
    public short Id_uo { get; set; }

    public byte Direction_u8 { get; set; }

    public short CanIfHrhId_uo { get; set; }

    public uint AcceptanceMask_u32 { get; set; }

    public byte Buffer_u8 { get; set; }

    public short Handle_uo { get; set; }

    public byte Idtype_u8 { get; set; }

    public byte Interrupt_b { get; set; }

    public byte Node_u8 { get; set; }

    /// <summary>
    /// Offsets follow the field widths: the 4-byte mask at 4 fills bytes 4 to 7, so the one-byte
    /// fields start at 8, and bytes 2–3, 15 and 18–19 hold no field.
    /// </summary>
    public const int Id_uo_ArrayPosition = 0;
    public const int AcceptanceMask_u32_ArrayPosition = 4;
    public const int Interrupt_b_ArrayPosition = 8;
    public const int Direction_u8_ArrayPosition = 9;
    public const int Node_u8_ArrayPosition = 10;
    public const int Idtype_u8_ArrayPosition = 11;
    public const int CanIfHrhId_uo_ArrayPosition = 12;
    public const int Buffer_u8_ArrayPosition = 14;
    public const int Handle_uo_ArrayPosition = 16;
    public const int HandleDescriptionSize = 20;

    public const byte RxDirection_u8 = 1;
    public const byte TxDirection_u8 = 0;
  }
}
