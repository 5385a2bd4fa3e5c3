/*
 * Extends the base calculation so components can be added by name identifier, which is resolved to
 * an index first.
 */
using Veltatec.Calc;
using Veltatec.Evaluation;

namespace Veltatec.Processor
{
    public class Gost31369Wrapper : Gost31369
    {
        public void AddComponent(string nameId, double value)
        {
            AddComponent(Evaluation.Evaluation.GetIndexByNameId(nameId), value);
        }
    }
}
