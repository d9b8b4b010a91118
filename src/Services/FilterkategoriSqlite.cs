using QuaneTor.Models;
using SQLite;



namespace QuaneTor.Services
{
    /// <summary>
    /// Local SQLite store for the categories the user has selected.
    /// </summary>
    public class FilterkategoriSqlite
    {
        private string _dbPath;
        private SQLiteConnection _sqlDb { get; set; }
        public FilterkategoriSqlite(string path)
        {
            _dbPath = path;
        }

        /// <summary>
        /// Runs before every operation. It opens the connection on the first call and reuses it
        /// after, and creates the table if it is missing, so no call depends on an earlier call.
        /// </summary>
        private void InitializeDb()
        {
            // storeDateTimeAsTicks must stay the same for every connection to this file. Otherwise
            // DateTime columns are read back differently.
            _sqlDb ??= new SQLiteConnection(_dbPath, storeDateTimeAsTicks: true);
            _sqlDb.CreateTable<KategoriberitapromkesModels>();
        }


        /// <summary>
        /// Every row in the table counts as a selected category. The ToList result is not null, so
        /// an empty table gives an empty list.
        /// </summary>
        public List<KategoriberitapromkesModels> KategoriSelected
        {
            get
            {
                InitializeDb();
                var kategori = _sqlDb.Table<KategoriberitapromkesModels>().ToList();
                if (kategori is not null)
                {
                    return kategori;
                }
                return null;
            }
        }

        public int SaveData(KategoriberitapromkesModels context)
        {
            InitializeDb();
            return _sqlDb.Insert(context);
        }
        public int UpdateData(KategoriberitapromkesModels context)
        {
            InitializeDb();
            return _sqlDb.Update(context);
        }
        public int DeleteData(KategoriberitapromkesModels context)
        {
            InitializeDb();
            return _sqlDb.Delete(context);
        }
        /// <summary>
        /// Clears every selected category. It returns the number of rows deleted, which is 0 when
        /// the table is already empty.
        /// </summary>
        public int ResetTableData()
        {
            InitializeDb();
            return _sqlDb.DeleteAll<KategoriberitapromkesModels>();
        }
    }

}
