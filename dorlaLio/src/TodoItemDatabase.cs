using System;
using System.IO;
using SQLite;

namespace dorlaLio
{
    /// <summary>
    /// The phone's local SQLite database: the signed-in user and the invitation defaults.
    /// </summary>
    public class TodoItemDatabase
    {
        readonly SQLiteConnection database;

        public TodoItemDatabase()
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            database = new SQLiteConnection(Path.Combine(folder, "TodoSQLite.db3"));
            database.CreateTable<User>();
            database.CreateTable<Defaults>();
        }

        public User Get_User()
        {
            // Returns null when no user has been saved; if several rows exist, only the first is
            // returned.
            return database.Table<User>().FirstOrDefault();
        }

        public int Save_User(User user)
        {
            return database.InsertOrReplace(user);
        }

        public Defaults Get_Defaults()
        {
            return database.Table<Defaults>().FirstOrDefault();
        }

        public int Save_Defaults(Defaults defaults)
        {
            return database.InsertOrReplace(defaults);
        }
    }
}
