/*
 * Persists quality-control runs as a Control row plus its ControlConcentration child rows, and
 * answers history queries over them. Single-control reads load the children in a second query,
 * insert writes the parent and then its children, and delete removes the children before the
 * parent. The three time-series queries join each control with its concentrations for one nameId
 * within a date range, optionally limited to one mixture. They map the columns onto Pair or Triple
 * through the First, Second and Third aliases.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Veltatec.DataBase.Models;
using NPoco;
using Veltatec.DataBase.Extensions;

namespace Veltatec.DataBase.Services
{
    public class ControlService : TableService, IControlService
    {
        public ControlService(IDbService dbService, Database db, CultureInfo culture) : base(dbService, db, culture)
        {
        }

        public Control SelectCurrentControl(int flow, bool global)
        {
            // Only successful controls (isok) count, and the newest wins. The non-global branch
            // compares FlowNumber with flow + 1, so flow 0 selects controls stored with FlowNumber
            // 1.
            Control con = 
                global ?
                    Db.FirstOrDefault<Control>("WHERE isok = true ORDER BY created DESC")
                    : Db.FirstOrDefault<Control>("WHERE isok = true AND FlowNumber = @0 ORDER BY created DESC", flow + 1);
            if (con != null)
            {
                con.ControlConcentrations = Db.Fetch<ControlConcentration>("WHERE controlid = @0", con.Id);
            }
            return con;
        }

        public void InsertControl(Control Control)
        {
            Db.Insert(Control);
            Db.InsertBulk(Control.ControlConcentrations);
        }

        public void DeleteControl(Guid id)
        {
            // Concentrations go first so that no child rows remain referencing a deleted control
            // id.
            Db.DeleteMany<ControlConcentration>().Where(x => x.ControlId == id).Execute();
            Db.Delete<Control>(id);
        }

        public Page<Control> SelectControl(long page = 1, long itemsPerPage = 25L)
        {
            // Controls come newest first, and concentrations are not loaded for paged rows.
            return Db.HPage<Control>(page, itemsPerPage, "SELECT * FROM Control ORDER BY created DESC");
        }
        //Control
        public Control SelectControlById(Guid id)
        {
            Control con = Db.FirstOrDefault<Control>("WHERE id = @0", id);
            if (con != null)
            {
                con.ControlConcentrations = Db.Fetch<ControlConcentration>("WHERE Controlid = @0", id);
            }
            return con;
        }

        public List<Pair<DateTime, double>> SelectControlConcentrationX(
            DateTime dateTimeFrom, 
            DateTime dateTimeTo, 
            string nameId, 
            Guid mixture = default (Guid)
        )
        {
            // Guid.Empty is sent as @3, so the default mixture argument makes @3 = @4 true and
            // every mixture passes; any other Guid restricts results to controls of that mixture.
            // Although the join is LEFT, the nameid filter drops controls that have no
            // concentration with that name.
            return Db.Fetch<Pair<DateTime, double>>("SELECT `Control`.`created` AS `First`, `controlconcentration`.`averageconcentration` AS `Second` FROM `Control` LEFT JOIN `controlconcentration` ON `controlconcentration`.`Controlid` = `Control`.`id` WHERE `Control`.`created` BETWEEN @0 AND @1 AND `controlconcentration`.`nameid` = @2 AND (@3 = @4 OR `Control`.`mixtureid` = @4) ORDER BY `First` ", 
                                dateTimeFrom, 
                                dateTimeTo, 
                                nameId,
                                Guid.Empty,
                                mixture
                            );
        }

        public List<Triple<DateTime, double, double>> SelectControlConcentrationRConcentration(DateTime dateTimeFrom, DateTime dateTimeTo, string nameId,
            Guid mixture = default)
        {
            return Db.Fetch<Triple<DateTime, double, double>>("SELECT `Control`.`created` AS `First`, `controlconcentration`.`deltaconcentration` AS `Second`, `controlconcentration`.`maxdeltaconcentration` AS `Third` FROM `Control` LEFT JOIN `controlconcentration` ON `controlconcentration`.`Controlid` = `Control`.`id` WHERE `Control`.`created` BETWEEN @0 AND @1 AND `controlconcentration`.`nameid` = @2 AND (@3 = @4 OR `Control`.`mixtureid` = @4) ORDER BY `First` ", 
                dateTimeFrom, 
                dateTimeTo, 
                nameId,
                Guid.Empty,
                mixture
                );
        }

        public List<Triple<DateTime, double, double>> SelectControlConcentrationRMixture(
            DateTime dateTimeFrom, DateTime dateTimeTo, string nameId,
            Guid mixture = default)
        {
            return Db.Fetch<Triple<DateTime, double, double>>("SELECT `Control`.`created` AS `First`, `controlconcentration`.`deltamixture` AS `Second`, `controlconcentration`.`maxdeltamixture` AS `Third` FROM `Control` LEFT JOIN `controlconcentration` ON `controlconcentration`.`Controlid` = `Control`.`id` WHERE `Control`.`created` BETWEEN @0 AND @1 AND `controlconcentration`.`nameid` = @2 AND (@3 = @4 OR `Control`.`mixtureid` = @4) ORDER BY `First` ", dateTimeFrom, dateTimeTo, nameId,
                Guid.Empty,
                mixture
                );
        }

        public List<Pair<Guid, string>> GetUsedMixturesByDate(DateTime dateTimeFrom, DateTime dateTimeTo)
        {
            // Grouping by mixture id and name lists each mixture used by a control in the range
            // once; the name is null when no mixture row matches.
            return Db.Fetch<Pair<Guid, string>>("SELECT `Control`.`mixtureid` AS `First`, `mixture`.`name` AS `Second` FROM `Control` LEFT JOIN `mixture` ON `Control`.`mixtureid` = `mixture`.`id` WHERE `Control`.`created` BETWEEN @0 AND @1 GROUP BY `Control`.`mixtureid`, `mixture`.`name` ORDER BY `First` ", dateTimeFrom, dateTimeTo);
        }
    }
}
