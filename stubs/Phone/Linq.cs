// Stand-in for LINQ to SQL on the phone (System.Data.Linq over an encrypted SQL CE file), handed on
// to SQLite with encryption (SQLite3 Multiple Ciphers) through Microsoft.Data.Sqlite.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Linq.Mapping;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.Linq
{
    // Data Source 'isostore:/NAME' is the file NAME in the isolated storage, a folder isostore beside
    // the running program; Password is the file's encryption key.
    public class DataContext : IDisposable
    {
        private readonly string file;
        private readonly SqliteConnection connection;
        private readonly MappingSource mappingSource;
        private readonly Dictionary<Type, object> tables = new Dictionary<Type, object>();
        // The inserts (with their entity) and deletes that SubmitChanges writes, in their order.
        private readonly List<KeyValuePair<object, Action>> changes = new List<KeyValuePair<object, Action>>();

        public DataContext(string fileOrConnection, MappingSource mapping)
        {
            DbConnectionStringBuilder given = new DbConnectionStringBuilder { ConnectionString = fileOrConnection };
            object password;
            file = Path.Combine(AppContext.BaseDirectory, "isostore", ((string)given["Data Source"]).Replace("isostore:/", ""));
            connection = new SqliteConnection(new SqliteConnectionStringBuilder
            {
                DataSource = file,
                Password = given.TryGetValue("Password", out password) ? (string)password : null
            }.ToString());
            mappingSource = mapping;
        }

        public bool DatabaseExists()
        {
            return File.Exists(file);
        }

        // Makes the file and a table for each Table<T> of the context.
        public void CreateDatabase()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                if (property.PropertyType.IsGenericType && property.PropertyType.GetGenericTypeDefinition() == typeof(Table<>))
                {
                    MetaTable table = mappingSource.GetTable(property.PropertyType.GetGenericArguments()[0]);
                    Command("CREATE TABLE [" + table.Name + "] (" + string.Join(", ", table.Columns.Select(column => "[" + column.Name + "] "
                        + (column.Attribute.IsPrimaryKey && column.Attribute.IsDbGenerated ? "INTEGER PRIMARY KEY AUTOINCREMENT" : column.Attribute.DbType + column.Check()))) + ")").ExecuteNonQuery();
                }
            }
        }

        public Table<TEntity> GetTable<TEntity>() where TEntity : class
        {
            object table;
            if (!tables.TryGetValue(typeof(TEntity), out table))
                tables[typeof(TEntity)] = table = new Table<TEntity>(this, mappingSource.GetTable(typeof(TEntity)));
            return (Table<TEntity>)table;
        }

        /// <summary>
        /// Only the queued inserts and deletes are written, not changed fields of entities that
        /// were read, whereas LINQ to SQL tracks those and writes updates; each statement here also
        /// stands alone, whereas LINQ to SQL runs them all in one transaction.
        /// </summary>
        public void SubmitChanges()
        {
            foreach (KeyValuePair<object, Action> change in changes)
                change.Value();
            changes.Clear();
        }

        public void Dispose()
        {
            connection.Dispose();
        }

        internal void Queue(object entity, Action change)
        {
            changes.Add(new KeyValuePair<object, Action>(entity, change));
        }

        // Takes back the waiting insert of the entity, if there is one.
        internal bool Unqueue(object entity)
        {
            return changes.RemoveAll(change => change.Key == entity) > 0;
        }

        // A command on the open file, with the values as parameters @p0, @p1, ...
        internal SqliteCommand Command(string sql, params object[] values)
        {
            if (connection.State != ConnectionState.Open)
                connection.Open();
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            return command;
        }
    }

    // Each enumeration reads the table; inserts and deletes wait for SubmitChanges.
    public sealed class Table<TEntity> : IEnumerable<TEntity> where TEntity : class
    {
        private readonly DataContext context;
        private readonly MetaTable table;

        internal Table(DataContext context, MetaTable table)
        {
            this.context = context;
            this.table = table;
        }

        public void InsertOnSubmit(TEntity entity)
        {
            context.Queue(entity, () =>
            {
                List<MetaColumn> columns = table.Columns.Where(column => !column.Attribute.IsDbGenerated).ToList();
                context.Command("INSERT INTO [" + table.Name + "] (" + MetaTable.List(columns) + ") VALUES (" + string.Join(", ", columns.Select((column, i) => "@p" + i)) + ")",
                    columns.Select(column => column.Storage.GetValue(entity)).ToArray()).ExecuteNonQuery();
                // An AutoSync.OnInsert column gets the value that the file gave it.
                foreach (MetaColumn column in table.Columns.Where(column => column.Attribute.AutoSync == AutoSync.OnInsert))
                    column.Read(entity, context.Command("SELECT [" + column.Name + "] FROM [" + table.Name + "] WHERE rowid = last_insert_rowid()").ExecuteScalar());
            });
        }

        public void DeleteOnSubmit(TEntity entity)
        {
            // An entity that waits to be inserted is only taken off the queue.
            if (context.Unqueue(entity))
                return;
            MetaColumn key = table.Columns.First(column => column.Attribute.IsPrimaryKey);
            context.Queue(null, () => context.Command("DELETE FROM [" + table.Name + "] WHERE [" + key.Name + "] = @p0", key.Storage.GetValue(entity)).ExecuteNonQuery());
        }

        /// <summary>
        /// All rows are read and new objects made on every enumeration, so filters run in memory
        /// and the same row gives a new object each time; LINQ to SQL turns queries into SQL and
        /// hands back the object it already tracks for a row.
        /// </summary>
        public IEnumerator<TEntity> GetEnumerator()
        {
            List<TEntity> rows = new List<TEntity>();
            using (SqliteDataReader reader = context.Command("SELECT " + MetaTable.List(table.Columns) + " FROM [" + table.Name + "]").ExecuteReader())
            {
                while (reader.Read())
                {
                    TEntity entity = Activator.CreateInstance<TEntity>();
                    for (int i = 0; i < table.Columns.Count; i++)
                        table.Columns[i].Read(entity, reader.GetValue(i));
                    rows.Add(entity);
                }
            }
            return rows.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace System.Data.Linq.Mapping
{
    public sealed class DatabaseAttribute : Attribute
    {
        public string Name { get; set; }
    }

    public sealed class TableAttribute : Attribute
    {
        public string Name { get; set; }
    }

    public sealed class ColumnAttribute : Attribute
    {
        public string Name { get; set; }
        public string Storage { get; set; }
        public string DbType { get; set; }
        public bool IsPrimaryKey { get; set; }
        public bool IsDbGenerated { get; set; }
        public bool CanBeNull { get; set; } = true;
        public AutoSync AutoSync { get; set; }
        public UpdateCheck UpdateCheck { get; set; }
    }

    /// <summary>
    /// LINQ to SQL's AutoSync also has Always, Never and OnUpdate.
    /// </summary>
    public enum AutoSync
    {
        Default,
        OnInsert
    }

    /// <summary>
    /// LINQ to SQL's UpdateCheck also has WhenChanged.
    /// </summary>
    public enum UpdateCheck
    {
        Always,
        Never
    }

    // Builds the mapping of each entity type once and keeps it.
    public abstract class MappingSource
    {
        private readonly Dictionary<Type, MetaTable> tables = new Dictionary<Type, MetaTable>();

        internal MetaTable GetTable(Type type)
        {
            MetaTable table;
            if (!tables.TryGetValue(type, out table))
                tables[type] = table = CreateTable(type);
            return table;
        }

        internal abstract MetaTable CreateTable(Type type);
    }

    public sealed class AttributeMappingSource : MappingSource
    {
        internal override MetaTable CreateTable(Type type)
        {
            MetaTable table = new MetaTable { Name = type.GetCustomAttribute<TableAttribute>()?.Name ?? type.Name };
            // Only public properties that carry ColumnAttribute are mapped, and Storage must name
            // a field, since values go through that field; LINQ to SQL also maps fields and uses
            // the member itself when Storage is not given.
            foreach (PropertyInfo member in type.GetProperties())
            {
                ColumnAttribute column = member.GetCustomAttribute<ColumnAttribute>();
                if (column != null)
                    table.Columns.Add(new MetaColumn
                    {
                        Name = column.Name ?? member.Name,
                        Attribute = column,
                        Storage = type.GetField(column.Storage, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    });
            }
            return table;
        }
    }

    internal sealed class MetaTable
    {
        public string Name;
        public List<MetaColumn> Columns = new List<MetaColumn>();

        // The columns' names as SQL lists them.
        public static string List(IEnumerable<MetaColumn> columns)
        {
            return string.Join(", ", columns.Select(column => "[" + column.Name + "]"));
        }
    }

    internal sealed class MetaColumn
    {
        public string Name;
        public ColumnAttribute Attribute;
        public FieldInfo Storage;

        // SQLite keeps no length, so a CHECK refuses text longer than N(Var)Char(N), as SQL CE does.
        public string Check()
        {
            Match length = Regex.Match(Attribute.DbType, @"Char\((\d+)\)");
            return length.Success ? " CHECK (length([" + Name + "]) <= " + length.Groups[1].Value + ")" : "";
        }

        // Sets the Storage field to a value read from the file.
        public void Read(object entity, object value)
        {
            Type type = Nullable.GetUnderlyingType(Storage.FieldType) ?? Storage.FieldType;
            Storage.SetValue(entity, value is DBNull ? null : Convert.ChangeType(value, type, CultureInfo.InvariantCulture));
        }
    }
}
