/*
 * Four preparation kinds 0–3, each with one alias of the same number, e.g. Whale equals Complex
 * (3).
 */
namespace Veltatec.DataBase.Models
{
    public enum PreparationType
    {
        Veltatec = 0,
        PUK = 1,
        Net = 2,
        Complex = 3,
        Immortal = Veltatec,
        Puk = PUK,
        MoovAndJulie = Net,
        Whale = Complex,
    }
}
