/*
 * Mutable two- and three-value holders with settable properties and parameterless constructors, so
 * they can be built empty and filled later. A calibration, for example, stores a Pair of a mixture
 * id and its chromatogram ids.
 */
namespace Veltatec.DataBase
{
    public class Pair<TFirst, TSecond>
    {
        public TFirst First { get; set; }
        public TSecond Second { get; set; }

        public Pair() { }

        public Pair(TFirst pValueA, TSecond pValueB)
        {
            First = pValueA;
            Second = pValueB;
        }
    }

    public class Triple<TFirst, TSecond, TThird>
    {
        public TFirst First { get; set; }
        public TSecond Second { get; set; }
        public TThird Third { get; set; }

        public Triple() { }

        public Triple(TFirst pValueA, TSecond pValueB, TThird pValueC)
        {
            First = pValueA;
            Second = pValueB;
            Third = pValueC;
        }
    }
}
