/*
 * Replaces, on MySQL only, the six triggers that keep per-date running totals in middlepeak and
 * middlechromatogram, so that only chromatogram rows whose assaytype is 0 feed those totals, and
 * puts back the unfiltered triggers on rollback. Up first creates HAS_CHECKCHRM, because every new
 * trigger body calls it. It then drops and recreates each trigger on peak and chromatogram in
 * turn. The peak triggers read the owning chromatogram row to get both the date key and the
 * assaytype test, so peak totals follow the same filter as chromatogram totals. Down drops the
 * function and restores trigger bodies that have no assaytype test.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    /// <summary>
    /// FluentMigrator orders migrations by this number and records it once applied, so Up runs when
    /// migrating to version 6 or later and Down runs when rolling back below it.
    /// </summary>
    [Migration(006)]
    public class M006UpdateTriggers : Migration
    {
        /// <summary>
        /// Every statement is wrapped in IfDatabase("mysql"), so with any other database provider
        /// this migration changes nothing. Each trigger gets its own DROP and CREATE pair because
        /// MySQL refuses to create a trigger whose name already exists.
        /// </summary>
        public override void Up()
        {
            // Returns true only when its argument equals 0. The triggers pass assaytype, so a
            // chromatogram with assaytype 5 yields false and is kept out of the totals. It has to
            // exist before any trigger below fires, which is why it is created first. The
            // semicolons inside this and the trigger bodies need no delimiter change, because each
            // body is sent as one statement rather than typed into a command-line client.
            IfDatabase("mysql").Execute.Sql(@"CREATE FUNCTION HAS_CHECKCHRM(x INT)
  RETURNS BOOL
  LANGUAGE SQL
BEGIN
  RETURN x = 0;
END;");


            // IF EXISTS lets this run on a database where ins_peak was never created. Each drop is
            // its own statement, and MySQL commits trigger DDL at once, so until the matching
            // CREATE runs, inserts on peak would not reach middlepeak.
            IfDatabase("mysql").Execute.Sql(@"DROP TRIGGER IF EXISTS `ins_peak`;");
            // After each peak insert, adds the peak's area, height and concentration to the
            // middlepeak row keyed by the chromatogram's HAS_DATE value and the peak's index, or
            // creates that row with count 1. vDate starts NULL and vGoto starts False, so if no
            // chromatogram matches chromatogramid, SELECT INTO assigns nothing and LEAVE proc
            // exits. Example: peaks with area 10 and then 14 on the same date at index 3 leave one
            // row with area 24 and count 2.
            IfDatabase("mysql").Execute.Sql(@"CREATE TRIGGER `ins_peak` AFTER INSERT ON `peak` FOR EACH ROW proc:BEGIN
  DECLARE vId INT;
  DECLARE vDate DATE;
  DECLARE vGoto BOOL DEFAULT False;

  SELECT HAS_DATE(`assaydate`), HAS_CHECKCHRM(`assaytype`)
  INTO vDate, vGoto
  FROM `chromatogram` WHERE `id` = NEW.`chromatogramid`;
  IF vDate IS NULL OR NOT vGoto THEN
    LEAVE proc;
  END IF;

  SELECT `id` INTO vId
  FROM `middlepeak`
  WHERE `date` = vDate AND `index` = NEW.`index`;

  IF vId IS NOT NULL THEN
    UPDATE `middlepeak`
    SET 
      `area` = `area` + NEW.`area`,
      `height` = `height` + NEW.`height`,
      `concentration` = `concentration` + NEW.`concentration`,
      `count` = `count` + 1
    WHERE `id` = vId;
  ELSE
    INSERT INTO `middlepeak`
    (`date`, `index`, `area`, `height`, `concentration`, `count`)
    VALUES (vDate, NEW.`index`, NEW.`area`, NEW.`height`, NEW.`concentration`, 1);
  END IF;
END;");



            // Same drop-before-create step, here for the update trigger on peak.
            IfDatabase("mysql").Execute.Sql(@"DROP TRIGGER IF EXISTS `upd_peak`;");
            // When index and chromatogramid are unchanged the bucket stays the same, so the old
            // values are swapped for the new ones and count is left alone: area 24 with old 10 and
            // new 12 becomes 26. A missing bucket is created from the new values with count 1.
            // Otherwise the old values leave the old bucket, lowering count but never deleting the
            // row, and are added to the new bucket. SET vId = NULL matters because a SELECT INTO
            // that finds no row keeps the earlier id, which would send the new values into the old
            // bucket.
            IfDatabase("mysql").Execute.Sql(@"CREATE TRIGGER `upd_peak` AFTER UPDATE ON `peak` FOR EACH ROW proc:BEGIN
  DECLARE vId INT;
  DECLARE vDate DATE;
  DECLARE vGoto BOOL DEFAULT False;

  IF OLD.`index` = NEW.`index` AND OLD.`chromatogramid` = NEW.`chromatogramid` THEN

    SELECT HAS_DATE(`assaydate`), HAS_CHECKCHRM(`assaytype`)
    INTO vDate, vGoto
    FROM `chromatogram` WHERE `id` = NEW.`chromatogramid`;
    IF vDate IS NULL OR NOT vGoto THEN
      LEAVE proc;
    END IF;

    SELECT `id` INTO vId
    FROM `middlepeak`
    WHERE `date` = vDate AND `index` = OLD.`index`;

    IF vId IS NOT NULL THEN
      IF NOT vGoto THEN
        UPDATE `middlepeak`
        SET 
          `area` = `area` - OLD.`area`,
          `height` = `height` - OLD.`height`,
          `concentration` = `concentration` - OLD.`concentration`
        WHERE `id` = vId;

      ELSE
        UPDATE `middlepeak`
        SET 
          `area` = `area` - OLD.`area` + NEW.`area`,
          `height` = `height` - OLD.`height` + NEW.`height`,
          `concentration` = `concentration` - OLD.`concentration` + NEW.`concentration`
        WHERE `id` = vId;
      END IF; 

   ELSE
      INSERT INTO `middlepeak`
      (`date`, `index`, `area`, `height`, `concentration`, `count`)
      VALUES (vDate, NEW.`index`, NEW.`area`, NEW.`height`, NEW.`concentration`, 1);
    END IF;

  ELSE

    SELECT HAS_DATE(`assaydate`), HAS_CHECKCHRM(`assaytype`)
    INTO vDate, vGoto
    FROM `chromatogram` WHERE `id` = OLD.`chromatogramid`;

    IF vDate IS NOT NULL AND vGoto THEN
      SELECT `id` INTO vId
      FROM `middlepeak`
      WHERE `date` = vDate AND `index` = OLD.`index`;

      IF vId IS NOT NULL THEN
        UPDATE `middlepeak`
        SET 
          `area` = `area` - OLD.`area`,
          `height` = `height` - OLD.`height`,
          `concentration` = `concentration` - OLD.`concentration`,
          `count` = `count` - 1
        WHERE `id` = vId;
      END IF;
    END IF;     

    SELECT HAS_DATE(`assaydate`), HAS_CHECKCHRM(`assaytype`)
    INTO vDate, vGoto
    FROM `chromatogram` WHERE `id` = NEW.`chromatogramid`;
    IF NOT vGoto THEN
      LEAVE proc;
    END IF;

    SET vId = NULL;
    IF vDate IS NOT NULL THEN
      SELECT `id` INTO vId
      FROM `middlepeak`
      WHERE `date` = vDate AND `index` = NEW.`index`;

      IF vId IS NOT NULL THEN
        UPDATE `middlepeak`
        SET 
          `area` = `area` + NEW.`area`,
          `height` = `height` + NEW.`height`,
          `concentration` = `concentration` + NEW.`concentration`,
          `count` = `count` + 1
        WHERE `id` = vId;
      ELSE
        INSERT INTO `middlepeak`
        (`date`, `index`, `area`, `height`, `concentration`, `count`)
        VALUES (vDate, NEW.`index`, NEW.`area`, NEW.`height`, NEW.`concentration`, 1);
      END IF;
    END IF; 
  END IF;
END;");



            // Replaces the delete trigger on peak, which must undo exactly what ins_peak added.
            IfDatabase("mysql").Execute.Sql(@"DROP TRIGGER IF EXISTS `del_peak`;");
            // Undoes one ins_peak contribution. If the bucket's count is above 1, the deleted
            // peak's values are subtracted and count drops by one, so area 24 with count 2, minus
            // area 10, gives 14 with count 1. At count 1 or below, the row is deleted rather than
            // left at zero. Nothing changes when the bucket is absent or the chromatogram fails
            // HAS_CHECKCHRM. Count is read in the same SELECT as the id, so the choice is made
            // against the row about to change.
            IfDatabase("mysql").Execute.Sql(@"CREATE TRIGGER `del_peak` AFTER DELETE ON `peak` FOR EACH ROW proc:BEGIN
  DECLARE vId INT;
  DECLARE vDate DATE;
  DECLARE vCount LONG;
  DECLARE vGoto BOOL DEFAULT False;

  SELECT HAS_DATE(`assaydate`), HAS_CHECKCHRM(`assaytype`)
  INTO vDate, vGoto
  FROM `chromatogram` WHERE `id` = OLD.`chromatogramid`;
  IF vDate IS NULL OR NOT vGoto THEN
    LEAVE proc;
  END IF;

  SELECT `id`, `count` INTO vId, vCount
  FROM `middlepeak`
  WHERE `date` = vDate AND `index` = OLD.`index`;

  IF vId IS NOT NULL THEN
    IF vCount > 1 THEN
      UPDATE `middlepeak`
      SET 
        `area` = `area` - OLD.`area`,
        `height` = `height` - OLD.`height`,
        `concentration` = `concentration` - OLD.`concentration`,
        `count` = `count` - 1
      WHERE `id` = vId;
    ELSE
      DELETE FROM `middlepeak`
      WHERE `id` = vId;
    END IF;
  END IF;
END;");


            // Replaces the insert trigger on chromatogram, which feeds middlechromatogram.
            IfDatabase("mysql").Execute.Sql(@"DROP TRIGGER IF EXISTS `ins_chromatogram`;");
            // Adds each of the eighteen measured columns of a new chromatogram to the
            // middlechromatogram row whose date equals HAS_DATE(assaydate), or creates that row
            // with count 1. A row whose assaytype is not 0 leaves before any lookup, so it never
            // reaches the totals. Both the lookup and the insert call HAS_DATE on the new
            // assaydate, so they agree on the key.
            IfDatabase("mysql").Execute.Sql(@"CREATE TRIGGER `ins_chromatogram` AFTER INSERT ON `chromatogram` FOR EACH ROW proc:BEGIN
  DECLARE vId INT;
  IF NOT HAS_CHECKCHRM(NEW.`assaytype`) THEN
    LEAVE proc;
  END IF;
  SELECT `id` INTO vId
  FROM `middlechromatogram`
  WHERE `date` = HAS_DATE(NEW.`assaydate`);
  IF vId IS NOT NULL THEN
    UPDATE `middlechromatogram`
    SET 
      `zmix` = `zmix` + NEW.`zmix`,
      `m` = `m` + NEW.`m`,
      `hmolv` = `hmolv` + NEW.`hmolv`,
      `hmoln` = `hmoln` + NEW.`hmoln`,
      `hmassv` = `hmassv` + NEW.`hmassv`,
      `hmassn` = `hmassn` + NEW.`hmassn`,
      `hvolv0` = `hvolv0` + NEW.`hvolv0`,
      `hvoln0` = `hvoln0` + NEW.`hvoln0`,
      `hvolv` = `hvolv` + NEW.`hvolv`,
      `hvoln` = `hvoln` + NEW.`hvoln`,
      `ro0` = `ro0` + NEW.`ro0`,
      `ro` = `ro` + NEW.`ro`,
      `d0` = `d0` + NEW.`d0`,
      `d` = `d` + NEW.`d`,
      `wobbev0` = `wobbev0` + NEW.`wobbev0`,
      `wobben0` = `wobben0` + NEW.`wobben0`,
      `wobbev` = `wobbev` + NEW.`wobbev`,
      `wobben` = `wobben` + NEW.`wobben`,
      `count` = `count` + 1
    WHERE `id` = vId;
  ELSE
    INSERT INTO `middlechromatogram`
    (
      `date`, `zmix`, `m`, `hmolv`, `hmoln`,
      `hmassv`, `hmassn`, `hvolv0`, `hvoln0`,
      `hvolv`, `hvoln`, `ro0`, `ro`,
      `d0`, `d`, `wobbev0`, `wobben0`,
      `wobbev`, `wobben`, `count`)
    VALUES (
      HAS_DATE(NEW.`assaydate`), NEW.`zmix`, NEW.`m`, NEW.`hmolv`, NEW.`hmoln`,
      NEW.`hmassv`, NEW.`hmassn`, NEW.`hvolv0`, NEW.`hvoln0`,
      NEW.`hvolv`, NEW.`hvoln`, NEW.`ro0`, NEW.`ro`,
      NEW.`d0`, NEW.`d`, NEW.`wobbev0`, NEW.`wobben0`,
      NEW.`wobbev`, NEW.`wobben`, 1);
  END IF;
END;");


            // Replaces the update trigger on chromatogram.
            IfDatabase("mysql").Execute.Sql(@"DROP TRIGGER IF EXISTS `upd_chromatogram`;");
            // If neither assaydate nor assaytype changed, the row stays in the same date bucket:
            // for assaytype 0 each column has OLD subtracted and NEW added, count is unchanged,
            // and a missing bucket is rebuilt from the new values with count 1. If either changed,
            // the old values leave the old date's bucket only when the old assaytype passed,
            // lowering count but keeping the row. The new values join the new date's bucket only
            // when the new assaytype passes. So changing assaytype from 0 to 3 removes the row's
            // share without adding it anywhere. vId is reset for the same reason as in upd_peak.
            IfDatabase("mysql").Execute.Sql(@"CREATE TRIGGER `upd_chromatogram` AFTER UPDATE ON `chromatogram` FOR EACH ROW proc:BEGIN
  DECLARE vId INT;
  IF OLD.`assaydate` = NEW.`assaydate` AND OLD.`assaytype` = NEW.`assaytype` THEN
    IF NOT HAS_CHECKCHRM(NEW.`assaytype`) THEN
      LEAVE proc;
    END IF;
    SELECT `id` INTO vId
    FROM `middlechromatogram`
    WHERE `date` = HAS_DATE(OLD.`assaydate`);
    IF vId IS NOT NULL THEN
      UPDATE `middlechromatogram`
      SET 
        `zmix` = `zmix` - OLD.`zmix` + NEW.`zmix`,
        `m` = `m` - OLD.`m` + NEW.`m`,
        `hmolv` = `hmolv` - OLD.`hmolv` + NEW.`hmolv`,
        `hmoln` = `hmoln` - OLD.`hmoln` + NEW.`hmoln`,
        `hmassv` = `hmassv` - OLD.`hmassv` + NEW.`hmassv`,
        `hmassn` = `hmassn` - OLD.`hmassn` + NEW.`hmassn`,
        `hvolv0` = `hvolv0` - OLD.`hvolv0` + NEW.`hvolv0`,
        `hvoln0` = `hvoln0` - OLD.`hvoln0` + NEW.`hvoln0`,
        `hvolv` = `hvolv` - OLD.`hvolv` + NEW.`hvolv`,
        `hvoln` = `hvoln` - OLD.`hvoln` + NEW.`hvoln`,
        `ro0` = `ro0` - OLD.`ro0` + NEW.`ro0`,
        `ro` = `ro` - OLD.`ro` + NEW.`ro`,
        `d0` = `d0` - OLD.`d0` + NEW.`d0`,
        `d` = `d` - OLD.`d` + NEW.`d`,
        `wobbev0` = `wobbev0` - OLD.`wobbev0` + NEW.`wobbev0`,
        `wobben0` = `wobben0` - OLD.`wobben0` + NEW.`wobben0`,
        `wobbev` = `wobbev` - OLD.`wobbev` + NEW.`wobbev`,
        `wobben` = `wobben` - OLD.`wobben` + NEW.`wobben`
      WHERE `id` = vId;
    ELSE
      INSERT INTO `middlechromatogram`
      (
        `date`, `zmix`, `m`, `hmolv`, `hmoln`,
        `hmassv`, `hmassn`, `hvolv0`, `hvoln0`,
        `hvolv`, `hvoln`, `ro0`, `ro`,
        `d0`, `d`, `wobbev0`, `wobben0`,
        `wobbev`, `wobben`, `count`)
      VALUES (
        HAS_DATE(NEW.`assaydate`), NEW.`zmix`, NEW.`m`, NEW.`hmolv`, NEW.`hmoln`,
        NEW.`hmassv`, NEW.`hmassn`, NEW.`hvolv0`, NEW.`hvoln0`,
        NEW.`hvolv`, NEW.`hvoln`, NEW.`ro0`, NEW.`ro`,
        NEW.`d0`, NEW.`d`, NEW.`wobbev0`, NEW.`wobben0`,
        NEW.`wobbev`, NEW.`wobben`, 1);
    END IF;
  ELSE
    SELECT `id` INTO vId
    FROM `middlechromatogram`
    WHERE `date` = HAS_DATE(OLD.`assaydate`);
    IF vId IS NOT NULL AND HAS_CHECKCHRM(OLD.`assaytype`) THEN
      UPDATE `middlechromatogram`
      SET 
        `zmix` = `zmix` - OLD.`zmix`,
        `m` = `m` - OLD.`m`,
        `hmolv` = `hmolv` - OLD.`hmolv`,
        `hmoln` = `hmoln` - OLD.`hmoln`,
        `hmassv` = `hmassv` - OLD.`hmassv`,
        `hmassn` = `hmassn` - OLD.`hmassn`,
        `hvolv0` = `hvolv0` - OLD.`hvolv0`,
        `hvoln0` = `hvoln0` - OLD.`hvoln0`,
        `hvolv` = `hvolv` - OLD.`hvolv`,
        `hvoln` = `hvoln` - OLD.`hvoln`,
        `ro0` = `ro0` - OLD.`ro0`,
        `ro` = `ro` - OLD.`ro`,
        `d0` = `d0` - OLD.`d0`,
        `d` = `d` - OLD.`d`,
        `wobbev0` = `wobbev0` - OLD.`wobbev0`,
        `wobben0` = `wobben0` - OLD.`wobben0`,
        `wobbev` = `wobbev` - OLD.`wobbev`,
        `wobben` = `wobben` - OLD.`wobben`,
        `count` = `count` - 1
      WHERE `id` = vId;
    END IF;
    IF NOT HAS_CHECKCHRM(NEW.`assaytype`) THEN
      LEAVE proc;
    END IF;
    SET vId = NULL;
    SELECT `id` INTO vId
    FROM `middlechromatogram`
    WHERE `date` = HAS_DATE(NEW.`assaydate`);
    IF vId IS NOT NULL THEN
      UPDATE `middlechromatogram`
      SET 
        `zmix` = `zmix` + NEW.`zmix`,
        `m` = `m` + NEW.`m`,
        `hmolv` = `hmolv` + NEW.`hmolv`,
        `hmoln` = `hmoln` + NEW.`hmoln`,
        `hmassv` = `hmassv` + NEW.`hmassv`,
        `hmassn` = `hmassn` + NEW.`hmassn`,
        `hvolv0` = `hvolv0` + NEW.`hvolv0`,
        `hvoln0` = `hvoln0` + NEW.`hvoln0`,
        `hvolv` = `hvolv` + NEW.`hvolv`,
        `hvoln` = `hvoln` + NEW.`hvoln`,
        `ro0` = `ro0` + NEW.`ro0`,
        `ro` = `ro` + NEW.`ro`,
        `d0` = `d0` + NEW.`d0`,
        `d` = `d` + NEW.`d`,
        `wobbev0` = `wobbev0` + NEW.`wobbev0`,
        `wobben0` = `wobben0` + NEW.`wobben0`,
        `wobbev` = `wobbev` + NEW.`wobbev`,
        `wobben` = `wobben` + NEW.`wobben`,
        `count` = `count` + 1
      WHERE `id` = vId;
    ELSE
      INSERT INTO `middlechromatogram`
      (
        `date`, `zmix`, `m`, `hmolv`, `hmoln`,
        `hmassv`, `hmassn`, `hvolv0`, `hvoln0`,
        `hvolv`, `hvoln`, `ro0`, `ro`,
        `d0`, `d`, `wobbev0`, `wobben0`,
        `wobbev`, `wobben`, `count`)
      VALUES (
        HAS_DATE(NEW.`assaydate`), NEW.`zmix`, NEW.`m`, NEW.`hmolv`, NEW.`hmoln`,
        NEW.`hmassv`, NEW.`hmassn`, NEW.`hvolv0`, NEW.`hvoln0`,
        NEW.`hvolv`, NEW.`hvoln`, NEW.`ro0`, NEW.`ro`,
        NEW.`d0`, NEW.`d`, NEW.`wobbev0`, NEW.`wobben0`,
        NEW.`wobbev`, NEW.`wobben`, 1);
    END IF;
  END IF;
END;");



            // Replaces the delete trigger on chromatogram, the last of the six.
            IfDatabase("mysql").Execute.Sql(@"DROP TRIGGER IF EXISTS `del_chromatogram`;");
            // Does for middlechromatogram what del_peak does for middlepeak. For an assaytype 0
            // row it subtracts all eighteen columns and lowers count when the date bucket holds
            // more than one chromatogram, and deletes the bucket when this was its last one. Only
            // the peak triggers change middlepeak.
            IfDatabase("mysql").Execute.Sql(@"CREATE TRIGGER `del_chromatogram` AFTER DELETE ON `chromatogram` FOR EACH ROW proc:BEGIN
  DECLARE vId INT;
  DECLARE vCount LONG;
  IF NOT HAS_CHECKCHRM(OLD.`assaytype`) THEN
    LEAVE proc;
  END IF;

  SELECT `id`, `count` INTO vId, vCount
  FROM `middlechromatogram`
  WHERE `date` = HAS_DATE(OLD.`assaydate`);
  IF vId IS NOT NULL THEN
    IF vCount > 1 THEN
      UPDATE `middlechromatogram`
      SET 
        `zmix` = `zmix` - OLD.`zmix`,
        `m` = `m` - OLD.`m`,
        `hmolv` = `hmolv` - OLD.`hmolv`,
        `hmoln` = `hmoln` - OLD.`hmoln`,
        `hmassv` = `hmassv` - OLD.`hmassv`,
        `hmassn` = `hmassn` - OLD.`hmassn`,
        `hvolv0` = `hvolv0` - OLD.`hvolv0`,
        `hvoln0` = `hvoln0` - OLD.`hvoln0`,
        `hvolv` = `hvolv` - OLD.`hvolv`,
        `hvoln` = `hvoln` - OLD.`hvoln`,
        `ro0` = `ro0` - OLD.`ro0`,
        `ro` = `ro` - OLD.`ro`,
        `d0` = `d0` - OLD.`d0`,
        `d` = `d` - OLD.`d`,
        `wobbev0` = `wobbev0` - OLD.`wobbev0`,
        `wobben0` = `wobben0` - OLD.`wobben0`,
        `wobbev` = `wobbev` - OLD.`wobbev`,
        `wobben` = `wobben` - OLD.`wobben`,
        `count` = `count` - 1
      WHERE `id` = vId;
    ELSE
      DELETE FROM `middlechromatogram`
      WHERE `id` = vId;
    END IF;
  END IF;
END;");
        }

        /// <summary>
        /// Restores trigger bodies in which every chromatogram counts toward the totals whatever
        /// its assaytype. Totals built up under the filtered triggers are left as they are; only
        /// later inserts, updates and deletes follow the restored rules.
        /// </summary>
        public override void Down()
        {
            // None of the restored trigger bodies call HAS_CHECKCHRM, so it can be dropped before
            // they are recreated.
            IfDatabase("mysql").Execute.Sql("DROP FUNCTION IF EXISTS `HAS_CHECKCHRM`;");
            // From here on, each trigger is replaced by a body that leaves out the vGoto variable
            // and the assaytype test.
            IfDatabase("mysql").Execute.Sql(@"DROP TRIGGER IF EXISTS `ins_peak`;");
            // The restored ins_peak uses the same bucket logic as Up, but the only reason it skips
            // a peak is a NULL date from its chromatogram.
            IfDatabase("mysql").Execute.Sql(@"CREATE TRIGGER `ins_peak` AFTER INSERT ON `peak` FOR EACH ROW proc:BEGIN
  DECLARE vId INT;
  DECLARE vDate DATE;

  SELECT HAS_DATE(`assaydate`)
  INTO vDate
  FROM `chromatogram` WHERE `id` = NEW.`chromatogramid`;
  IF vDate IS NULL THEN
    LEAVE proc;
  END IF;

  SELECT `id` INTO vId
  FROM `middlepeak`
  WHERE `date` = vDate AND `index` = NEW.`index`;

  IF vId IS NOT NULL THEN
    UPDATE `middlepeak`
    SET 
      `area` = `area` + NEW.`area`,
      `height` = `height` + NEW.`height`,
      `concentration` = `concentration` + NEW.`concentration`,
      `count` = `count` + 1
    WHERE `id` = vId;
  ELSE
    INSERT INTO `middlepeak`
    (`date`, `index`, `area`, `height`, `concentration`, `count`)
    VALUES (vDate, NEW.`index`, NEW.`area`, NEW.`height`, NEW.`concentration`, 1);
  END IF;
END;");



            // The restored update trigger on peak follows.
            IfDatabase("mysql").Execute.Sql(@"DROP TRIGGER IF EXISTS `upd_peak`;");
            // This has the same two-branch shape as in Up, without assaytype checks. In the
            // unchanged branch the date comes from OLD.chromatogramid, which equals the new value
            // there. In the moving branch the old bucket loses the values and one from count, and
            // the new bucket gains them or is created, each only when its chromatogram yields a
            // non-NULL date.
            IfDatabase("mysql").Execute.Sql(@"CREATE TRIGGER `upd_peak` AFTER UPDATE ON `peak` FOR EACH ROW proc:BEGIN
  DECLARE vId INT;
  DECLARE vDate DATE;

  IF OLD.`index` = NEW.`index` AND OLD.`chromatogramid` = NEW.`chromatogramid` THEN

    SELECT HAS_DATE(`assaydate`)
    INTO vDate
    FROM `chromatogram` WHERE `id` = OLD.`chromatogramid`;
    IF vDate IS NULL THEN
      LEAVE proc;
    END IF;

    SELECT `id` INTO vId
    FROM `middlepeak`
    WHERE `date` = vDate AND `index` = OLD.`index`;

    IF vId IS NOT NULL THEN
      UPDATE `middlepeak`
      SET 
        `area` = `area` - OLD.`area` + NEW.`area`,
        `height` = `height` - OLD.`height` + NEW.`height`,
        `concentration` = `concentration` - OLD.`concentration` + NEW.`concentration`
      WHERE `id` = vId;
    ELSE
      INSERT INTO `middlepeak`
      (`date`, `index`, `area`, `height`, `concentration`, `count`)
      VALUES (vDate, NEW.`index`, NEW.`area`, NEW.`height`, NEW.`concentration`, 1);
    END IF;

  ELSE

    SELECT HAS_DATE(`assaydate`)
    INTO vDate
    FROM `chromatogram` WHERE `id` = OLD.`chromatogramid`;

    IF vDate IS NOT NULL THEN
      SELECT `id` INTO vId
      FROM `middlepeak`
      WHERE `date` = vDate AND `index` = OLD.`index`;

      IF vId IS NOT NULL THEN
        UPDATE `middlepeak`
        SET 
          `area` = `area` - OLD.`area`,
          `height` = `height` - OLD.`height`,
          `concentration` = `concentration` - OLD.`concentration`,
          `count` = `count` - 1
        WHERE `id` = vId;
      END IF;
    END IF;     

    SELECT HAS_DATE(`assaydate`)
    INTO vDate
    FROM `chromatogram` WHERE `id` = NEW.`chromatogramid`;

    IF vDate IS NOT NULL THEN
      SELECT `id` INTO vId
      FROM `middlepeak`
      WHERE `date` = vDate AND `index` = NEW.`index`;

      IF vId IS NOT NULL THEN
        UPDATE `middlepeak`
        SET 
          `area` = `area` + NEW.`area`,
          `height` = `height` + NEW.`height`,
          `concentration` = `concentration` + NEW.`concentration`,
          `count` = `count` + 1
        WHERE `id` = vId;
      ELSE
        INSERT INTO `middlepeak`
        (`date`, `index`, `area`, `height`, `concentration`, `count`)
        VALUES (vDate, NEW.`index`, NEW.`area`, NEW.`height`, NEW.`concentration`, 1);
      END IF;
    END IF; 
  END IF;
END;");



            // The restored delete trigger on peak follows.
            IfDatabase("mysql").Execute.Sql(@"DROP TRIGGER IF EXISTS `del_peak`;");
            // Subtracts and lowers count while count is above 1 and deletes the bucket at its last
            // peak, skipping only when the chromatogram gives a NULL date.
            IfDatabase("mysql").Execute.Sql(@"CREATE TRIGGER `del_peak` AFTER DELETE ON `peak` FOR EACH ROW proc:BEGIN
  DECLARE vId INT;
  DECLARE vDate DATE;
  DECLARE vCount LONG;

  SELECT HAS_DATE(`assaydate`)
  INTO vDate
  FROM `chromatogram` WHERE `id` = OLD.`chromatogramid`;
  IF vDate IS NULL THEN
    LEAVE proc;
  END IF;

  SELECT `id`, `count` INTO vId, vCount
  FROM `middlepeak`
  WHERE `date` = vDate AND `index` = OLD.`index`;

  IF vId IS NOT NULL THEN
    IF vCount > 1 THEN
      UPDATE `middlepeak`
      SET 
        `area` = `area` - OLD.`area`,
        `height` = `height` - OLD.`height`,
        `concentration` = `concentration` - OLD.`concentration`,
        `count` = `count` - 1
      WHERE `id` = vId;
    ELSE
      DELETE FROM `middlepeak`
      WHERE `id` = vId;
    END IF;
  END IF;
END;");


            // The restored insert trigger on chromatogram follows.
            IfDatabase("mysql").Execute.Sql(@"DROP TRIGGER IF EXISTS `ins_chromatogram`;");
            // With no early exit there is no proc label or LEAVE, and every inserted chromatogram
            // is added to its date bucket or starts a new one with count 1.
            IfDatabase("mysql").Execute.Sql(@"CREATE TRIGGER `ins_chromatogram` AFTER INSERT ON `chromatogram` FOR EACH ROW BEGIN
  DECLARE vId INT;
  SELECT `id` INTO vId
  FROM `middlechromatogram`
  WHERE `date` = HAS_DATE(NEW.`assaydate`);
  IF vId IS NOT NULL THEN
    UPDATE `middlechromatogram`
    SET 
      `zmix` = `zmix` + NEW.`zmix`,
      `m` = `m` + NEW.`m`,
      `hmolv` = `hmolv` + NEW.`hmolv`,
      `hmoln` = `hmoln` + NEW.`hmoln`,
      `hmassv` = `hmassv` + NEW.`hmassv`,
      `hmassn` = `hmassn` + NEW.`hmassn`,
      `hvolv0` = `hvolv0` + NEW.`hvolv0`,
      `hvoln0` = `hvoln0` + NEW.`hvoln0`,
      `hvolv` = `hvolv` + NEW.`hvolv`,
      `hvoln` = `hvoln` + NEW.`hvoln`,
      `ro0` = `ro0` + NEW.`ro0`,
      `ro` = `ro` + NEW.`ro`,
      `d0` = `d0` + NEW.`d0`,
      `d` = `d` + NEW.`d`,
      `wobbev0` = `wobbev0` + NEW.`wobbev0`,
      `wobben0` = `wobben0` + NEW.`wobben0`,
      `wobbev` = `wobbev` + NEW.`wobbev`,
      `wobben` = `wobben` + NEW.`wobben`,
      `count` = `count` + 1
    WHERE `id` = vId;
  ELSE
    INSERT INTO `middlechromatogram`
    (
      `date`, `zmix`, `m`, `hmolv`, `hmoln`,
      `hmassv`, `hmassn`, `hvolv0`, `hvoln0`,
      `hvolv`, `hvoln`, `ro0`, `ro`,
      `d0`, `d`, `wobbev0`, `wobben0`,
      `wobbev`, `wobben`, `count`)
    VALUES (
      HAS_DATE(NEW.`assaydate`), NEW.`zmix`, NEW.`m`, NEW.`hmolv`, NEW.`hmoln`,
      NEW.`hmassv`, NEW.`hmassn`, NEW.`hvolv0`, NEW.`hvoln0`,
      NEW.`hvolv`, NEW.`hvoln`, NEW.`ro0`, NEW.`ro`,
      NEW.`d0`, NEW.`d`, NEW.`wobbev0`, NEW.`wobben0`,
      NEW.`wobbev`, NEW.`wobben`, 1);
  END IF;
END;");


            // The restored update trigger on chromatogram follows.
            IfDatabase("mysql").Execute.Sql(@"DROP TRIGGER IF EXISTS `upd_chromatogram`;");
            // An unchanged date and type replaces the old values with the new ones in place. Any
            // change subtracts the old values from the old date's bucket and adds the new ones to
            // the new date's bucket, whatever the assaytype.
            IfDatabase("mysql").Execute.Sql(@"CREATE TRIGGER `upd_chromatogram` AFTER UPDATE ON `chromatogram` FOR EACH ROW BEGIN
  DECLARE vId INT;
  IF OLD.`assaydate` = NEW.`assaydate` AND OLD.`assaytype` = NEW.`assaytype` THEN
    SELECT `id` INTO vId
    FROM `middlechromatogram`
    WHERE `date` = HAS_DATE(OLD.`assaydate`);
    IF vId IS NOT NULL THEN
      UPDATE `middlechromatogram`
      SET 
        `zmix` = `zmix` - OLD.`zmix` + NEW.`zmix`,
        `m` = `m` - OLD.`m` + NEW.`m`,
        `hmolv` = `hmolv` - OLD.`hmolv` + NEW.`hmolv`,
        `hmoln` = `hmoln` - OLD.`hmoln` + NEW.`hmoln`,
        `hmassv` = `hmassv` - OLD.`hmassv` + NEW.`hmassv`,
        `hmassn` = `hmassn` - OLD.`hmassn` + NEW.`hmassn`,
        `hvolv0` = `hvolv0` - OLD.`hvolv0` + NEW.`hvolv0`,
        `hvoln0` = `hvoln0` - OLD.`hvoln0` + NEW.`hvoln0`,
        `hvolv` = `hvolv` - OLD.`hvolv` + NEW.`hvolv`,
        `hvoln` = `hvoln` - OLD.`hvoln` + NEW.`hvoln`,
        `ro0` = `ro0` - OLD.`ro0` + NEW.`ro0`,
        `ro` = `ro` - OLD.`ro` + NEW.`ro`,
        `d0` = `d0` - OLD.`d0` + NEW.`d0`,
        `d` = `d` - OLD.`d` + NEW.`d`,
        `wobbev0` = `wobbev0` - OLD.`wobbev0` + NEW.`wobbev0`,
        `wobben0` = `wobben0` - OLD.`wobben0` + NEW.`wobben0`,
        `wobbev` = `wobbev` - OLD.`wobbev` + NEW.`wobbev`,
        `wobben` = `wobben` - OLD.`wobben` + NEW.`wobben`
      WHERE `id` = vId;
    ELSE
      INSERT INTO `middlechromatogram`
      (
        `date`, `zmix`, `m`, `hmolv`, `hmoln`,
        `hmassv`, `hmassn`, `hvolv0`, `hvoln0`,
        `hvolv`, `hvoln`, `ro0`, `ro`,
        `d0`, `d`, `wobbev0`, `wobben0`,
        `wobbev`, `wobben`, `count`)
      VALUES (
        HAS_DATE(NEW.`assaydate`), NEW.`zmix`, NEW.`m`, NEW.`hmolv`, NEW.`hmoln`,
        NEW.`hmassv`, NEW.`hmassn`, NEW.`hvolv0`, NEW.`hvoln0`,
        NEW.`hvolv`, NEW.`hvoln`, NEW.`ro0`, NEW.`ro`,
        NEW.`d0`, NEW.`d`, NEW.`wobbev0`, NEW.`wobben0`,
        NEW.`wobbev`, NEW.`wobben`, 1);
    END IF;
  ELSE
    SELECT `id` INTO vId
    FROM `middlechromatogram`
    WHERE `date` = HAS_DATE(OLD.`assaydate`);
    IF vId IS NOT NULL THEN
      UPDATE `middlechromatogram`
      SET 
        `zmix` = `zmix` - OLD.`zmix`,
        `m` = `m` - OLD.`m`,
        `hmolv` = `hmolv` - OLD.`hmolv`,
        `hmoln` = `hmoln` - OLD.`hmoln`,
        `hmassv` = `hmassv` - OLD.`hmassv`,
        `hmassn` = `hmassn` - OLD.`hmassn`,
        `hvolv0` = `hvolv0` - OLD.`hvolv0`,
        `hvoln0` = `hvoln0` - OLD.`hvoln0`,
        `hvolv` = `hvolv` - OLD.`hvolv`,
        `hvoln` = `hvoln` - OLD.`hvoln`,
        `ro0` = `ro0` - OLD.`ro0`,
        `ro` = `ro` - OLD.`ro`,
        `d0` = `d0` - OLD.`d0`,
        `d` = `d` - OLD.`d`,
        `wobbev0` = `wobbev0` - OLD.`wobbev0`,
        `wobben0` = `wobben0` - OLD.`wobben0`,
        `wobbev` = `wobbev` - OLD.`wobbev`,
        `wobben` = `wobben` - OLD.`wobben`,
        `count` = `count` - 1
      WHERE `id` = vId;
    END IF;
    SELECT `id` INTO vId
    FROM `middlechromatogram`
    WHERE `date` = HAS_DATE(NEW.`assaydate`);
    IF vId IS NOT NULL THEN
      UPDATE `middlechromatogram`
      SET 
        `zmix` = `zmix` + NEW.`zmix`,
        `m` = `m` + NEW.`m`,
        `hmolv` = `hmolv` + NEW.`hmolv`,
        `hmoln` = `hmoln` + NEW.`hmoln`,
        `hmassv` = `hmassv` + NEW.`hmassv`,
        `hmassn` = `hmassn` + NEW.`hmassn`,
        `hvolv0` = `hvolv0` + NEW.`hvolv0`,
        `hvoln0` = `hvoln0` + NEW.`hvoln0`,
        `hvolv` = `hvolv` + NEW.`hvolv`,
        `hvoln` = `hvoln` + NEW.`hvoln`,
        `ro0` = `ro0` + NEW.`ro0`,
        `ro` = `ro` + NEW.`ro`,
        `d0` = `d0` + NEW.`d0`,
        `d` = `d` + NEW.`d`,
        `wobbev0` = `wobbev0` + NEW.`wobbev0`,
        `wobben0` = `wobben0` + NEW.`wobben0`,
        `wobbev` = `wobbev` + NEW.`wobbev`,
        `wobben` = `wobben` + NEW.`wobben`,
        `count` = `count` + 1
      WHERE `id` = vId;
    ELSE
      INSERT INTO `middlechromatogram`
      (
        `date`, `zmix`, `m`, `hmolv`, `hmoln`,
        `hmassv`, `hmassn`, `hvolv0`, `hvoln0`,
        `hvolv`, `hvoln`, `ro0`, `ro`,
        `d0`, `d`, `wobbev0`, `wobben0`,
        `wobbev`, `wobben`, `count`)
      VALUES (
        HAS_DATE(NEW.`assaydate`), NEW.`zmix`, NEW.`m`, NEW.`hmolv`, NEW.`hmoln`,
        NEW.`hmassv`, NEW.`hmassn`, NEW.`hvolv0`, NEW.`hvoln0`,
        NEW.`hvolv`, NEW.`hvoln`, NEW.`ro0`, NEW.`ro`,
        NEW.`d0`, NEW.`d`, NEW.`wobbev0`, NEW.`wobben0`,
        NEW.`wobbev`, NEW.`wobben`, 1);
    END IF;
  END IF;
END;");



            // The restored delete trigger on chromatogram follows.
            IfDatabase("mysql").Execute.Sql(@"DROP TRIGGER IF EXISTS `del_chromatogram`;");
            // For every deleted chromatogram, subtracts from its date bucket and lowers count
            // while count is above 1, or deletes the bucket when count is 1 or less.
            IfDatabase("mysql").Execute.Sql(@"CREATE TRIGGER `del_chromatogram` AFTER DELETE ON `chromatogram` FOR EACH ROW BEGIN
  DECLARE vId INT;
  DECLARE vCount LONG;

  SELECT `id`, `count` INTO vId, vCount
  FROM `middlechromatogram`
  WHERE `date` = HAS_DATE(OLD.`assaydate`);
  IF vId IS NOT NULL THEN
    IF vCount > 1 THEN
      UPDATE `middlechromatogram`
      SET 
        `zmix` = `zmix` - OLD.`zmix`,
        `m` = `m` - OLD.`m`,
        `hmolv` = `hmolv` - OLD.`hmolv`,
        `hmoln` = `hmoln` - OLD.`hmoln`,
        `hmassv` = `hmassv` - OLD.`hmassv`,
        `hmassn` = `hmassn` - OLD.`hmassn`,
        `hvolv0` = `hvolv0` - OLD.`hvolv0`,
        `hvoln0` = `hvoln0` - OLD.`hvoln0`,
        `hvolv` = `hvolv` - OLD.`hvolv`,
        `hvoln` = `hvoln` - OLD.`hvoln`,
        `ro0` = `ro0` - OLD.`ro0`,
        `ro` = `ro` - OLD.`ro`,
        `d0` = `d0` - OLD.`d0`,
        `d` = `d` - OLD.`d`,
        `wobbev0` = `wobbev0` - OLD.`wobbev0`,
        `wobben0` = `wobben0` - OLD.`wobben0`,
        `wobbev` = `wobbev` - OLD.`wobbev`,
        `wobben` = `wobben` - OLD.`wobben`,
        `count` = `count` - 1
      WHERE `id` = vId;
    ELSE
      DELETE FROM `middlechromatogram`
      WHERE `id` = vId;
    END IF;
  END IF;
END;");
        }
    }
}
