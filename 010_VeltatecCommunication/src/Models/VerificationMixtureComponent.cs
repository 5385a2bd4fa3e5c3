/*
 * One named mixture component with its Concentration as a double.
 */
namespace Veltatec.Communication.Models
{
    public class VerificationMixtureComponent
    {
        public string Name { get; set; }
        public double Concentration { get; set; }
    }
}
