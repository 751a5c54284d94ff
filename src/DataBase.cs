/*
 * A SQLite connection extended with generic get, save, delete and count calls. Each call runs
 * under one static lock shared by every DataBase instance, so two threads never run these calls at
 * the same time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SQLite;

namespace Ixtelio
{
	public class DataBase : SQLiteConnection
	{
		static readonly object locker = new object();

		public DataBase(string path) : base(path)
        {
			// if the table needs to be created, create table
			this.CreateTable<NoteItem>();
        }

		// Get 
		public IEnumerable<T> GetItems<T>(Func<T, bool> condition = null) where T : ITableEntity, new()
        {
            lock (locker)
            {
                // Table<T>() is lazy, so the query is run into a list while the lock is held.
                IEnumerable<T> items = this.Table<T>();
                if (items != null && condition != null)
                {
                    // The condition is a Func, so it filters rows in memory after they are read,
                    // not inside the SQL query.
                    items = items.Where(condition);
                }
                return items.ToList();
            }
        }
        public T GetItem<T>(int id) where T : ITableEntity, new()
        {
            lock (locker)
            {
                return this.Table<T>().FirstOrDefault(x => x.Id == id);
            }
        }
        public T GetItem<T>(Func<T, bool> condition) where T : ITableEntity, new()
        {
            lock (locker)
            {
                return this.Table<T>().FirstOrDefault(condition);
            }
        }
        // Save
        public int SaveItem<T>(T item) where T : ITableEntity, new()
        {
            lock (locker)
            {
                // An Id of 0 marks a row that was never stored, so it is inserted; any other Id
                // updates that row. Both branches return the number of rows affected.
                if (item.Id != 0)
                {
                    return this.Update(item);
                }
                else
                {
                    return this.Insert(item);
                }
            }
        }
        // Delete
        public int DeleteItem<T>(int id) where T : ITableEntity, new()
        {
            lock (locker)
            {
                return this.Delete<T>(id);
            }
        }
        public int Count<T>() where T : ITableEntity, new()
        {
            lock (locker)
            {
                return this.Table<T>().Count();
            }
        }
    }
}
