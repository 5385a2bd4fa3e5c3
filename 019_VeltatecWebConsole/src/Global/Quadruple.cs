/*
 * Holds four values of independent types in public settable properties, which the constructor
 * fills in the given order.
 */
namespace Veltatec.WebConsole.Global
{
    public class Quadruple<TFirst, TSecond, TThird, TFourth>
    {
        public TFirst First { get; set; }
        public TSecond Second { get; set; }
        public TThird Third { get; set; }
        public TFourth Fourth { get; set; }

        public Quadruple(TFirst first, TSecond second, TThird third, TFourth fourth)
        {
            First = first;
            Second = second;
            Third = third;
            Fourth = fourth;
        }
    }
}
