/*
 * Schema migration 69 for FluentMigrator creates the verificationresult table in Up and removes it
 * in Down. The runner applies Up when the database moves to version 69 or later and calls Down
 * when rolling back below it. The number in the Migration attribute sets its order among the other
 * migrations.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    /// <summary>
    /// Добавление таблицы результатов проверки.
    /// </summary>
    /// <seealso cref="FluentMigrator.IMigration" />
    [Migration(69)]
    public class M069AddTableVerificationResult : Migration
    {
        /// <inheritdoc />
        public override void Up()
        {
            // Every column is NotNullable, so any insert must supply a value for each one. The id
            // column is the Guid primary key, and no other index is created. Strings declared with
            // AsString() and no length get the provider's default size. The chromatograms, times
            // and areas columns are capped at 1024 characters, so longer text fails to store or is
            // cut, depending on the database.
            Create.Table("verificationresult")
                .WithColumn("id").AsGuid().NotNullable().PrimaryKey()
                .WithColumn("created").AsDateTime().NotNullable()
                .WithColumn("isok").AsBoolean().NotNullable()
                .WithColumn("channelnum").AsInt32().NotNullable()
                .WithColumn("column").AsString().NotNullable()
                .WithColumn("devicenum").AsString().NotNullable()
                .WithColumn("detectornum").AsString().NotNullable()
                .WithColumn("detector").AsInt32().NotNullable()
                .WithColumn("mixture").AsInt32().NotNullable()
                .WithColumn("component").AsString().NotNullable()
                .WithColumn("concentration").AsDouble().NotNullable()
                .WithColumn("volume").AsDouble().NotNullable()
                .WithColumn("consumption").AsDouble().NotNullable()
                .WithColumn("division").AsDouble().NotNullable()
                .WithColumn("valvetemp").AsDouble().NotNullable()
                .WithColumn("valvepressure").AsDouble().NotNullable()
                .WithColumn("voltage").AsDouble().NotNullable()
                .WithColumn("frequency").AsDouble().NotNullable()
                .WithColumn("temperature").AsDouble().NotNullable()
                .WithColumn("pressure").AsDouble().NotNullable()
                .WithColumn("timersd").AsDouble().NotNullable()
                .WithColumn("timersdcheck").AsDouble().NotNullable()
                .WithColumn("arearsd").AsDouble().NotNullable()
                .WithColumn("arearsdcheck").AsDouble().NotNullable()
                .WithColumn("noise").AsDouble().NotNullable()
                .WithColumn("noisecheck").AsDouble().NotNullable()
                .WithColumn("drift").AsDouble().NotNullable()
                .WithColumn("driftcheck").AsDouble().NotNullable()
                .WithColumn("detectionlimit").AsDouble().NotNullable()
                .WithColumn("detectionlimitcheck").AsDouble().NotNullable()
                .WithColumn("chromatograms").AsString(1024).NotNullable()
                .WithColumn("times").AsString(1024).NotNullable()
                .WithColumn("areas").AsString(1024).NotNullable();
        }

        /// <inheritdoc />
        public override void Down()
        {
            // Dropping the table also deletes every stored row, so a rollback below version 69
            // loses all results written after Up.
            Delete.Table("verificationresult");
        }
    }
}
