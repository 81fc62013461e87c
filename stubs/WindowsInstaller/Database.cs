// Stand-in for Windows Installer's database API (DTF's Database, TableInfo, View, Record):
// reads the tables and streams of a real .msi file through msitools.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Deployment.WindowsInstaller
{
    public class Database : IDisposable
    {
        public Database(string filePath)
        {
            FilePath = filePath;
            Tables = new TableCollection(this);
        }

        public string FilePath { get; private set; }

        public TableCollection Tables { get; private set; }

        /// <summary>Opens a view on a query of the form SELECT `a`, `b` FROM `Table` [WHERE `Column`="value"].</summary>
        public View OpenView(string sql)
        {
            // Only a single-table SELECT with backquoted names and at most one WHERE that compares
            // a column to a double-quoted literal is accepted; anything else throws
            // InstallerException. Windows Installer's SQL also takes joins, ORDER BY and ?
            // parameters.
            var match = Regex.Match(sql, @"^\s*SELECT\s+(.+?)\s+FROM\s+`(\w+)`(?:\s+WHERE\s+`(\w+)`\s*=\s*""([^""]*)"")?\s*$", RegexOptions.IgnoreCase);
            if (!match.Success)
                throw new InstallerException("Unsupported query: " + sql);
            var columns = match.Groups[1].Value.Split(',').Select(c => c.Trim().Trim('`')).ToArray();
            return new View(this, match.Groups[2].Value, columns,
                match.Groups[3].Success ? match.Groups[3].Value : null, match.Groups[4].Value);
        }

        /// <summary>Reads a table's columns, column types and rows from its IDT export.</summary>
        internal string[][] Export(string table, out string[] columns, out string[] types, out string key)
        {
            // msiinfo export also writes the table's binary fields to Binary/ in its working folder: run it in a temporary one
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string[] lines;
            try
            {
                lines = Msitools.RunIn(folder, "msiinfo", "export", Path.GetFullPath(FilePath), table)
                    .Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
            if (lines.Length < 3)
                throw new InstallerException("Table not found: " + table);
            columns = lines[0].Split('\t');
            types = lines[1].Split('\t');
            key = lines[2].Split('\t').Skip(1).FirstOrDefault();
            return lines.Skip(3).Where(l => l.Length > 0).Select(l => l.Split('\t')).ToArray();
        }

        /// <summary>
        /// Holds no handle, so nothing is released here, unlike DTF's Database, which closes its
        /// database handle.
        /// </summary>
        public void Dispose() { }
    }

    public class TableCollection
    {
        readonly Database mDatabase;

        internal TableCollection(Database database) { mDatabase = database; }

        public TableInfo this[string table]
        {
            get
            {
                string[] columns, types;
                string key;
                mDatabase.Export(table, out columns, out types, out key);
                return new TableInfo(table, columns);
            }
        }
    }

    public class TableInfo
    {
        internal TableInfo(string name, string[] columns) { Name = name; Columns = columns; }

        public string Name { get; private set; }

        internal string[] Columns { get; private set; }

        public string SqlSelectString
        {
            get { return "SELECT " + string.Join(", ", Columns.Select(c => "`" + c + "`")) + " FROM `" + Name + "`"; }
        }
    }

    public class View : IDisposable, IEnumerable<Record>
    {
        readonly Database mDatabase;
        readonly string mTable;
        readonly string[] mColumns;
        readonly string mWhereColumn;
        readonly string mWhereValue;
        Queue<Record> mResults;

        internal View(Database database, string table, string[] columns, string whereColumn, string whereValue)
        {
            mDatabase = database;
            mTable = table;
            mColumns = columns;
            mWhereColumn = whereColumn;
            mWhereValue = whereValue;
        }

        public void Execute()
        {
            string[] columns, types;
            string key;
            var rows = mDatabase.Export(mTable, out columns, out types, out key);
            mResults = new Queue<Record>();
            foreach (var row in rows)
            {
                if (mWhereColumn != null && row[Array.IndexOf(columns, mWhereColumn)] != mWhereValue)
                    continue;
                var fields = mColumns.Select(name =>
                {
                    int i = Array.IndexOf(columns, name);
                    if (i < 0)
                        throw new InstallerException("Unknown column: " + name);
                    string value = i < row.Length ? row[i] : string.Empty;
                    if (value.Length == 0)
                        return null;
                    return types[i].StartsWith("i") || types[i].StartsWith("I") ? (object)int.Parse(value) : value;
                }).ToArray();
                string streamName = mTable + "." + (key != null ? row[Array.IndexOf(columns, key)] : string.Empty);
                mResults.Enqueue(new Record(mDatabase, mColumns, fields, streamName));
            }
        }

        public Record Fetch()
        {
            if (mResults == null)
                throw new InstallerException("The view is not executed.");
            return mResults.Count > 0 ? mResults.Dequeue() : null;
        }

        public void Close() { mResults = null; }

        public void Dispose() { Close(); }

        public IEnumerator<Record> GetEnumerator()
        {
            Record record;
            while ((record = Fetch()) != null)
                yield return record;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class Record : IDisposable
    {
        readonly Database mDatabase;
        readonly string[] mColumns;
        readonly string mStreamName;

        public Record(params object[] fields)
        {
            Fields = fields;
            mColumns = new string[0];
        }

        internal Record(Database database, string[] columns, object[] fields, string streamName)
        {
            mDatabase = database;
            mColumns = columns;
            Fields = fields;
            mStreamName = streamName;
        }

        internal object[] Fields { get; private set; }

        public object this[string fieldName]
        {
            get
            {
                int i = Array.IndexOf(mColumns, fieldName);
                if (i < 0)
                    throw new ArgumentOutOfRangeException("fieldName", "Unknown field: " + fieldName);
                return Fields[i];
            }
        }

        /// <summary>Writes the stream held by a binary field of a table row to a file.</summary>
        public void GetStream(string fieldName, string filePath)
        {
            if (Array.IndexOf(mColumns, fieldName) < 0 || mDatabase == null)
                throw new ArgumentOutOfRangeException("fieldName", "Unknown field: " + fieldName);
            using (var file = File.Create(filePath))
                Msitools.Run(file, null, "msiinfo", "extract", mDatabase.FilePath, mStreamName);
        }

        /// <summary>
        /// Releases nothing, since this record holds no handle, unlike DTF's Record, which closes
        /// its record handle.
        /// </summary>
        public void Close() { }

        public void Dispose() { Close(); }
    }
}
