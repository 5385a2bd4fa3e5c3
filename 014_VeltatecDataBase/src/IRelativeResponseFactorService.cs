/*
 * Contract for relative response factors: create, read, update and delete by Guid, plus deleting
 * every factor of one table by that table's Guid.
 */
using System;
using Veltatec.DataBase.Models;

namespace Veltatec.DataBase
{
    public interface IRelativeResponseFactorService
    {
		RelativeResponseFactor SelectRelativeResponseFactorById(Guid id);
		void CreateRelativeResponseFactor(RelativeResponseFactor value);
		void UpdateRelativeResponseFactor(RelativeResponseFactor value);
		void DeleteRelativeResponseFactorById(Guid id);
		void DeleteRelativeResponseFactorsByTableId(Guid id);
    }
}
