/*
 * Request body holding only the Verification_UUID it refers to.
 */
using System;

namespace Veltatec.Communication.Models
{
    public class VerificationStatusRequest
    {
        public Guid Verification_UUID { get; set; }
    }
}
