namespace Veltatec.DataBase.Models
{
    /// <summary>
    /// Names give the order in which the four bytes are arranged.
    /// </summary>
    public enum ByteOrder
    {
        _1234 = 0,
        _4321 = 1,
        _2143 = 2,
        _3412 = 3
    }
}
