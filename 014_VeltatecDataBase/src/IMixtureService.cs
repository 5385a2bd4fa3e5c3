/*
 * Contract for mixtures: create, read, update and delete by Guid, a paged listing, and several
 * active-mixture lookups by mix number and flow, by channel, or for control.
 */
using System;
using Veltatec.DataBase.Models;
using NPoco;
using System.Collections.Generic;

namespace Veltatec.DataBase
{
    public interface IMixtureService
    {
        /// <summary>
        /// mixNumber defaults to 1 and currentFlow to -1 when omitted.
        /// </summary>
        Mixture SelectActiveMixture(int mixNumber = 1, int currentFlow = -1);
        Mixture SelectActiveMixtureForControl();
        Page<Mixture> SelectMixture(long page = 1, long itemsPerPage = 25);
        Mixture SelectMixtureById(Guid id);
        void UpdateMixture(Mixture value);
        void DeleteMixtureById(Guid id);
        void CreateMixture(Mixture value);
        Mixture SelectActiveMixtureForVerification(int channelNum = 1);
        List<Mixture> SelectActiveMixtures();
    }
}
