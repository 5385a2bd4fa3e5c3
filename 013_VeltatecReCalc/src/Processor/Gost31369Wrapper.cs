/*
 * Lets callers add a Gost31369 component by name identifier instead of by index.
 */
using Veltatec.Evaluation;

namespace Veltatec.ReCalc.Processor;

public class Gost31369Wrapper : Calc.Gost31369
{
    public void AddComponent(string nameId, double value)
    {
        AddComponent(Evaluation.Evaluation.GetIndexByNameId(nameId), value);
    }
}
