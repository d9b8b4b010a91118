/*
 * Local SQLite store of server entries, kept as ServerAkses rows. The connection is opened lazily
 * by whichever member is used first, and the table is created if it is missing. ServerName returns
 * the address of an active row, and the other members list, insert, update or delete rows.
 * Generateserverall seeds three entries, of which only the first is marked active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneTor.Models;
using SQLite;

namespace QuaneTor.Services
{
    public class ServerSqlite
    {
        private SQLiteConnection _sqlDb;
        private readonly string _dbPath;
        
        public ServerSqlite(string path)
        {
            _dbPath = path;
        }
        private void InitializeDb()
        {
            // The connection is opened on the first call and shared by every later call (and
            // thread; SQLite serialises them on it); the table is created if missing.
            _sqlDb ??= new SQLiteConnection(_dbPath);
            _sqlDb.CreateTable<ServerAkses>();
        }

        public string ServerName
        {
            get
            {
                InitializeDb();
                // The query applies no ordering, so with several active rows the first one
                // returned wins; with none, the property returns an empty string.
                var hasilri = _sqlDb.Table<ServerAkses>().FirstOrDefault(x => x.IsAktif);
                if (hasilri != null)
                {
                    return hasilri.Server;
                }

                return String.Empty;
            }
        }

        public IEnumerable<ServerAkses> LoadAll()
        {
            InitializeDb();
            // All rows are loaded into memory before sorting by Nama. The OrderBy is deferred
            // until the caller enumerates the result.
            return _sqlDb.Table<ServerAkses>().ToList().OrderBy(x => x.Nama);
        }

        public int SaveData(ServerAkses context)
        {
            InitializeDb();
            // Returns the number of rows inserted, as reported by sqlite-net.
            return _sqlDb.Insert(context);
        }

        public int UpdateData(ServerAkses context)
        {
            InitializeDb();
            return _sqlDb.Update(context);
        }

        public int DeleteData(ServerAkses context)
        {
            InitializeDb();
            return _sqlDb.Delete(context);
        }

        public int ResetTableData()
        {
            InitializeDb();
            // Removes every ServerAkses row and returns the number deleted; a later ServerName
            // then returns an empty string.
            return _sqlDb.DeleteAll<ServerAkses>();
        }

        public void Generateserverall()
        {
            InitializeDb();
            // The entries are added with plain inserts, with no check for existing rows, and each
            // call adds three more.
            SaveData(new ServerAkses()
            {
                Nama = "Operasional",
                // API_SERVER_URL (bila diisi) menggantikan alamat server operasional.
                Server = Environment.GetEnvironmentVariable("API_SERVER_URL") ?? @"https://dev-ro.hospital.example/api/",
                IsAktif = true
            });
            SaveData(new ServerAkses()
            {
                Nama = "Operasional Lokal",
                Server = @"http://172.16.0.165:5511/api/",
                IsAktif = false
            });
            SaveData(new ServerAkses()
            {
                Nama = "Tester",
                Server = @"https://hospital.example:5512/api/",
                IsAktif = false
            });
        }
    }
}
