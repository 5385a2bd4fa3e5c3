/*
 * Contract for a self-check that returns true when it passes.
 */
namespace Veltatec.Flow.Guardian
{
    public interface IGuardian
    {
        bool SafetyCheck();
    }
}
