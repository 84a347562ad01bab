/*
 * Database initializer that brings the VelbevoEntities database up to date by running migrations
 * against a given connection. It can optionally delete the database first, so that the migrations
 * rebuild it from scratch.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Migrations;
using QuaraRen.Data.Migrations;

namespace QuaraRen.Data.Domain
{
    /// <summary>
    /// VelbevoContext Initializer
    /// </summary>
    public class VelbevoContextInitializer : IDatabaseInitializer<VelbevoEntities>
    {
        #region Fields

        bool _dropAndCreateAlways;
        Configuration _config;

        #endregion

        #region Constructors

        public VelbevoContextInitializer(DbConnectionInfo connInfo, bool dropAndCreateAlways = false)
        {
            this._dropAndCreateAlways = dropAndCreateAlways;

            // Migrations configuration
            _config = new Configuration();
            // Points the migrator at the connection passed in, not at one the configuration would
            // resolve itself.
            _config.TargetDatabase = connInfo;
        }

        #endregion

        #region Methods

        public void InitializeDatabase(VelbevoEntities context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            // Drop and create? Only for development builds...
            if (_dropAndCreateAlways)
            {
                // Delete runs before the migrator, so Update recreates the database and applies
                // every migration from the first.
                context.Database.Delete();
            }

            var migrator = new DbMigrator(_config);
            migrator.Update();
        }

        #endregion
    }
}
