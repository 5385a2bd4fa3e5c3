/*
 * Contract for relative response tables: create, read, update and delete by Guid, a paged listing,
 * and the active table for a calibration type and flow.
 */
using System;
using Veltatec.DataBase.Models;
using NPoco;

namespace Veltatec.DataBase
{
    public interface IRelativeResponseTableService
    {
		RelativeResponseTable SelectActiveRelativeResponseTable(CalibrationType calibrationType, int flow = -1);
		Page<RelativeResponseTable> SelectRelativeResponseTable(long page = 1, long itemsPerPage = 25);
		RelativeResponseTable SelectRelativeResponseTableById(Guid id);
		/// <summary>
		/// global_activation defaults to true when callers omit it.
		/// </summary>
		void UpdateRelativeResponseTable(RelativeResponseTable value, bool global_activation = true);
		void DeleteRelativeResponseTableById(Guid id);
		void CreateRelativeResponseTable(RelativeResponseTable value);
    }
}
