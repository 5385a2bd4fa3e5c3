/*
 * Declares one operation, Up, that callers invoke to run migrations.
 */
namespace Veltatec.DataBase;

public interface IMigrationService
{
	void Up();
}
