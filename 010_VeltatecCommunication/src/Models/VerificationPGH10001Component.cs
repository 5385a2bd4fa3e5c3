/*
 * A named component with its Concentration plus arrays of Times and Areas values.
 */
namespace Veltatec.Communication.Models
{
    public class VerificationPGH10001Component
    {
        public string Name { get; set; }
        public double Concentration { get; set; }
        public double[] Times { get; set; }
        public double[] Areas { get; set; }
    }
}
