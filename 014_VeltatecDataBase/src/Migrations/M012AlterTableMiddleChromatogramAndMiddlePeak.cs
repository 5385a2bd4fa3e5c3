/*
 * Reshapes the two aggregate tables, middlechromatogram and middlepeak, and removes the MySQL
 * triggers that used to fill them. Up turns each table's id into a non-null Guid primary key, adds
 * a "sum" prefix to the accumulated value columns, then drops the HAS_DATE and HAS_CHECKCHRM
 * helper functions and the six insert, update and delete triggers on peak and chromatogram. Down
 * first restores Int64 identity keys and the unprefixed column names, and only then recreates the
 * functions and triggers, because the trigger bodies write to the unprefixed names. The recreated
 * triggers keep a running sum of every measured value for each calendar day, and for peaks for
 * each index within that day, together with a count of the rows that contributed.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    /// <summary>
    /// FluentMigrator records and orders migrations by this number, so Up runs after migration 11
    /// and Down runs when rolling back below 12.
    /// </summary>
    [Migration(12)]
    public class M012AlterTableMiddleChromatogramAndMiddlePeak : Migration
    {
        /// <summary>
        /// The key changes and renames run on every database provider, while the function and
        /// trigger drops at the end run only on MySQL. The renames come before the drops, but
        /// nothing in the statements depends on that order.
        /// </summary>
        public override void Up()
        {
            // Redefines the key as a non-null Guid primary key, replacing the auto-incrementing
            // Int64 key that Down restores.
            Alter.Column("id").OnTable("middlechromatogram")
                .AsGuid().NotNullable().PrimaryKey();

            // Each of the eighteen summed chromatogram values gets the "sum" prefix, while date
            // and count keep their names. The same eighteen names, in the same order, appear in
            // the Down renames and in every chromatogram trigger body, so adding or removing a
            // value column means editing all of those places together.
            Rename.Column("zmix").OnTable("middlechromatogram")
                .To("sumzmix");

            Rename.Column("m").OnTable("middlechromatogram")
                .To("summ");

            Rename.Column("hmolv").OnTable("middlechromatogram")
                .To("sumhmolv");

            Rename.Column("hmoln").OnTable("middlechromatogram")
                .To("sumhmoln");

            Rename.Column("hmassv").OnTable("middlechromatogram")
                .To("sumhmassv");

            Rename.Column("hmassn").OnTable("middlechromatogram")
                .To("sumhmassn");

            Rename.Column("hvolv0").OnTable("middlechromatogram")
                .To("sumhvolv0");

            Rename.Column("hvoln0").OnTable("middlechromatogram")
                .To("sumhvoln0");

            Rename.Column("hvolv").OnTable("middlechromatogram")
                .To("sumhvolv");

            Rename.Column("hvoln").OnTable("middlechromatogram")
                .To("sumhvoln");

            Rename.Column("ro0").OnTable("middlechromatogram")
                .To("sumro0");

            Rename.Column("ro").OnTable("middlechromatogram")
                .To("sumro");

            Rename.Column("d0").OnTable("middlechromatogram")
                .To("sumd0");

            Rename.Column("d").OnTable("middlechromatogram")
                .To("sumd");

            Rename.Column("wobbev0").OnTable("middlechromatogram")
                .To("sumwobbev0");

            Rename.Column("wobben0").OnTable("middlechromatogram")
                .To("sumwobben0");

            Rename.Column("wobbev").OnTable("middlechromatogram")
                .To("sumwobbev");

            Rename.Column("wobben").OnTable("middlechromatogram")
                .To("sumwobben");

            // Applies the same Guid primary key change to the peak aggregate table.
            Alter.Column("id").OnTable("middlepeak")
                .AsGuid().NotNullable().PrimaryKey();

            // Only the three summed peak values are renamed here, and date, index and count keep
            // their names. The peak triggers in Down read and write the unprefixed forms of these
            // three names.
            Rename.Column("area").OnTable("middlepeak")
                .To("sumarea");

            Rename.Column("height").OnTable("middlepeak")
                .To("sumheight");

            Rename.Column("concentration").OnTable("middlepeak")
                .To("sumconcentration");

            // IfDatabase("mysql") confines each statement to the MySQL processor, so other
            // providers skip these drops entirely. IF EXISTS lets each drop succeed when the
            // object is already gone.
            IfDatabase("mysql").Execute.Sql("DROP FUNCTION IF EXISTS `HAS_DATE`;");
            IfDatabase("mysql").Execute.Sql("DROP FUNCTION IF EXISTS `HAS_CHECKCHRM`;");

            // Without these drops, every insert, update or delete on peak would still run a
            // trigger that writes to area, height and concentration in middlepeak, names that the
            // renames above have just replaced.
            IfDatabase("mysql").Execute.Sql("DROP TRIGGER IF EXISTS `ins_peak`;");
            IfDatabase("mysql").Execute.Sql("DROP TRIGGER IF EXISTS `upd_peak`;");
            IfDatabase("mysql").Execute.Sql("DROP TRIGGER IF EXISTS `del_peak`;");

            // The chromatogram triggers are dropped for the same reason, since their bodies update
            // zmix, m and the other unprefixed middlechromatogram columns.
            IfDatabase("mysql").Execute.Sql("DROP TRIGGER IF EXISTS `ins_chromatogram`;");
            IfDatabase("mysql").Execute.Sql("DROP TRIGGER IF EXISTS `upd_chromatogram`;");
            IfDatabase("mysql").Execute.Sql("DROP TRIGGER IF EXISTS `del_chromatogram`;");
        }

        /// <summary>
        /// Undoes Up in three stages: the key columns go back to Int64 identity, the columns get
        /// their old names back, and then the helper functions and triggers are recreated. The
        /// renames must finish before any CREATE TRIGGER runs, because the trigger bodies name
        /// zmix, area and the other unprefixed columns.
        /// </summary>
        public override void Down()
        {
            // Restores an auto-incrementing Int64 key, so the triggers' INSERT statements can
            // leave id out and let the database assign it.
            Alter.Column("id").OnTable("middlechromatogram")
                .AsInt64().NotNullable().Identity().PrimaryKey();

            // Each rename here reverses exactly one rename in Up, which restores the column names
            // that the recreated chromatogram triggers expect.
            Rename.Column("sumzmix").OnTable("middlechromatogram")
                .To("zmix");

            Rename.Column("summ").OnTable("middlechromatogram")
                .To("m");

            Rename.Column("sumhmolv").OnTable("middlechromatogram")
                .To("hmolv");

            Rename.Column("sumhmoln").OnTable("middlechromatogram")
                .To("hmoln");

            Rename.Column("sumhmassv").OnTable("middlechromatogram")
                .To("hmassv");

            Rename.Column("sumhmassn").OnTable("middlechromatogram")
                .To("hmassn");

            Rename.Column("sumhvolv0").OnTable("middlechromatogram")
                .To("hvolv0");

            Rename.Column("sumhvoln0").OnTable("middlechromatogram")
                .To("hvoln0");

            Rename.Column("sumhvolv").OnTable("middlechromatogram")
                .To("hvolv");

            Rename.Column("sumhvoln").OnTable("middlechromatogram")
                .To("hvoln");

            Rename.Column("sumro0").OnTable("middlechromatogram")
                .To("ro0");

            Rename.Column("sumro").OnTable("middlechromatogram")
                .To("ro");

            Rename.Column("sumd0").OnTable("middlechromatogram")
                .To("d0");

            Rename.Column("sumd").OnTable("middlechromatogram")
                .To("d");

            Rename.Column("sumwobbev0").OnTable("middlechromatogram")
                .To("wobbev0");

            Rename.Column("sumwobben0").OnTable("middlechromatogram")
                .To("wobben0");

            Rename.Column("sumwobbev").OnTable("middlechromatogram")
                .To("wobbev");

            Rename.Column("sumwobben").OnTable("middlechromatogram")
                .To("wobben");

            // Applies the same restoration of the Int64 identity primary key to the peak aggregate
            // table.
            Alter.Column("id").OnTable("middlepeak")
                .AsInt64().NotNullable().Identity().PrimaryKey();

            // These three renames reverse the peak renames in Up and give the recreated peak
            // triggers the area, height and concentration columns they update.
            Rename.Column("sumarea").OnTable("middlepeak")
                .To("area");

            Rename.Column("sumheight").OnTable("middlepeak")
                .To("height");

            Rename.Column("sumconcentration").OnTable("middlepeak")
                .To("concentration");

            // Each recreated function and trigger is dropped first because CREATE FUNCTION and
            // CREATE TRIGGER fail when the name is already taken. With the drop in place, Down
            // also succeeds when the object still exists.
            IfDatabase("mysql").Execute.Sql("DROP FUNCTION IF EXISTS `HAS_DATE`;");
            // HAS_DATE truncates a DATETIME to its DATE, so every row measured on one day falls
            // into the same aggregate bucket; for example, 09:05 and 14:30 on the same day map to
            // the same date. A NULL input yields NULL, which the peak triggers treat as having no
            // bucket.
            IfDatabase("mysql").Execute.Sql(
                "CREATE FUNCTION HAS_DATE(x DATETIME) " +
                "  RETURNS DATE " +
                "  LANGUAGE SQL " +
                "BEGIN " +
                "  RETURN DATE(x); " +
                "END;"
            );

            IfDatabase("mysql").Execute.Sql("DROP FUNCTION IF EXISTS `HAS_CHECKCHRM`;");
            // HAS_CHECKCHRM is true only when assaytype equals 0. Every trigger uses it to decide
            // whether a chromatogram, and the peaks under it, count toward the aggregates, so rows
            // of any other assay type never change a bucket.
            IfDatabase("mysql").Execute.Sql(
                "CREATE FUNCTION HAS_CHECKCHRM(x INT) " +
                "  RETURNS BOOL " +
                "  LANGUAGE SQL " +
                "BEGIN " +
                "  RETURN x = 0; " +
                "END;"
            );

            IfDatabase("mysql").Execute.Sql("DROP TRIGGER IF EXISTS `ins_peak`;");
            // ins_peak looks up the parent chromatogram's day and assay-type flag. If no
            // chromatogram row matches, SELECT INTO leaves vDate NULL and vGoto at its False
            // default, and the trigger leaves without changes. Otherwise it adds the peak to the
            // bucket for that day and the peak's index, or creates that bucket with count 1. For
            // example, a bucket with area 10 and count 2 plus a new peak with area 4 becomes area
            // 14 with count 3.
            IfDatabase("mysql").Execute.Sql(
                "CREATE TRIGGER `ins_peak` AFTER INSERT ON `peak` FOR EACH ROW proc:BEGIN " +
                "  DECLARE vId INT; " +
                "  DECLARE vDate DATE; " +
                "  DECLARE vGoto BOOL DEFAULT False; " +
                "  SELECT HAS_DATE(`assaydate`), HAS_CHECKCHRM(`assaytype`) " +
                "  INTO vDate, vGoto " +
                "  FROM `chromatogram` WHERE `id` = NEW.`chromatogramid`; " +
                "  IF vDate IS NULL OR NOT vGoto THEN " +
                "    LEAVE proc; " +
                "  END IF; " +
                "  SELECT `id` INTO vId " +
                "  FROM `middlepeak` " +
                "  WHERE `date` = vDate AND `index` = NEW.`index`; " +
                "  IF vId IS NOT NULL THEN " +
                "    UPDATE `middlepeak` " +
                "    SET " +
                "      `area` = `area` + NEW.`area`, " +
                "      `height` = `height` + NEW.`height`, " +
                "      `concentration` = `concentration` + NEW.`concentration`, " +
                "      `count` = `count` + 1 " +
                "    WHERE `id` = vId; " +
                "  ELSE " +
                "    INSERT INTO `middlepeak` " +
                "    (`date`, `index`, `area`, `height`, `concentration`, `count`) " +
                "    VALUES (vDate, NEW.`index`, NEW.`area`, NEW.`height`, NEW.`concentration`, 1); " +
                "  END IF; " +
                "END;"
            );

            // The update trigger below sets vId to NULL before its second lookup. A SELECT INTO
            // that matches no row keeps the variable's earlier value, so without the reset a
            // missing target bucket would be taken for the old one, and the old bucket would be
            // updated instead of a new one being inserted.
            IfDatabase("mysql").Execute.Sql("DROP TRIGGER IF EXISTS `upd_peak`;");
            // upd_peak takes one of two paths. When neither index nor chromatogramid changed, the
            // peak stays in its bucket, so its old values are subtracted and the new ones added
            // while count stays the same; for example, area 14 with an old value of 4 and a new
            // value of 6 becomes 16. When either one changed, the peak is first taken out of the
            // old chromatogram's bucket for the old index (values subtracted, count minus 1), then
            // added to the new chromatogram's bucket for the new index, which is created with
            // count 1 if it is missing.
            IfDatabase("mysql").Execute.Sql(
                "CREATE TRIGGER `upd_peak` AFTER UPDATE ON `peak` FOR EACH ROW proc:BEGIN " +
                "  DECLARE vId INT; " +
                "  DECLARE vDate DATE; " +
                "  DECLARE vGoto BOOL DEFAULT False; " +
                "  IF OLD.`index` = NEW.`index` AND OLD.`chromatogramid` = NEW.`chromatogramid` THEN " +
                "    SELECT HAS_DATE(`assaydate`), HAS_CHECKCHRM(`assaytype`) " +
                "    INTO vDate, vGoto " +
                "    FROM `chromatogram` WHERE `id` = NEW.`chromatogramid`; " +
                "    IF vDate IS NULL OR NOT vGoto THEN " +
                "      LEAVE proc; " +
                "    END IF; " +
                "    SELECT `id` INTO vId " +
                "    FROM `middlepeak` " +
                "    WHERE `date` = vDate AND `index` = OLD.`index`; " +
                "    IF vId IS NOT NULL THEN " +
                "      IF NOT vGoto THEN " +
                "        UPDATE `middlepeak` " +
                "        SET " +
                "          `area` = `area` - OLD.`area`, " +
                "          `height` = `height` - OLD.`height`, " +
                "          `concentration` = `concentration` - OLD.`concentration` " +
                "        WHERE `id` = vId; " +
                "      ELSE " +
                "        UPDATE `middlepeak` " +
                "        SET " +
                "          `area` = `area` - OLD.`area` + NEW.`area`, " +
                "          `height` = `height` - OLD.`height` + NEW.`height`, " +
                "          `concentration` = `concentration` - OLD.`concentration` + NEW.`concentration` " +
                "        WHERE `id` = vId; " +
                "      END IF;" +
                "    ELSE " +
                "      INSERT INTO `middlepeak` " +
                "      (`date`, `index`, `area`, `height`, `concentration`, `count`) " +
                "      VALUES (vDate, NEW.`index`, NEW.`area`, NEW.`height`, NEW.`concentration`, 1); " +
                "    END IF; " +
                "  ELSE " +
                "    SELECT HAS_DATE(`assaydate`), HAS_CHECKCHRM(`assaytype`) " +
                "    INTO vDate, vGoto " +
                "    FROM `chromatogram` WHERE `id` = OLD.`chromatogramid`; " +
                "    IF vDate IS NOT NULL AND vGoto THEN " +
                "      SELECT `id` INTO vId " +
                "      FROM `middlepeak` " +
                "      WHERE `date` = vDate AND `index` = OLD.`index`; " +
                "      IF vId IS NOT NULL THEN " +
                "        UPDATE `middlepeak` " +
                "        SET " +
                "          `area` = `area` - OLD.`area`, " +
                "          `height` = `height` - OLD.`height`, " +
                "          `concentration` = `concentration` - OLD.`concentration`, " +
                "          `count` = `count` - 1 " +
                "        WHERE `id` = vId; " +
                "      END IF; " +
                "    END IF; " +
                "    SELECT HAS_DATE(`assaydate`), HAS_CHECKCHRM(`assaytype`) " +
                "    INTO vDate, vGoto " +
                "    FROM `chromatogram` WHERE `id` = NEW.`chromatogramid`; " +
                "    IF NOT vGoto THEN " +
                "      LEAVE proc; " +
                "    END IF; " +
                "    SET vId = NULL; " +
                "    IF vDate IS NOT NULL THEN " +
                "      SELECT `id` INTO vId " +
                "      FROM `middlepeak` " +
                "      WHERE `date` = vDate AND `index` = NEW.`index`; " +
                "      IF vId IS NOT NULL THEN " +
                "        UPDATE `middlepeak` " +
                "        SET " +
                "          `area` = `area` + NEW.`area`, " +
                "          `height` = `height` + NEW.`height`, " +
                "          `concentration` = `concentration` + NEW.`concentration`, " +
                "          `count` = `count` + 1 " +
                "        WHERE `id` = vId; " +
                "      ELSE " +
                "        INSERT INTO `middlepeak` " +
                "        (`date`, `index`, `area`, `height`, `concentration`, `count`) " +
                "        VALUES (vDate, NEW.`index`, NEW.`area`, NEW.`height`, NEW.`concentration`, 1); " +
                "      END IF; " +
                "    END IF; " +
                "  END IF; " +
                "END;"
            );

            // Dropping before creating again keeps Down repeatable when del_peak already exists.
            IfDatabase("mysql").Execute.Sql("DROP TRIGGER IF EXISTS `del_peak`;");
            // del_peak uses the same parent lookup and early exit as ins_peak, but keyed on the
            // OLD row. If the bucket holds more than one peak, the deleted values are subtracted
            // and count drops by 1, so count 3 with area 14, minus a peak with area 4, becomes
            // count 2 with area 10. If count is 1, the bucket row is deleted instead of being kept
            // with zero sums.
            IfDatabase("mysql").Execute.Sql(
                "CREATE TRIGGER `del_peak` AFTER DELETE ON `peak` FOR EACH ROW proc:BEGIN " +
                "  DECLARE vId INT; " +
                "  DECLARE vDate DATE; " +
                "  DECLARE vCount LONG; " +
                "  DECLARE vGoto BOOL DEFAULT False; " +
                "  SELECT HAS_DATE(`assaydate`), HAS_CHECKCHRM(`assaytype`) " +
                "  INTO vDate, vGoto " +
                "  FROM `chromatogram` WHERE `id` = OLD.`chromatogramid`; " +
                "  IF vDate IS NULL OR NOT vGoto THEN " +
                "    LEAVE proc; " +
                "  END IF; " +
                "  SELECT `id`, `count` INTO vId, vCount " +
                "  FROM `middlepeak` " +
                "  WHERE `date` = vDate AND `index` = OLD.`index`; " +
                "  IF vId IS NOT NULL THEN " +
                "    IF vCount > 1 THEN " +
                "      UPDATE `middlepeak` " +
                "      SET " +
                "        `area` = `area` - OLD.`area`, " +
                "        `height` = `height` - OLD.`height`, " +
                "        `concentration` = `concentration` - OLD.`concentration`, " +
                "        `count` = `count` - 1 " +
                "      WHERE `id` = vId; " +
                "    ELSE " +
                "      DELETE FROM `middlepeak` " +
                "      WHERE `id` = vId; " +
                "    END IF; " +
                "  END IF; " +
                "END;"
            );

            IfDatabase("mysql").Execute.Sql("DROP TRIGGER IF EXISTS `ins_chromatogram`;");
            // ins_chromatogram mirrors ins_peak one level up. The bucket is keyed by day alone,
            // and the assay type is checked on the inserted row itself instead of through a
            // lookup. All eighteen values are added and count goes up by 1, or a new bucket for
            // that day is inserted with count 1.
            IfDatabase("mysql").Execute.Sql(
                "CREATE TRIGGER `ins_chromatogram` AFTER INSERT ON `chromatogram` FOR EACH ROW proc:BEGIN " +
                "  DECLARE vId INT; " +
                "  IF NOT HAS_CHECKCHRM(NEW.`assaytype`) THEN " +
                "    LEAVE proc; " +
                "  END IF; " +
                "  SELECT `id` INTO vId " +
                "  FROM `middlechromatogram` " +
                "  WHERE `date` = HAS_DATE(NEW.`assaydate`); " +
                "  IF vId IS NOT NULL THEN " +
                "    UPDATE `middlechromatogram` " +
                "    SET " +
                "      `zmix` = `zmix` + NEW.`zmix`, " +
                "      `m` = `m` + NEW.`m`, " +
                "      `hmolv` = `hmolv` + NEW.`hmolv`, " +
                "      `hmoln` = `hmoln` + NEW.`hmoln`, " +
                "      `hmassv` = `hmassv` + NEW.`hmassv`, " +
                "      `hmassn` = `hmassn` + NEW.`hmassn`, " +
                "      `hvolv0` = `hvolv0` + NEW.`hvolv0`, " +
                "      `hvoln0` = `hvoln0` + NEW.`hvoln0`, " +
                "      `hvolv` = `hvolv` + NEW.`hvolv`, " +
                "      `hvoln` = `hvoln` + NEW.`hvoln`, " +
                "      `ro0` = `ro0` + NEW.`ro0`, " +
                "      `ro` = `ro` + NEW.`ro`, " +
                "      `d0` = `d0` + NEW.`d0`, " +
                "      `d` = `d` + NEW.`d`, " +
                "      `wobbev0` = `wobbev0` + NEW.`wobbev0`, " +
                "      `wobben0` = `wobben0` + NEW.`wobben0`, " +
                "      `wobbev` = `wobbev` + NEW.`wobbev`, " +
                "      `wobben` = `wobben` + NEW.`wobben`, " +
                "      `count` = `count` + 1 " +
                "    WHERE `id` = vId; " +
                "  ELSE " +
                "    INSERT INTO `middlechromatogram` " +
                "    ( " +
                "      `date`, `zmix`, `m`, `hmolv`, `hmoln`, " +
                "      `hmassv`, `hmassn`, `hvolv0`, `hvoln0`, " +
                "      `hvolv`, `hvoln`, `ro0`, `ro`, " +
                "      `d0`, `d`, `wobbev0`, `wobben0`, " +
                "      `wobbev`, `wobben`, `count`) " +
                "    VALUES ( " +
                "      HAS_DATE(NEW.`assaydate`), NEW.`zmix`, NEW.`m`, NEW.`hmolv`, NEW.`hmoln`, " +
                "      NEW.`hmassv`, NEW.`hmassn`, NEW.`hvolv0`, NEW.`hvoln0`, " +
                "      NEW.`hvolv`, NEW.`hvoln`, NEW.`ro0`, NEW.`ro`, " +
                "      NEW.`d0`, NEW.`d`, NEW.`wobbev0`, NEW.`wobben0`, " +
                "      NEW.`wobbev`, NEW.`wobben`, 1); " +
                "  END IF; " +
                "END;"
            );

            // upd_chromatogram compares the full assaydate. A change of time within the same day
            // therefore takes the second path: the row is subtracted from its bucket and added
            // back to that same bucket, so count ends where it started.
            IfDatabase("mysql").Execute.Sql("DROP TRIGGER IF EXISTS `upd_chromatogram`;");
            // When both date and type are unchanged, the trigger applies the difference in place;
            // for example, a bucket zmix of 5 with an old value of 2 and a new value of 3 becomes
            // 6, and count stays the same. If no bucket exists for that day, one is inserted.
            // Otherwise the old row is subtracted from the old day's bucket, with count minus 1,
            // only if the old type qualified. vId is then reset, and if the new type qualifies,
            // the row is added to the new day's bucket or a new bucket is created.
            IfDatabase("mysql").Execute.Sql(
                "CREATE TRIGGER `upd_chromatogram` AFTER UPDATE ON `chromatogram` FOR EACH ROW proc:BEGIN " +
                "  DECLARE vId INT; " +
                "  IF OLD.`assaydate` = NEW.`assaydate` AND OLD.`assaytype` = NEW.`assaytype` THEN " +
                "    IF NOT HAS_CHECKCHRM(NEW.`assaytype`) THEN " +
                "      LEAVE proc; " +
                "    END IF; " +
                "    SELECT `id` INTO vId " +
                "    FROM `middlechromatogram` " +
                "    WHERE `date` = HAS_DATE(OLD.`assaydate`); " +
                "    IF vId IS NOT NULL THEN " +
                "      UPDATE `middlechromatogram` " +
                "      SET " +
                "        `zmix` = `zmix` - OLD.`zmix` + NEW.`zmix`, " +
                "        `m` = `m` - OLD.`m` + NEW.`m`, " +
                "        `hmolv` = `hmolv` - OLD.`hmolv` + NEW.`hmolv`, " +
                "        `hmoln` = `hmoln` - OLD.`hmoln` + NEW.`hmoln`, " +
                "        `hmassv` = `hmassv` - OLD.`hmassv` + NEW.`hmassv`, " +
                "        `hmassn` = `hmassn` - OLD.`hmassn` + NEW.`hmassn`, " +
                "        `hvolv0` = `hvolv0` - OLD.`hvolv0` + NEW.`hvolv0`, " +
                "        `hvoln0` = `hvoln0` - OLD.`hvoln0` + NEW.`hvoln0`, " +
                "        `hvolv` = `hvolv` - OLD.`hvolv` + NEW.`hvolv`, " +
                "        `hvoln` = `hvoln` - OLD.`hvoln` + NEW.`hvoln`, " +
                "        `ro0` = `ro0` - OLD.`ro0` + NEW.`ro0`, " +
                "        `ro` = `ro` - OLD.`ro` + NEW.`ro`, " +
                "        `d0` = `d0` - OLD.`d0` + NEW.`d0`, " +
                "        `d` = `d` - OLD.`d` + NEW.`d`, " +
                "        `wobbev0` = `wobbev0` - OLD.`wobbev0` + NEW.`wobbev0`, " +
                "        `wobben0` = `wobben0` - OLD.`wobben0` + NEW.`wobben0`, " +
                "        `wobbev` = `wobbev` - OLD.`wobbev` + NEW.`wobbev`, " +
                "        `wobben` = `wobben` - OLD.`wobben` + NEW.`wobben` " +
                "      WHERE `id` = vId; " +
                "    ELSE " +
                "      INSERT INTO `middlechromatogram` " +
                "      ( " +
                "        `date`, `zmix`, `m`, `hmolv`, `hmoln`, " +
                "        `hmassv`, `hmassn`, `hvolv0`, `hvoln0`, " +
                "        `hvolv`, `hvoln`, `ro0`, `ro`, " +
                "        `d0`, `d`, `wobbev0`, `wobben0`, " +
                "        `wobbev`, `wobben`, `count`) " +
                "      VALUES ( " +
                "        HAS_DATE(NEW.`assaydate`), NEW.`zmix`, NEW.`m`, NEW.`hmolv`, NEW.`hmoln`, " +
                "        NEW.`hmassv`, NEW.`hmassn`, NEW.`hvolv0`, NEW.`hvoln0`, " +
                "        NEW.`hvolv`, NEW.`hvoln`, NEW.`ro0`, NEW.`ro`, " +
                "        NEW.`d0`, NEW.`d`, NEW.`wobbev0`, NEW.`wobben0`, " +
                "        NEW.`wobbev`, NEW.`wobben`, 1); " +
                "    END IF; " +
                "  ELSE " +
                "    SELECT `id` INTO vId " +
                "    FROM `middlechromatogram` " +
                "    WHERE `date` = HAS_DATE(OLD.`assaydate`); " +
                "    IF vId IS NOT NULL AND HAS_CHECKCHRM(OLD.`assaytype`) THEN " +
                "      UPDATE `middlechromatogram` " +
                "      SET " +
                "        `zmix` = `zmix` - OLD.`zmix`, " +
                "        `m` = `m` - OLD.`m`, " +
                "        `hmolv` = `hmolv` - OLD.`hmolv`, " +
                "        `hmoln` = `hmoln` - OLD.`hmoln`, " +
                "        `hmassv` = `hmassv` - OLD.`hmassv`, " +
                "        `hmassn` = `hmassn` - OLD.`hmassn`, " +
                "        `hvolv0` = `hvolv0` - OLD.`hvolv0`, " +
                "        `hvoln0` = `hvoln0` - OLD.`hvoln0`, " +
                "        `hvolv` = `hvolv` - OLD.`hvolv`, " +
                "        `hvoln` = `hvoln` - OLD.`hvoln`, " +
                "        `ro0` = `ro0` - OLD.`ro0`, " +
                "        `ro` = `ro` - OLD.`ro`, " +
                "        `d0` = `d0` - OLD.`d0`, " +
                "        `d` = `d` - OLD.`d`, " +
                "        `wobbev0` = `wobbev0` - OLD.`wobbev0`, " +
                "        `wobben0` = `wobben0` - OLD.`wobben0`, " +
                "        `wobbev` = `wobbev` - OLD.`wobbev`, " +
                "        `wobben` = `wobben` - OLD.`wobben`, " +
                "        `count` = `count` - 1 " +
                "      WHERE `id` = vId; " +
                "    END IF; " +
                "    IF NOT HAS_CHECKCHRM(NEW.`assaytype`) THEN " +
                "      LEAVE proc; " +
                "    END IF; " +
                "    SET vId = NULL; " +
                "    SELECT `id` INTO vId " +
                "    FROM `middlechromatogram` " +
                "    WHERE `date` = HAS_DATE(NEW.`assaydate`); " +
                "    IF vId IS NOT NULL THEN " +
                "      UPDATE `middlechromatogram` " +
                "      SET " +
                "        `zmix` = `zmix` + NEW.`zmix`, " +
                "        `m` = `m` + NEW.`m`, " +
                "        `hmolv` = `hmolv` + NEW.`hmolv`, " +
                "        `hmoln` = `hmoln` + NEW.`hmoln`, " +
                "        `hmassv` = `hmassv` + NEW.`hmassv`, " +
                "        `hmassn` = `hmassn` + NEW.`hmassn`, " +
                "        `hvolv0` = `hvolv0` + NEW.`hvolv0`, " +
                "        `hvoln0` = `hvoln0` + NEW.`hvoln0`, " +
                "        `hvolv` = `hvolv` + NEW.`hvolv`, " +
                "        `hvoln` = `hvoln` + NEW.`hvoln`, " +
                "        `ro0` = `ro0` + NEW.`ro0`, " +
                "        `ro` = `ro` + NEW.`ro`, " +
                "        `d0` = `d0` + NEW.`d0`, " +
                "        `d` = `d` + NEW.`d`, " +
                "        `wobbev0` = `wobbev0` + NEW.`wobbev0`, " +
                "        `wobben0` = `wobben0` + NEW.`wobben0`, " +
                "        `wobbev` = `wobbev` + NEW.`wobbev`, " +
                "        `wobben` = `wobben` + NEW.`wobben`, " +
                "        `count` = `count` + 1 " +
                "      WHERE `id` = vId; " +
                "    ELSE " +
                "      INSERT INTO `middlechromatogram` " +
                "      ( " +
                "        `date`, `zmix`, `m`, `hmolv`, `hmoln`, " +
                "        `hmassv`, `hmassn`, `hvolv0`, `hvoln0`, " +
                "        `hvolv`, `hvoln`, `ro0`, `ro`, " +
                "        `d0`, `d`, `wobbev0`, `wobben0`, " +
                "        `wobbev`, `wobben`, `count`) " +
                "      VALUES ( " +
                "        HAS_DATE(NEW.`assaydate`), NEW.`zmix`, NEW.`m`, NEW.`hmolv`, NEW.`hmoln`, " +
                "        NEW.`hmassv`, NEW.`hmassn`, NEW.`hvolv0`, NEW.`hvoln0`, " +
                "        NEW.`hvolv`, NEW.`hvoln`, NEW.`ro0`, NEW.`ro`, " +
                "        NEW.`d0`, NEW.`d`, NEW.`wobbev0`, NEW.`wobben0`, " +
                "        NEW.`wobbev`, NEW.`wobben`, 1); " +
                "    END IF; " +
                "  END IF; " +
                "END;"
            );

            // Dropping before creating again keeps Down repeatable when del_chromatogram already
            // exists.
            IfDatabase("mysql").Execute.Sql("DROP TRIGGER IF EXISTS `del_chromatogram`;");
            // del_chromatogram mirrors del_peak on the day bucket. Rows whose type does not
            // qualify are skipped. A bucket with a count above 1 has the deleted row's eighteen
            // values subtracted and its count reduced by 1, and a bucket holding only this row is
            // deleted.
            IfDatabase("mysql").Execute.Sql(
                "CREATE TRIGGER `del_chromatogram` AFTER DELETE ON `chromatogram` FOR EACH ROW proc:BEGIN " +
                "  DECLARE vId INT; " +
                "  DECLARE vCount LONG; " +
                "  IF NOT HAS_CHECKCHRM(OLD.`assaytype`) THEN " +
                "    LEAVE proc; " +
                "  END IF; " +
                "  SELECT `id`, `count` INTO vId, vCount " +
                "  FROM `middlechromatogram` " +
                "  WHERE `date` = HAS_DATE(OLD.`assaydate`); " +
                "  IF vId IS NOT NULL THEN " +
                "    IF vCount > 1 THEN " +
                "      UPDATE `middlechromatogram` " +
                "      SET " +
                "        `zmix` = `zmix` - OLD.`zmix`, " +
                "        `m` = `m` - OLD.`m`, " +
                "        `hmolv` = `hmolv` - OLD.`hmolv`, " +
                "        `hmoln` = `hmoln` - OLD.`hmoln`, " +
                "        `hmassv` = `hmassv` - OLD.`hmassv`, " +
                "        `hmassn` = `hmassn` - OLD.`hmassn`, " +
                "        `hvolv0` = `hvolv0` - OLD.`hvolv0`, " +
                "        `hvoln0` = `hvoln0` - OLD.`hvoln0`, " +
                "        `hvolv` = `hvolv` - OLD.`hvolv`, " +
                "        `hvoln` = `hvoln` - OLD.`hvoln`, " +
                "        `ro0` = `ro0` - OLD.`ro0`, " +
                "        `ro` = `ro` - OLD.`ro`, " +
                "        `d0` = `d0` - OLD.`d0`, " +
                "        `d` = `d` - OLD.`d`, " +
                "        `wobbev0` = `wobbev0` - OLD.`wobbev0`, " +
                "        `wobben0` = `wobben0` - OLD.`wobben0`, " +
                "        `wobbev` = `wobbev` - OLD.`wobbev`, " +
                "        `wobben` = `wobben` - OLD.`wobben`, " +
                "        `count` = `count` - 1 " +
                "      WHERE `id` = vId; " +
                "    ELSE " +
                "      DELETE FROM `middlechromatogram` " +
                "      WHERE `id` = vId; " +
                "    END IF; " +
                "  END IF; " +
                "END;"
            );
        }
    }
}
