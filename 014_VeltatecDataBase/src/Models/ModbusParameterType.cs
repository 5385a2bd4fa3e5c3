/*
 * Modbus value types 0–9; the later names are alternate names, e.g. UInt32 equals Uint32 (3),
 * Single equals Float (6), and BitField equals Bool (8).
 */
namespace Veltatec.DataBase.Models
{
    public enum ModbusParameterType
    {
        Int16 = 0,
        Uint16 = 1,
        Int32 = 2,
        Uint32 = 3,
        Int64 = 4,
        Uint64 = 5,
        Float = 6,
        Double = 7,
        Bool = 8,
        Rs420 = 9,
        UInt16 = Uint16,
        UInt32 = Uint32,
        UInt64 = Uint64,
        Single = Float,
        BitField = Bool,
        RS420 = Rs420,
    }
}
