/*
 * Manages mixtures and their concentration rows. A mixture can hold an active slot number
 * (isactive), a control flag and a verification channel number. Reads load the matching mixture
 * and then fetch its concentrations by mixture id. Create and update keep each slot exclusive by
 * first clearing that slot on the existing rows that hold it, and only then writing the given
 * mixture. Deletion is refused for mixtures marked as used.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Veltatec.DataBase.Models;
using NPoco;
using Veltatec.DataBase.Extensions;

namespace Veltatec.DataBase.Services
{
    public class MixtureService : TableService, IMixtureService
    {
        public MixtureService(IDbService dbService, Database db, CultureInfo culture) : base(dbService, db, culture)
        {
        }

        public Mixture SelectActiveMixture(int mixNumber = 1, int currentFlow = -1 )
        {
            // mixNumber counts from 1, so zero or negative values return null without a query.
            if (mixNumber < 1) return null;
            // With currentFlow -1 the flow filter is off. Otherwise the flow number is currentFlow
            // + mixNumber - 1, so mixNumber 2 with currentFlow 3 looks for isactive 2 on flow 4.
            Mixture mix =
                Db.FirstOrDefault<Mixture>("WHERE isactive = @0 AND (-1=@1 OR flownumber=@2) ORDER BY created DESC", mixNumber, currentFlow, currentFlow + mixNumber - 1 );

            if(mix != null)
            {
                mix.Concentrations = Db.Fetch<MixtureConcentration>("WHERE mixtureid = @0", mix.Id);
            }
            return mix;
        }

        public Mixture SelectActiveMixtureForControl()
        {
            Mixture mix =
                Db.FirstOrDefault<Mixture>("WHERE isactiveforcontrol = true ORDER BY created DESC");

            if (mix != null)
            {
                mix.Concentrations = Db.Fetch<MixtureConcentration>("WHERE mixtureid = @0", mix.Id);
            }
            return mix;
        }

        public Mixture SelectActiveMixtureForVerification(int channelNum = 1)
        {
            if (channelNum < 1) return null;
            Mixture mix =
                Db.FirstOrDefault<Mixture>("WHERE isactiveforverification = @0 ORDER BY created DESC", channelNum);

            if (mix != null)
            {
                mix.Concentrations = Db.Fetch<MixtureConcentration>("WHERE mixtureid = @0", mix.Id);
            }
            return mix;
        }


        public List<Mixture> SelectActiveMixtures()
        {
            List<Mixture> mixtures =
                Db.Fetch<Mixture>("WHERE isactive > 0 ORDER BY isactive ASC, created DESC");

            if (mixtures == null) return null;
            foreach (var x in mixtures)
            {
                x.Concentrations = Db.Fetch<MixtureConcentration>("WHERE mixtureid = @0", x.Id);
            }
            return mixtures;
        }

        public Page<Mixture> SelectMixture(long page=1, long itemsPerPage=25L)
        {
            return Db.HPage<Mixture>(page, itemsPerPage, "SELECT * FROM mixture ORDER BY created DESC");
        }

        public Mixture SelectMixtureById(Guid id)
        {
            Mixture mix = Db.FirstOrDefault<Mixture>("WHERE id = @0", id);
            if (mix != null)
            {
                mix.Concentrations = Db.Fetch<MixtureConcentration>("WHERE mixtureid = @0", id);
            }
            return mix;
        }

        public void UpdateMixture(Mixture value)
        {
            // The given mixture's own stored row is among those cleared here. That is why value is
            // written last: its flags then overwrite the cleared state.
            if (value.IsActiveForControl)        //Снимаем активность со всех других смесей
            {
                foreach (Mixture x in Db.Fetch<Mixture>("WHERE isactiveforcontrol"))
                {
                    x.IsActiveForControl = false;
                    Db.Update(x);
                }
            }
            // Only mixtures on the same verification channel are cleared, so different channels
            // can each keep one mixture.
            if (value.IsActiveForVerification != 0)        //Снимаем активность со всех других смесей
            {
                foreach (Mixture x in Db.Fetch<Mixture>("WHERE isactiveforverification = @0", value.IsActiveForVerification))
                {
                    x.IsActiveForVerification = 0;
                    Db.Update(x);
                }
            }
            Db.Update(value);
        }

        public void DeleteMixtureById(Guid id)
        {
            Mixture mix = Db.FirstOrDefault<Mixture>("WHERE id = @0", id);
            // Returns without deleting when the id is not found or the mixture is marked as used.
            if (mix?.IsUsed ?? true) return;

            // Concentrations are removed before the mixture row itself.
            Db.DeleteWhere<MixtureConcentration>("mixtureid = @0", mix.Id);
            Db.Delete(mix);
        }

        public void CreateMixture(Mixture value)
        {
            // A mixture created with a nonzero slot takes that slot from any existing mixture
            // holding it.
            if (value.IsActive != 0)        //Снимаем активность со всех других смесей
            {
                foreach (Mixture x in Db.Fetch<Mixture>("WHERE isactive = @0", value.IsActive))
                {
                    x.IsActive = 0;
                    Db.Update(x);
                }
            }

            if (value.IsActiveForControl)        //Снимаем активность со всех других смесей
            {
                foreach (Mixture x in Db.Fetch<Mixture>("WHERE isactiveforcontrol"))
                {
                    x.IsActiveForControl = false;
                    Db.Update(x);
                }
            }

            if (value.IsActiveForVerification != 0)        //Снимаем активность со всех других смесей
            {
                foreach (Mixture x in Db.Fetch<Mixture>("WHERE isactiveforverification = @0", value.IsActiveForVerification))
                {
                    x.IsActiveForVerification = 0;
                    Db.Update(x);
                }
            }

            Db.Insert(value);
        }
    }
}
