/*
 * Stores and reads SQLite rows of any BaseDbObject type through one async connection, which is
 * created on first use, cached in Settings.DbConnection and shared by every repository. The
 * constructor blocks until the table for T exists. Saves look up stored rows by Id to choose
 * between insert and update, stamping insert and update times, device id and user id. Deletes
 * either set DeletedDateUtc (soft) or remove rows, and queries hide soft-deleted rows unless
 * asked. Each write path ends by setting Settings.Sync.DataIsDirty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Plugin.DeviceInfo;
using SQLite;
using DRALETO.Mobile.Database.Objects;
using DRALETO.Mobile.Application;

namespace DRALETO.Mobile.Database.Repositories
{
     
    public abstract class BaseRepository<T> where T : BaseDbObject, new()
    {
        /// <summary>
        /// Static, so every BaseRepository&lt;T&gt; uses the same database file in the user's
        /// documents folder.
        /// </summary>
        private static readonly string _userData = System.IO.Path.Combine(
              Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
              "draleto.userdata.db");

        public BaseRepository()
        {            
            CreateTable();
        }

        /// <summary>
        /// The connection is built only when Settings holds none, so all repositories share one;
        /// the true argument is sqlite-net's storeDateTimeAsTicks flag.
        /// </summary>
        protected SQLiteAsyncConnection GetConnection()
        {
            if (Settings.DbConnection == null)
                Settings.DbConnection = new SQLiteAsyncConnection(_userData, true);
            return Settings.DbConnection;
        }

        /// <summary>
        /// Waits for the table, so the first queries find it, and creation errors reach the caller.
        /// </summary>
        protected void CreateTable()
        {
            GetConnection().CreateTableAsync<T>().GetAwaiter().GetResult();
        }

        public void SetDataDirty()
        {
            Settings.Sync.DataIsDirty = true;
        }

        /// <summary>
        /// Dates already set on the object (not DateTime.MinValue) are kept, so an object built
        /// from a DTO keeps its InsertDateUtc; unset dates become now. Device and user ids are
        /// always overwritten.
        /// </summary>
        private T CreateInternal(T obj)
        {
            obj.InsertDateUtc = obj.InsertDateUtc != DateTime.MinValue ? obj.InsertDateUtc : DateTime.UtcNow;
            obj.UpdateDateUtc = obj.UpdateDateUtc != DateTime.MinValue ? obj.UpdateDateUtc : DateTime.UtcNow;
            obj.UpdateDeviceId = CrossDeviceInfo.Current.Id;
            obj.UpdateUserId = Settings.Authentication.CurrentUserId;
            return obj;
        }

        /// <summary>
        /// InsertDateUtc comes from the stored row, so an update cannot change when the row was
        /// first created; the update time is always now.
        /// </summary>
        private T UpdateInternal(T obj, T previous)
        {
            obj.InsertDateUtc = previous.InsertDateUtc;
            obj.UpdateDateUtc = DateTime.UtcNow;
            obj.UpdateDeviceId = CrossDeviceInfo.Current.Id;
            obj.UpdateUserId = Settings.Authentication.CurrentUserId;
            return obj;
        }

        /// <summary>
        /// The Id lookup includes soft-deleted rows, so saving a deleted object updates it rather
        /// than inserting a second row.
        /// </summary>
        protected virtual async Task<T> Save(T obj)
        {
            var connection = GetConnection();
            var previous = await connection.Table<T>().Where(x => x.Id == obj.Id).FirstOrDefaultAsync();
            // Create
            if (previous == null)
            {
                obj = CreateInternal(obj);
                await connection.InsertAsync(obj);
            }
            // Update
            else
            {
                obj = UpdateInternal(obj, previous);
                await connection.UpdateAsync(obj);
            }

            // Mark data as dirty
            SetDataDirty();

            return obj;
        }

        /// <summary>
        /// One query fetches the stored rows for all input ids, deleted ones included. For inputs
        /// A, B and C with only B stored, A and C are stamped and inserted, and B is updated with
        /// B's stored insert date. Insert and update each run in their own transaction (true). The
        /// input objects are returned, not the stored rows.
        /// </summary>
        protected virtual async Task<IList<T>> Save(IEnumerable<T> objs)
        {
            var objIds = objs.Select(x => x.Id);
            var exitingDataFromDatabase = await Query(true).Where(x => objIds.Contains(x.Id)).ToListAsync();
            var fromDatabaseIds = exitingDataFromDatabase.Select(x => x.Id);

            var newData = objs.Where(x => !fromDatabaseIds.Contains(x.Id)).ToList();
            var dataToUpdate = new List<T>(exitingDataFromDatabase.Count);

            foreach (var obj in exitingDataFromDatabase)
            {
                // The input object replaces the stored one; the stored copy only supplies
                // InsertDateUtc.
                var inputObj = objs.FirstOrDefault(x => x.Id == obj.Id);
                dataToUpdate.Add(UpdateInternal(inputObj, obj));
            }

            foreach (var obj in newData)
            {
                CreateInternal(obj);
            }

            await GetConnection().InsertAllAsync(newData, true);
            await GetConnection().UpdateAllAsync(dataToUpdate, true);

            // Mark data as dirty
            SetDataDirty();

            return objs.ToList();
        }

        /// <summary>
        /// A soft delete goes through Save, so the update time, device and user are stamped too.
        /// Data is marked dirty even when obj is null.
        /// </summary>
        protected async Task Delete(T obj, bool removeFromDevice = false)
        {
            if (obj != null)
            {
                // Record as deleted
                if (!removeFromDevice)
                {
                    obj.DeletedDateUtc = DateTime.UtcNow;
                    await Save(obj);
                }
                // Remove from phone
                else
                {
                    await GetConnection().DeleteAsync(obj);
                }
            }

            // Mark data as dirty
            SetDataDirty();
        }

        /// <summary>
        /// The soft branch gives every object one shared timestamp and returns the same objects.
        /// The hard branch deletes by id (soft-deleted rows included) and returns null.
        /// </summary>
        protected async Task<IEnumerable<T>> Delete(IEnumerable<T> objs, bool removeFromDevice = false)
        {
            // Record as deleted
            if (!removeFromDevice)
            {
                var deletedDtm = DateTime.UtcNow;
                foreach (var obj in objs)
                {
                    obj.DeletedDateUtc = deletedDtm;
                }

                await GetConnection().UpdateAllAsync(objs, true);

                // Mark data as dirty
                SetDataDirty();

                return objs;
            }
            // Remove from phone
            else
            {
                var objIds = objs.Select(x => x.Id);
                await Query(true).Where(x => objIds.Contains(x.Id)).DeleteAsync();                
            }

            // Mark data as dirty
            SetDataDirty();

            return null;
        }

        /// <summary>
        /// With includedDeleted false only rows whose DeletedDateUtc is null are returned; any
        /// exception while building the query yields null.
        /// </summary>
        public AsyncTableQuery<T> Query(bool includedDeleted = false)
        {
            try
            {
                return includedDeleted
                    ? GetConnection().Table<T>()
                    : GetConnection().Table<T>().Where(t => t.DeletedDateUtc == null);
            }
            catch
            {
                return null;
            }
        }

        protected async Task<T> Retrieve(Guid id)
        {
            try
            {
                // sqlite-net's GetAsync throws when no row has this key; the catch turns that into
                // null. Soft-deleted rows are not filtered here.
                return await GetConnection().GetAsync<T>(id);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Any failure gives an empty list, so callers never receive null.
        /// </summary>
        protected async Task<IList<T>> Retreive(bool includedDeleted = false)
        {
            try
            {
                return includedDeleted
                    ? await GetConnection().Table<T>().ToListAsync()
                    : await GetConnection().Table<T>().Where(t => t.DeletedDateUtc == null).ToListAsync();
            }
            catch (Exception)
            {
                return new List<T>();
            }
        }

        protected async Task DeleteAll(bool removeFromDevice = false)
        {
            var connection = GetConnection();
            // Remove from phone
            if (removeFromDevice)
            {
                await connection.DeleteAllAsync<T>();
            }
            else
            {
                // Only rows not yet deleted are marked; they share one timestamp, and
                // UpdateInternal(obj, obj) keeps each insert date while restamping the update
                // fields.
                var allData = await Query().ToListAsync();
                var deletedDtm = DateTime.UtcNow;
                foreach (var obj in allData)
                {
                    obj.DeletedDateUtc = deletedDtm;
                    UpdateInternal(obj, obj);
                }
                await connection.UpdateAllAsync(allData, true);
            }

            // Mark data as dirty
            SetDataDirty();
        }

        #region Privacy
        /// <summary>
        /// A soft delete: rows stay on the device, carrying a deletion time, instead of being
        /// removed.
        /// </summary>
        public async Task ClearData()
        {
            await DeleteAll(false);
        }

        #endregion
    }
}
