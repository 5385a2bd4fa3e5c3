/*
 * Reply carrying ACode, a Description text, the Verification_UUID and a one-character Status.
 */
using System;

namespace Veltatec.Communication.Models
{
    public class VerificationResponse
    {
        public int ACode { get; set; }
        public string Description { get; set; }
        public Guid Verification_UUID { get; set; }
        public char Status { get; set; }
    }
}
