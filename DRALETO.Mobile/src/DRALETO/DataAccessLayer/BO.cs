/*
 * Keeps password recovery records in a local SQLite table through static methods; saving either
 * assigns the next id or replaces the row that has the same id.
 */
using System.Collections.Generic;
using System.Linq;
using DRALETO.Mobile.Application;

namespace DRALETO.DTO.Extensions
{
    /// <summary>
    /// Empty marker so that the DRALETO.DTO.Extensions namespace exists for code that imports it.
    /// </summary>
    internal static class NamespaceMarker { }
}

namespace DRALETO.DataAccessLayer
{
    /// <summary>
    /// Business objects that keep local records in the app's SQLite database.
    /// </summary>
    public static class BO
    {
        /// <summary>
        /// Password recovery records. A record saved with no RECOVERPASS_ID gets the next free one.
        /// </summary>
        public static class AUTH_RECOVER_PASSWORD
        {
            /// <summary>
            /// Every access runs CreateTable first, so the table is made if it is missing before
            /// any insert, delete or query.
            /// </summary>
            private static SQLite.SQLiteConnection Connection
            {
                get
                {
                    var connection = Settings.DbConnection.GetConnection();
                    connection.CreateTable<DTO.AUTH_RECOVER_PASSWORD>();
                    return connection;
                }
            }

            public static long? Save(DTO.AUTH_RECOVER_PASSWORD item)
            {
                if (item.RECOVERPASS_ID == 0)
                {
                    // The next id is the highest stored one plus one: stored ids 3 and 7 give 8,
                    // and an empty table gives 0 from DefaultIfEmpty, so 1.
                    item.RECOVERPASS_ID = GetAll().Select(r => r.RECOVERPASS_ID).DefaultIfEmpty().Max() + 1;
                }
                else
                {
                    // A given id replaces any stored row with that id, which is removed here
                    // before the insert.
                    DeleteAUTH_RECOVER_PASSWORD(item.RECOVERPASS_ID);
                }

                Connection.Insert(item);
                return item.RECOVERPASS_ID;
            }

            public static void DeleteAUTH_RECOVER_PASSWORD(long id)
            {
                Connection.Execute("DELETE FROM AUTH_RECOVER_PASSWORD WHERE RECOVERPASS_ID = ?", id);
            }

            public static DTO.AUTH_RECOVER_PASSWORD GetByID(long? id)
            {
                // Loads every row and filters in memory; a null id matches none and gives null.
                return GetAll().FirstOrDefault(r => r.RECOVERPASS_ID == id);
            }

            public static List<DTO.AUTH_RECOVER_PASSWORD> GetAll()
            {
                return Connection.Table<DTO.AUTH_RECOVER_PASSWORD>().ToList();
            }
        }
    }
}
