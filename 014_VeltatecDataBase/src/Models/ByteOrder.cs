/*
 * Four byte orders 0–3 plus alias names sharing those values, so BigEndian is _2143 (2), while
 * LowHigh and ReverseWordBytes are both _3412 (3).
 */
namespace Veltatec.DataBase.Models
{
    public enum ByteOrder
    {
        _1234 = 0,
        _4321 = 1,
        _2143 = 2,
        _3412 = 3,
        ABCD = _1234,
        DCBA = _4321,
        BADC = _2143,
        CDAB = _3412,
        LittleEndian = _1234,
        BigEndian = _2143,
        BigEndianSwap = _4321,
        ReverseWordBytes = _3412,
        LowHigh = _3412,
    }
}
