/*
 * Keeps the current patient record in a local SQLite table at the given path and treats that table
 * as a single slot. Every operation except a null SaveData opens the connection lazily on first
 * use and creates the table if it is missing. PasienAktif reads back the first row, or null if the
 * table is empty.
 */
using QuaneTor.Models;
using SQLite;

namespace QuaneTor.Services
{
    public class PasienSqlite
    {

        private string _dbPath;
        private SQLiteConnection _sqlDb { get; set; }
        public PasienSqlite(string path)
        {
            _dbPath = path;
        }

        private void InitializeDb()
        {
            _sqlDb ??= new SQLiteConnection(_dbPath, storeDateTimeAsTicks: true);
            _sqlDb.CreateTable<DataPasienModels>();
        }


        public DataPasienModels PasienAktif
        {
            get
            {
                InitializeDb();
                var pasien = _sqlDb.Table<DataPasienModels>().FirstOrDefault();
                if (pasien is not null)
                {
                    return pasien;
                }
                return null;
            }
        }

        /// <summary>
        /// A non-null context first clears the table through ResetTableData, which also opens the
        /// connection, so after the insert the stored row is the only one left.
        /// </summary>
        public int SaveData(DataPasienModels context)
        {
            if(context != null)
            {
                ResetTableData();
            }
            return _sqlDb.Insert(context);
        }
        public int UpdateData(DataPasienModels context)
        {
            InitializeDb();
            return _sqlDb.Update(context);
        }
        public int DeleteData(DataPasienModels context)
        {
            InitializeDb();
            return _sqlDb.Delete(context);
        }
        public int ResetTableData()
        {
            InitializeDb();
            return _sqlDb.DeleteAll<DataPasienModels>();
        }
    }
}
