using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using QuaraRen.Data.Domain;

namespace QuaraRen
{
    /// <summary>
    /// Static class for Entity Framework context management.
    /// 
    /// USAGE: Use the NewDefaultContext() method to grab a context object for your LINQ statements.
    /// </summary>
    public static class Database
    {
        static bool _defaultUseLocal = true;

        // database parameters
        static string _localDatabasePassword = "<local-database-password>";

        // private variables
        static bool _dropAndMigrateInitializer = false;
        /// <summary>
        /// Built from AppDataFolder when the type initializes, so this path is fixed at that point
        /// unless LocalDatabaseFile is set later.
        /// </summary>
        static string _localDatabaseFile = AppDataFolder + @"\VelbevoStudio.sdf";

        /// <summary>
        /// The initializer is registered before any member is used, so contexts made by
        /// NewDefaultContext always get it.
        /// </summary>
        static Database()
        {
            SetInitializer();
        }

        #region Get Parameters
        public static string AppDataFolder
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData).TrimEnd('\\') + @"\Norris\VelbevoStudio";
            }
        }
        public static bool DefaultUseLocal
        {
            get
            {
                return _defaultUseLocal;
            }
            set
            {
                if (value != _defaultUseLocal)
                {
                    // Only the local database is supported; switching off local throws before the
                    // field changes.
                    if (value == false)
                        throw new Exception("Not implemented at this time!  It is important that we use the local database as default!");
                    _defaultUseLocal = value;
                    SetInitializer();
                }
            }
        }
        #endregion

        public static void UseUpdateInitializer()
        {
            _dropAndMigrateInitializer = false;
            SetInitializer();
        }
        public static void UseDropAndMigrateInitializer()
        {
            _dropAndMigrateInitializer = true;
            SetInitializer();
        }
        private static void SetInitializer()
        {
            // The drop-and-migrate flag makes this throw, so UseDropAndMigrateInitializer always
            // fails after setting the flag; the flag stays set and later calls throw too, until
            // UseUpdateInitializer clears it.
            if (_dropAndMigrateInitializer) throw new Exception("This method of creating/updating database is not allowed");
            string connectionString;
            string providerName;
            ConnectionInfo(_defaultUseLocal, out connectionString, out providerName);
            DbConnectionInfo dci = new DbConnectionInfo(connectionString, providerName);
            VelbevoContextInitializer ci = new VelbevoContextInitializer(dci, _dropAndMigrateInitializer);
            System.Data.Entity.Database.SetInitializer<VelbevoEntities>(ci);
        }

        public static void UseNoInitializer()
        {
            System.Data.Entity.Database.SetInitializer<VelbevoEntities>(null);
        }

        /// <summary>Get connection string and provider name for the application data.</summary>
        /// <param name="local">Whether or not to use local instead of remote database.</param>
        public static void ConnectionInfo(bool local, out string connectionString, out string providerName)
        {
            if (local)
            {
                providerName = "System.Data.SqlServerCe.4.0";
                connectionString = String.Format(@"Data Source=""{0}""; Password=""{1}""", LocalDatabaseFile, LocalDatabasePassword);
            }
            else
            {
                providerName = "";
                throw new Exception("Not implemented at this time!  It is important that we use the local database as default!");
            }
        }
        /// <summary>Returns true if the application data is accessible or false otherwise.</summary>
        public static bool TestConnection()
        {
            string connectionString;
            string providerName;
            ConnectionInfo(DefaultUseLocal, out connectionString, out providerName);

            // This provider name is never produced by ConnectionInfo, so only the SQL Server
            // Compact branch can run.
            if (providerName == "System.Data.SqlClient.4.0")
            {
                SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder(connectionString);
                // A 2 second timeout makes an unreachable server report false quickly rather than
                // hang.
                csb.ConnectTimeout = 2;
                using (System.Data.SqlClient.SqlConnection sqlcn = new SqlConnection(csb.ConnectionString))
                {
                    try
                    {
                        sqlcn.Open();
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                    finally
                    {
                        sqlcn.Close();
                    }
                }
            }
            else if (providerName == "System.Data.SqlServerCe.4.0")
            {
                using (VelbevoEntities db = Database.NewDefaultContext())
                {
                    // Reports whether the database file exists; it does not create it.
                    return db.Database.Exists();
                }
            }
            throw new Exception(providerName + " is an unknown database provider!");
        }

        /// <summary>Returns the connection string and provider name of the current default connection.</summary>
        public static void DefaultConnectionInfo(out string connectionString, out string providerName)
        {
            ConnectionInfo(DefaultUseLocal, out connectionString, out providerName);
        }

        public static string LocalDatabaseFile
        {
            get
            {
                return _localDatabaseFile;
            }
            set
            {
                // File paths are compared ignoring case, so changing only the case keeps the
                // current initializer. Any real change re-registers it with the new connection
                // string.
                if (!_localDatabaseFile.Equals(value, StringComparison.CurrentCultureIgnoreCase))
                {
                    _localDatabaseFile = value;
                    SetInitializer();
                }
            }
        }
        public static string LocalDatabasePassword
        {
            get
            {
                return _localDatabasePassword;
            }
            set
            {
                // Passwords are compared exactly, because a change of case is a different
                // password.
                if (!_localDatabasePassword.Equals(value, StringComparison.Ordinal))
                {
                    _localDatabasePassword = value;
                    SetInitializer();
                }
            }
        }

        /// <summary>
        /// Create a new context based on the current default connection.
        /// </summary>
        public static VelbevoEntities NewDefaultContext()
        {
            string connectionString;
            string providerName;
            ConnectionInfo(DefaultUseLocal, out connectionString, out providerName);
            return VelbevoEntities.NewByConnString(connectionString, providerName);
        }

        public static TEntity ShallowCopyEntity<TEntity>(TEntity source) where TEntity : class, new()
        {
            // Only readable, writable properties without NotMapped are copied. Reference values
            // are shared with the source, not copied.
            IEnumerable<PropertyInfo> properties =
                from p in typeof(TEntity).GetProperties()
                where p.CanRead && p.CanWrite && p.GetCustomAttributes(typeof(NotMappedAttribute), false).Length == 0
                select p;

            var clone = new TEntity();
            foreach (var property in properties)
            {
                property.SetValue(clone, property.GetValue(source, null), null);
            }

            return clone;
        }

        /// <summary>
        /// Given a full text name (myurl), an optional max length, and a list of taken text, 
        /// return a similarly named text (myurl01 for instance) not in the taken list or longer than the max length.
        /// Used in creating unique urls or abbreviations.
        /// </summary>
        public static string GetUniqueName(IEnumerable<string> others, string desiredName, int maxLength = Int32.MaxValue)
        {
            if (desiredName == null) throw new ArgumentNullException("desiredName");
            // The lazy name group takes as little as it can, so a run of trailing digits goes to
            // the "i" group; the name part always keeps at least one character, so "7" gives name
            // "7" and no number.
            var match = Regex.Match(desiredName, @"(?<name>.+?)(?<i>\d+)?$");
            string name = match.Groups["name"].Value;
            // Trailing digits become the first counter to try, so "report3" starts the search at
            // 3. A digit run too long for Int32 makes Convert.ToInt32 throw OverflowException.
            int startAt = match.Groups["i"].Success ? Convert.ToInt32(match.Groups["i"].Value) : 0;
            // The length limit is never below the base name's own length, so a maxLength smaller
            // than the name is raised to it.
            var maxLen = Math.Max(name.Length, maxLength);
            string output = null;
            // The taken names are enumerated once here, not again on every loop pass; a null list
            // throws here.
            var otherList = others as string[] ?? others.ToArray();
            for (int i = startAt; i < Int32.MaxValue; i += 1)
            {
                // Counter 0 adds no suffix; any other counter adds the number as two digits at
                // least, so 5 gives "05" and 12 gives "12".
                string iString = i == 0 ? "" : i.ToString("00");
                // The base name must keep at least one character after the suffix, so with a limit
                // of 3 the counter 100 ("100", 3 characters) throws.
                if (maxLen - iString.Length < 1)
                    throw new Exception("GetUniqueName failed, could not find unique name starting at " + i + " that was short enough.");
                // The base name is cut short so that name plus suffix stays within the limit: name
                // "report", limit 6, counter 1 gives "repo01".
                output = name.Substring(0, Math.Min(name.Length, maxLen - iString.Length)) + iString;
                // Names are compared ignoring case under the current culture, so "Report" counts
                // as taken when "report" is in the list; a null entry in the list throws.
                if (!otherList.Any(others0 => others0.Equals(output, StringComparison.CurrentCultureIgnoreCase)))
                    break;
            }
            // Only reached with a null result when the loop never ran, which needs a starting
            // counter of Int32.MaxValue.
            if (output == null) throw new Exception("GetUniqueName went terribly wrong");
            return output;
        }
    }
}
