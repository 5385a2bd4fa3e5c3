/*
 * Three kinds 0–2; PUK aliases Single (1) and Ognestoyk aliases Changeover (2).
 */
namespace Veltatec.DataBase.Models
{
    public enum PUKDOType
    {
        None = 0,
        Single = 1,
        Changeover = 2,
        PUK = Single,
        Ognestoyk = Changeover,
    }
}
