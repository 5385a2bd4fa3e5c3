/*
 * Declares an interface whose members take or return Chromatogram objects, with optional path
 * arguments on retrieval and clearing.
 */
using Veltatec.DataBase.Models;

namespace Veltatec.ReCalc.Processor
{
    public interface IProcessor
    {
        void Gost3137172008AssayReCalc(Chromatogram oldChromatogram, Chromatogram newChromatogram);

        void Gost533672009AssayReCalc(Chromatogram oldChromatogram, Chromatogram newChromatogram);

        /// <summary>
        /// Calls made through this interface use these default values, even if an implementing
        /// class declares different ones.
        /// </summary>
        Chromatogram GetChromatograms(int currentFlow, Unit unit, bool isMassConcentration = false, string customPath = "");

        void ClearChromatogramsDir(string customPath = "");
    }
}
