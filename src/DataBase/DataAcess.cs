/*
 * Wraps one SQLite.Net connection to DownMusicTube.db3 with generic query, insert, update and
 * delete calls for the table mapped to T. The constructor opens the file in the given folder and
 * ensures the Musicas and Atualizacao tables exist before any other call. T must be a mapped type
 * whose table exists on that connection.
 */
using SQLite.Net;
using SQLite.Net.Interop;
using DownMusicTube.Models;
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DownMusicTube.DataBase
{
    public class DataAcess<T> where T : class, new()
    {
        private readonly SQLiteConnection _conn;

        public DataAcess(ISQLitePlatform plataforma, string conexao)
        {
            try
            {
                _conn = new SQLiteConnection(plataforma, Path.Combine(conexao, "DownMusicTube.db3"));
                _conn.CreateTable<Musicas>();
                _conn.CreateTable<Atualizacao>();
            }
            catch
            {
                // If table creation fails, the opened connection is disposed before the exception
                // is rethrown, so no half-set-up connection remains.
                _conn?.Dispose();
                throw;
            }
        }

        public List<T> GetObjects() => _conn.Table<T>().ToList();
        /// <summary>
        /// The filter is translated by SQLite.Net, and the rows are read into a list before
        /// returning.
        /// </summary>
        public IEnumerable<T> GetObjects(Expression<Func<T, bool>> value) => _conn.Table<T>().Where(value).ToList();
        /// <summary>
        /// Returns null when no row matches.
        /// </summary>
        public T GetObject(Expression<Func<T, bool>> value) => _conn.Table<T>().Where(value).FirstOrDefault();
        public IEnumerable<T> GetObjects(Expression<Func<T, bool>> value, int take) => _conn.Table<T>().Where(value).Take(take).ToList();

        public void InsertObject(T entity)
        {
            try
            {
                _conn.Insert(entity);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void InsertObjectAll(List<T> entity)
        {
            try
            {
                _conn.InsertAll(entity);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void UpdateObject(T entity) => _conn.Update(entity);
        public void UpdateObjectAll(List<T> entity) => _conn.UpdateAll(entity);
        public void DeleteObject(object id) => _conn.Delete(id);
        public void DropTable(T entity) => _conn.DropTable<T>();
        /// <summary>
        /// These two clear Musicas and Atualizacao respectively, regardless of T.
        /// </summary>
        public void DeleteObjectAll() => _conn.DeleteAll(typeof(Musicas));
        public void DeleteObjectAllAtualizacao() => _conn.DeleteAll(typeof(Atualizacao));
        public void Dispose() => _conn.Dispose();
    }
}
