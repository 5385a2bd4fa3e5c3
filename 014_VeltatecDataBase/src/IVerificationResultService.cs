/*
 * Contract for verification results: create, fetch the latest, a paged listing defaulting to page
 * 1 of 25, and lookup by Guid.
 */
using System;
using Veltatec.DataBase.Models;
using NPoco;

namespace Veltatec.DataBase
{
    public interface IVerificationResultService
    {
        void CreateVerificationResult(VerificationResult value);
        VerificationResult SelectLastVerificationResult();
        Page<VerificationResult> SelectVerificationResult(long page = 1, long itemsPerPage = 25);
        VerificationResult SelectVerificationResultById(Guid id);
    }
}
