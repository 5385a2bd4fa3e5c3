/*
 * Initialization contract with two flags: delete existing data, recreate tables.
 */
namespace Veltatec.DataBase
{
    public interface IDbMemory
    {
        void Init(bool deleteExistingData, bool recreateTables);
    }
}
