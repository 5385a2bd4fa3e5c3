/*
 * Lets callers add a component by its name identifier, which is turned into the index the base
 * AddComponent expects.
 */
using Veltatec.Calc;
using Veltatec.Evaluation;

namespace Veltatec.Flow.Processor
{
    internal class Gost31369Wrapper : Gost31369
    {
        public void AddComponent(string nameId, double value)
        {
            base.AddComponent(Evaluation.Evaluation.GetIndexByNameId(nameId), value);
        }
    }
}
