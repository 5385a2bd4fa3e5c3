/*
 * Contract for intervention records: insert, read by Guid, and date-based queries returning a
 * page, a full list, the first N, one record at an offset, or a count.
 */
using System;
using Veltatec.DataBase.Models;
using NPoco;
using System.Collections.Generic;

namespace Veltatec.DataBase
{
    public interface IInterventionService
    {
        void InsertIntervention(Intervention intervention);
		/// <summary>
		/// InterventionCode.None is the default filter argument; paging defaults to page 1 with 25
		/// items.
		/// </summary>
		Page<Intervention> SelectInterventionsPage(DateTime dateTimeFrom, DateTime dateTimeTo, InterventionCode interventionCode = InterventionCode.None, long page = 1, long itemsPerPage = 25);
		List<Intervention> SelectInterventionTop(DateTime startDateTime, long limit = 25);
		Intervention SelectInterventionLite(DateTime startDateTime, long offset = 0);
		Intervention SelectIntervention(Guid id);
		long SelectInterventionCount(DateTime startDateTime);

        List<Intervention> SelectInterventions(DateTime dateTimeFrom, DateTime dateTimeTo, InterventionCode interventionCode = InterventionCode.None);
    }
}
