/*
 * Describes a mixture by Number, Date_Until and its array of Components.
 */
using System;

namespace Veltatec.Communication.Models
{
    public class VerificationMixtureInfo
    {
        public string Number { get; set; }
        public DateTime Date_Until { get; set; }
        public VerificationMixtureComponent[] Components { get; set; }
    }
}
