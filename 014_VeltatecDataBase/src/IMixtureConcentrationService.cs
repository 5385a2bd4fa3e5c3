/*
 * Contract to create, read, update and delete one mixture concentration record, addressed by its
 * Guid.
 */
using System;
using Veltatec.DataBase.Models;

namespace Veltatec.DataBase
{
    public interface IMixtureConcentrationService
    {
        MixtureConcentration SelectMixtureConcentrationById(Guid id);
        void UpdateMixtureConcentration(MixtureConcentration value);
        void DeleteMixtureConcentrationById(Guid id);
        void CreateMixtureConcentration(MixtureConcentration value);
    }
}
