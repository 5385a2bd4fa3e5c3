/*
 * Replaces the integer "index" column of peak, calibrationconcentration and coefficient with a
 * string nameid holding a component name. Up adds nameid as nullable, fills it with one UPDATE per
 * pair in the fixed list, then makes it not nullable and drops index. Down runs the same steps in
 * reverse with index added back. The order matters: the new column must exist and be filled before
 * the old one is dropped, or the mapping would have nothing to read. Rows whose value is not in
 * the list are left unmatched (NULL nameid going up, 0 index going down).
 */
using System;
using System.Collections.Generic;
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(27)]
    public class M027AlterPeakIndexToName : Migration
    {
        /// <summary>
        /// Index-to-name pairs used in both directions; keys run 1 to 56 and every name appears
        /// once, so converting up and then down restores the same numbers for listed rows.
        /// </summary>
        private readonly List<KeyValuePair<int, string>> _idxnameList = new List<KeyValuePair<int, string>>
        {
            new KeyValuePair<int, string>(1, "methane"),
            new KeyValuePair<int, string>(2, "ethane"),
            new KeyValuePair<int, string>(3, "propane"),
            new KeyValuePair<int, string>(4, "n_butane"),
            new KeyValuePair<int, string>(5, "iso_butane"),
            new KeyValuePair<int, string>(6, "n_pentane"),
            new KeyValuePair<int, string>(7, "isopentane"),
            new KeyValuePair<int, string>(8, "neopentane"),
            new KeyValuePair<int, string>(9, "n_hexane"),
            new KeyValuePair<int, string>(10, "2_methylpentane"),
            new KeyValuePair<int, string>(11, "3_methylpentane"),
            new KeyValuePair<int, string>(12, "2_2_dimethylbutane"),
            new KeyValuePair<int, string>(13, "2_3_dimethylbutane"),
            new KeyValuePair<int, string>(14, "n_heptane"),
            new KeyValuePair<int, string>(15, "n_octane"),
            new KeyValuePair<int, string>(16, "nonane"),
            new KeyValuePair<int, string>(17, "n_decane"),
            new KeyValuePair<int, string>(18, "ethylene"),
            new KeyValuePair<int, string>(19, "propylene"),
            new KeyValuePair<int, string>(20, "1_butene"),
            new KeyValuePair<int, string>(21, "cis_2_butene"),
            new KeyValuePair<int, string>(22, "trans_2_butene"),
            new KeyValuePair<int, string>(23, "iso_butene"),
            new KeyValuePair<int, string>(24, "1_pentene"),
            new KeyValuePair<int, string>(25, "propadiene"),
            new KeyValuePair<int, string>(26, "1_2_butadiene"),
            new KeyValuePair<int, string>(27, "1_3_butadiene"),
            new KeyValuePair<int, string>(28, "acetylene"),
            new KeyValuePair<int, string>(29, "cyclopentane"),
            new KeyValuePair<int, string>(30, "methylcyclopentane"),
            new KeyValuePair<int, string>(31, "ethylcyclopentane"),
            new KeyValuePair<int, string>(32, "cyclohexane"),
            new KeyValuePair<int, string>(33, "methylcyclohexane"),
            new KeyValuePair<int, string>(34, "ethylcyclohexane"),
            new KeyValuePair<int, string>(35, "benzene"),
            new KeyValuePair<int, string>(36, "toluene"),
            new KeyValuePair<int, string>(37, "ethylbenzene"),
            new KeyValuePair<int, string>(38, "o_xylene"),
            new KeyValuePair<int, string>(39, "methanol"),
            new KeyValuePair<int, string>(40, "methanethiol"),
            new KeyValuePair<int, string>(41, "hydrogen"),
            new KeyValuePair<int, string>(42, "water"),
            new KeyValuePair<int, string>(43, "hydrogen_sulphide"),
            new KeyValuePair<int, string>(44, "ammonia"),
            new KeyValuePair<int, string>(45, "hydrocyanic_acid"),
            new KeyValuePair<int, string>(46, "carbon_monoxide"),
            new KeyValuePair<int, string>(47, "carbonyl_sulfide"),
            new KeyValuePair<int, string>(48, "carbon_disulfide"),
            new KeyValuePair<int, string>(49, "helium"),
            new KeyValuePair<int, string>(50, "neon"),
            new KeyValuePair<int, string>(51, "argon"),
            new KeyValuePair<int, string>(52, "nitrogen"),
            new KeyValuePair<int, string>(53, "oxygen"),
            new KeyValuePair<int, string>(54, "carbon_dioxide"),
            new KeyValuePair<int, string>(55, "sulphur_dioxide"),
            new KeyValuePair<int, string>(56, "air")
        };

        /// <summary>
        /// Each table is converted completely before the next; all three must have both index and
        /// the new column.
        /// </summary>
        public override void Up()
        {
            Up("peak");
            Up("calibrationconcentration");
            Up("coefficient");
        }

        public override void Down()
        {
            Down("peak");
            Down("calibrationconcentration");
            Down("coefficient");
        }

        private void Up(string table)
        {
            // Added as nullable because existing rows have no name until the updates below run.
            Alter
                .Table(table)
                .AddColumn("nameid")
                .AsString()
                .Nullable();

            // Runs 56 UPDATE statements per table, one per pair.
            foreach (var idxname in _idxnameList)
            {
                UpdateIndexToName(table, idxname.Key, idxname.Value);
            }

            // Tightened to not nullable only after every listed index has been translated.
            Alter
                .Table(table)
                .AlterColumn("nameid")
                .AsString()
                .NotNullable();

            // Dropped last, after its values have been copied into nameid.
            Delete
                .Column("index")
                .FromTable(table);
        }

        private void Down(string table)
        {
            // The default of 0 gives every existing row a value before the names are translated
            // back.
            Alter
                .Table(table)
                .AddColumn("index")
                .AsInt32()
                .WithDefaultValue(0);

            // A row whose nameid is not in the list keeps index 0.
            foreach (var idxname in _idxnameList)
            {
                UpdateNameToIndex(table, idxname.Key, idxname.Value);
            }

            Alter
                .Table(table)
                .AlterColumn("index")
                .AsInt32()
                .NotNullable();

            // Dropped only after its names have been turned back into numbers.
            Delete
                .Column("nameid")
                .FromTable(table);
        }

        /// <summary>
        /// index is backtick-quoted since it is an SQL keyword; (3, "propane") on peak gives UPDATE
        /// peak SET nameid = 'propane' WHERE `index` = 3;
        /// </summary>
        private void UpdateIndexToName(string table, int idx, string name)
        {
            var sqlSentence = $"UPDATE {table} SET nameid = '{name}' WHERE `index` = {idx};";
            Execute.Sql(sqlSentence);
        }

        /// <summary>
        /// The reverse lookup; ("propane", 3) sets index to 3 on every row whose nameid is
        /// 'propane'.
        /// </summary>
        private void UpdateNameToIndex(string table, int idx, string name)
        {
            var sqlSentence = $"UPDATE {table} SET `index` = {idx} WHERE nameid = '{name}';";
            Execute.Sql(sqlSentence);
        }
    }
}
