/*
 * Stores verification results and reads them back by id, newest first in pages, or as the single
 * latest one.
 */
using System;
using System.Globalization;
using System.Linq;
using NPoco;
using Veltatec.DataBase.Extensions;
using Veltatec.DataBase.Models;

namespace Veltatec.DataBase.Services
{
    public class VerificationResultService : TableService, IVerificationResultService
    {
        public VerificationResultService(IDbService dbService, Database db, CultureInfo culture) : base(dbService, db, culture)
        {
        }

        public VerificationResult SelectLastVerificationResult()
        {
            // Sorting by created descending with limit 1 yields the most recent result, or null
            // when the table is empty.
            return Db.FirstOrDefault<VerificationResult>("ORDER BY created DESC limit 1");
        }

        public Page<VerificationResult> SelectVerificationResult(long page = 1, long itemsPerPage = 25L)
        {
            // Pages are ordered newest first, with page 1 of 25 items by default.
            return Db.HPage<VerificationResult>(page, itemsPerPage, "SELECT * FROM verificationresult ORDER BY created DESC");
        }

        public VerificationResult SelectVerificationResultById(Guid id)
        {
            return Db.FirstOrDefault<VerificationResult>("WHERE id = @0", id);
        }

        public void CreateVerificationResult(VerificationResult value)
        {
            Db.Insert(value);
        }
    }
}
