/*
 * Wraps one sqlite-net connection to the device's local database and acts as the app's data access
 * layer. Init brings the schema up to date. A missing version drops and creates every table, while
 * an older version runs the numbered migration steps one after another, and a failed step makes
 * Init rebuild all tables before it rethrows. The insert, update and delete methods stamp audit
 * fields from the current login, give integer-keyed rows ids taken from reserved ranges,
 * soft-delete client-server rows, and wrap failures in MilanorBuildingException. Every database
 * call takes the static SqlLock, and each async method runs the same synchronous work on a pool
 * thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Model.Table.Maintenance;
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Helpers;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Service;
using Milanor.Common.Enums;
using Newtonsoft.Json;
using SQLite;
using Action = Milanor.Building.App.Model.Table.Maintenance.Action;
using Structure = Milanor.Building.App.Model.Table.Structure;
using IMaintenanceEntity = Milanor.Building.App.Model.Table.Maintenance.IMaintenanceEntity;

namespace Milanor.Building.App.DAL
{
    /// <summary>
    /// Class for accessing the local SqlLite database
    /// </summary>
    internal class BuildingDatabase : IBuildingDatabase
    {
        /// <summary>
        /// This is a single process-wide lock shared by every instance. It keeps all access to this
        /// connection serialized, including reserved-id bookkeeping.
        /// </summary>
        public static object SqlLock = new object();
        /// <summary>
        /// The one connection every method uses, opened in the constructor and never replaced.
        /// Every statement and transaction from every caller of this instance goes through it.
        /// </summary>
        private readonly SQLiteConnection _connection;
        /// <summary>
        /// Supplies the database file path and the corrupted-copy path, and holds DatabaseVersion,
        /// which Init reads to choose its branch and which each migration step writes after its
        /// work succeeds.
        /// </summary>
        private readonly IAppProperties _appProperties;
        /// <summary>
        /// Asked for a new batch of reserved ids when the local ReservedIdRange rows cannot cover
        /// an insert. It is handed this instance when called.
        /// </summary>
        private readonly IReservedIdService _reservedIdService;
        /// <summary>
        /// Holds the logged-in user. CurrentLogin reads from it and SetCurrentLogin writes to it,
        /// so it decides whether the write methods may run at all.
        /// </summary>
        private readonly IUserStoreService _userStoreService;
        /// <summary>
        /// This must match the last MigrationXToY step in Init. Any database below it that the
        /// chain cannot reach is cleared.
        /// </summary>
        private const int CurrentDatabaseVersion = 80;

        /// <summary>
        /// These columns are written once, at insert, and are never overwritten by a local update.
        /// </summary>
        private static readonly IReadOnlyList<string> IgnoreUpdateColumns = new List<string> { nameof(AClientServerEntity.Version), nameof(AClientServerEntity.CreatedBy), nameof(AClientServerEntity.ClientCreatedOn) };

        /// <summary>
        /// Read on every insert, update and delete through CurrentLoginId. It returns null when no
        /// one is logged in, and each write method then stops before touching the database.
        /// </summary>
        public IAppLogin? CurrentLogin
        {
            get
            {
                // A value above 1 counts repeated initialization. It is reset to 1 and logged at
                // debug level instead of failing.
                if (UserStoreService.Initialized > 1)
                {
                    // The counter is reset before Log is called, because Log reads CurrentLoginId,
                    // which comes back through this getter. With the value already at 1, that
                    // second pass skips this branch instead of logging again.
                    UserStoreService.Initialized = 1;
                    Log("UserStore initialized more than once", SeverityType.Debug);
                }
                // The null-conditional also yields null if the user store service itself was given
                // as null.
                return _userStoreService?.CurrentLogin;
            }
        }

        /// <summary>
        /// Id of the logged-in user, or null. The write methods check HasValue on it first, and
        /// CreatedBy and ModifiedBy are filled from it.
        /// </summary>
        public int? CurrentLoginId => CurrentLogin?.Id;

        /// <summary>
        /// Only stores the services and opens the connection. No table is created or checked here.
        /// That work happens when Init is called.
        /// </summary>
        public BuildingDatabase(IAppProperties appProperties, IReservedIdService reservedIdService, IUserStoreService userStoreService)
        {
            _userStoreService = userStoreService;
            _appProperties = appProperties;
            _reservedIdService = reservedIdService;
            // The connection is opened with FullMutex, in addition to SqlLock. The last argument
            // asks sqlite-net to store DateTime as ticks and not as text, so migrations that copy
            // rows must keep that format.
            _connection = new SQLiteConnection(appProperties.GetDatabaseFilePath(),
                SQLiteOpenFlags.Create | SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.FullMutex, false, true)
            {
                Trace = false
            };
        }

        /// <inheritdoc />
        public void Init()
        {
            // SQLite turns foreign key enforcement off by default and the setting is per
            // connection, so it must be set on every start.
            _connection.Execute("PRAGMA foreign_keys = ON;");
            // A null or zero version means a fresh install, or a database moved aside by
            // RecreateTables, so any leftover tables are dropped and built again.
            if (_appProperties.DatabaseVersion == null || _appProperties.DatabaseVersion == 0)
            {
                //new install
                DropTables();
                // Tables are built from the current model classes, so a new install already has
                // the latest schema and needs none of the migration steps below.
                CreateTables();
                // CreateTables has already set this version, so this assignment writes the same
                // value again.
                _appProperties.DatabaseVersion = CurrentDatabaseVersion;
            }
            else if (_appProperties.DatabaseVersion < CurrentDatabaseVersion)
            {
                // A failure in any step, already wrapped as MigrationException by that step, is
                // caught below. The tables are then rebuilt and the exception is still rethrown to
                // the caller of Init. A stored version above 80 matches neither branch of the
                // outer if, and Init leaves such a database as it is.
                try
                {
                    // Each step checks the version that the step before it just set, so one start
                    // can run the whole chain in order. A version below 41 matches no step and
                    // falls through to ClearDatabase.
                    if (_appProperties.DatabaseVersion == 41)
                    {
                        // Example: a database at 41 passes each following check in turn, since
                        // every step raises the version by one, and it leaves the chain at 80 in a
                        // single call to Init.
                        Migration41To42();
                    }

                    if (_appProperties.DatabaseVersion == 42)
                    {
                        Migration42To43();
                    }

                    if (_appProperties.DatabaseVersion == 43)
                    {
                        Migration43To44();
                    }

                    if (_appProperties.DatabaseVersion == 44)
                    {
                        Migration44To45();
                    }

                    if (_appProperties.DatabaseVersion == 45)
                    {
                        Migration45To46();
                    }

                    if (_appProperties.DatabaseVersion == 46)
                    {
                        Migration46To47();
                    }

                    if (_appProperties.DatabaseVersion == 47)
                    {
                        Migration47To48();
                    }

                    if (_appProperties.DatabaseVersion == 48)
                    {
                        Migration48To49();
                    }

                    if (_appProperties.DatabaseVersion == 49)
                    {
                        Migration49To50();
                    }

                    if (_appProperties.DatabaseVersion == 50)
                    {
                        Migration50To51();
                    }

                    if (_appProperties.DatabaseVersion == 51)
                    {
                        Migration51To52();
                    }

                    if (_appProperties.DatabaseVersion == 52)
                    {
                        Migration52To53();
                    }

                    if (_appProperties.DatabaseVersion == 53)
                    {
                        Migration53To54();
                    }

                    if (_appProperties.DatabaseVersion == 54)
                    {
                        Migration54To55();
                    }

                    if (_appProperties.DatabaseVersion == 55)
                    {
                        Migration55To56();
                    }

                    if (_appProperties.DatabaseVersion == 56)
                    {
                        Migration56To57();
                    }

                    if (_appProperties.DatabaseVersion == 57)
                    {
                        Migration57To58();
                    }

                    if (_appProperties.DatabaseVersion == 58)
                    {
                        Migration58To59();
                    }

                    if (_appProperties.DatabaseVersion == 59)
                    {
                        Migration59To60();
                    }

                    if (_appProperties.DatabaseVersion == 60)
                    {
                        Migration60To61();
                    }

                    if (_appProperties.DatabaseVersion == 61)
                    {
                        Migration61To62();
                    }

                    if (_appProperties.DatabaseVersion == 62)
                    {
                        Migration62To63();
                    }

                    if (_appProperties.DatabaseVersion == 63)
                    {
                        Migration63To64();
                    }

                    if (_appProperties.DatabaseVersion == 64)
                    {
                        Migration64To65();
                    }
                    if (_appProperties.DatabaseVersion == 65)
                    {
                        Migration65To66();
                    }
                    if (_appProperties.DatabaseVersion == 66)
                    {
                        Migration66To67();
                    }

                    if (_appProperties.DatabaseVersion == 67)
                    {
                        Migration67To68();
                    }

                    if (_appProperties.DatabaseVersion == 68)
                    {
                        Migration68To69();
                    }

                    if (_appProperties.DatabaseVersion == 69)
                    {
                        Migration69To70();
                    }

                    if (_appProperties.DatabaseVersion == 70)
                    {
                        Migration70To71();
                    }
                    if (_appProperties.DatabaseVersion == 71)
                    {
                        Migration71To72();
                    }

                    if (_appProperties.DatabaseVersion == 72)
                    {
                        Migration72To73();
                    }

                    if (_appProperties.DatabaseVersion == 73)
                    {
                        Migration73To74();
                    }

                    if (_appProperties.DatabaseVersion == 74)
                    {
                        Migration74To75();
                    }

                    if (_appProperties.DatabaseVersion == 75)
                    {
                        Migration75To76();
                    }

                    if (_appProperties.DatabaseVersion == 76)
                    {
                        Migration76To77();
                    }

                    if (_appProperties.DatabaseVersion == 77)
                    {
                        Migration77To78();
                    }

                    if (_appProperties.DatabaseVersion == 78)
                    {
                        Migration78To79();
                    }

                    if (_appProperties.DatabaseVersion == 79)
                    {
                        // This is the last link. Once it has run, the version equals
                        // CurrentDatabaseVersion and the clearing branch below is skipped.
                        Migration79To80();
                    }

                    // Reached only when no migration applied, for a version older than 41. All
                    // local data is then discarded.
                    if (_appProperties.DatabaseVersion < CurrentDatabaseVersion)//fresh new database
                    {
                        // Example: a database at 30 fails every equality check above, so it is
                        // wiped here and set to 80, the same end state as a fresh install.
                        ClearDatabase();
                        _appProperties.DatabaseVersion = CurrentDatabaseVersion;
                    }
                }
                catch (Exception)
                {
                    // RecreateTables either rebuilds every table at the current schema or moves
                    // the file aside and sets the version to 0. The original MigrationException is
                    // rethrown in both cases.
                    RecreateTables();
                    throw;
                }
            }
        }
        /// <summary>
        /// Every step has the same shape: take SqlLock, do the schema work, set the next version,
        /// and wrap any failure in MigrationException with the from and to numbers. The version is
        /// written only after the work has finished, so a step that throws leaves it at the old
        /// value.
        /// </summary>
        private void Migration41To42()
        {
            try
            {
                lock (SqlLock)
                {
                    // This step changes nothing in the schema. It only raises the version.
                    using var transaction = new TransactionScope(_connection);

                    transaction.Complete();

                    _appProperties.DatabaseVersion = 42;
                }
            }
            catch (Exception exception)
            {
                // The two numbers in the exception show which link of the chain failed.
                throw new MigrationException(41, 42, exception);
            }
        }

        private void Migration42To43()
        {
            try
            {
                lock (SqlLock)
                {
                    using var transaction = new TransactionScope(_connection);
                    // This goes through the class's own Execute, which takes SqlLock again. That
                    // is allowed because a C# lock is re-entrant on the same thread. Existing
                    // issues get NULL in the new column, which the foreign key allows.
                    Execute("ALTER TABLE Issue ADD COLUMN 'ElementStructureId' INTEGER REFERENCES Structure(Id)");

                    transaction.Complete();

                    _appProperties.DatabaseVersion = 43;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(42, 43, exception);
            }
        }

        private void Migration43To44()
        {
            try
            {
                lock (SqlLock)
                {
                    _connection.Execute("PRAGMA foreign_keys = OFF;");

                    using var transaction = new TransactionScope(_connection);
                    // IssueInterventionTeam is removed here and is not created again by this step.
                    _connection.Execute("DROP TABLE IF EXISTS IssueInterventionTeam");

                    // The rows are read into memory before the drop, then inserted into the table
                    // rebuilt from the current model. Columns that are not on the model are lost.
                    var issues = Table<Issue>()
                        .ToList();

                    // A plain DROP TABLE without IF EXISTS makes the step fail if Issue is
                    // missing. The MigrationException then stops the chain.
                    _connection.Execute("DROP TABLE Issue");

                    _connection.CreateTable<Issue>();

                    // The rows read before the drop are written into the new table, so the issues
                    // survive the rebuild.
                    _connection.InsertAll(issues);

                    // This runs inside the open transaction, so it has no effect there. The next
                    // Init turns the setting back on.
                    _connection.Execute("PRAGMA foreign_keys = ON;");

                    transaction.Complete();

                    _appProperties.DatabaseVersion = 44;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(43, 44, exception);
            }
        }
        private void Migration44To45()
        {
            try
            {
                lock (SqlLock)
                {
                    using var transaction = new TransactionScope(_connection);

                    // The new column has no foreign key and no default, so every existing role
                    // gets NULL.
                    _connection.Execute("ALTER TABLE LoginRole ADD COLUMN 'BuildingStructureId' INTEGER");

                    transaction.Complete();

                    _appProperties.DatabaseVersion = 45;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(44, 45, exception);
            }
        }
        private void Migration45To46()
        {
            try
            {
                lock (SqlLock)
                {
                    using var transaction = new TransactionScope(_connection);

                    // Existing contacts get NULL for Company until they are next written.
                    _connection.Execute("ALTER TABLE Contact ADD COLUMN 'Company' TEXT");

                    transaction.Complete();

                    _appProperties.DatabaseVersion = 46;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(45, 46, exception);
            }
        }
        private void Migration46To47()
        {
            try
            {
                lock (SqlLock)
                {
                    using var transaction = new TransactionScope(_connection);

                    // Favorite is stored as INTEGER, so existing contacts read back the default
                    // for the model's property type when the column is NULL.
                    _connection.Execute("ALTER TABLE Contact ADD COLUMN 'Favorite' INTEGER");

                    transaction.Complete();

                    _appProperties.DatabaseVersion = 47;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(46, 47, exception);
            }
        }

        private void Migration47To48()
        {
            try
            {
                lock (SqlLock)
                {
                    using var transaction = new TransactionScope(_connection);

                    // IssueLog is created from its model. If the table already exists,
                    // sqlite-net's CreateTable only adds missing columns instead of failing.
                    _connection.CreateTable<IssueLog>();

                    transaction.Complete();

                    _appProperties.DatabaseVersion = 48;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(47, 48, exception);
            }
        }

        private void Migration48To49()
        {
            try
            {
                lock (SqlLock)
                {
                    _connection.Execute("PRAGMA foreign_keys = OFF;");
                    using var transaction = new TransactionScope(_connection);
                    // InspectionLog is a new table. MeterReading is copied out, dropped and
                    // rebuilt from the current model in the same way as the Issue rebuild in step
                    // 43 to 44.
                    _connection.CreateTable<InspectionLog>();
                    var readings = Table<MeterReading>()
                        .ToList();
                    _connection.Execute("DROP TABLE MeterReading");
                    _connection.CreateTable<MeterReading>();
                    _connection.InsertAll(readings);
                    _connection.Execute("PRAGMA foreign_keys = ON;");
                    transaction.Complete();
                    _appProperties.DatabaseVersion = 49;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(48, 49, exception);
            }
        }

        private void Migration49To50()
        {
            try
            {
                lock (SqlLock)
                {
                    using var transaction = new TransactionScope(_connection);

                    // Existing log rows get NULL in Created. Only rows written later fill it.
                    _connection.Execute("ALTER TABLE IssueLog ADD COLUMN 'Created' datetime");

                    transaction.Complete();

                    _appProperties.DatabaseVersion = 50;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(49, 50, exception);
            }
        }

        private void Migration50To51()
        {
            try
            {
                lock (SqlLock)
                {
                    using var transaction = new TransactionScope(_connection);

                    // Reference is added as nullable text, so existing structures keep all their
                    // other values and get NULL here.
                    _connection.Execute("ALTER TABLE Structure ADD COLUMN 'Reference' TEXT");

                    transaction.Complete();

                    _appProperties.DatabaseVersion = 51;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(50, 51, exception);
            }
        }

        private void Migration51To52()
        {
            try
            {
                lock (SqlLock)
                {
                    using var transaction = new TransactionScope(_connection);

                    // Both columns are added in the same transaction, so a failure on the second
                    // one also undoes the first.
                    _connection.Execute("ALTER TABLE Structure ADD COLUMN 'Surface' TEXT");
                    _connection.Execute("ALTER TABLE Structure ADD COLUMN 'NumberOfRooms' INTEGER");

                    transaction.Complete();

                    _appProperties.DatabaseVersion = 52;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(51, 52, exception);
            }
        }

        private void Migration52To53()
        {
            try
            {
                lock (SqlLock)
                {
                    using var transaction = new TransactionScope(_connection);

                    // SQLite gives DECIMAL(18,4) numeric affinity but does not enforce the
                    // precision or scale. After this step Surface as text and SurfaceArea as a
                    // number exist side by side.
                    _connection.Execute("ALTER TABLE Structure ADD COLUMN 'SurfaceArea' DECIMAL(18,4)");

                    transaction.Complete();

                    _appProperties.DatabaseVersion = 53;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(52, 53, exception);
            }
        }
        private void Migration53To54()
        {
            try
            {
                lock (SqlLock)
                {
                    using var transaction = new TransactionScope(_connection);

                    // Existing meters get NULL for Comment.
                    _connection.Execute("ALTER TABLE Meter ADD COLUMN 'Comment' TEXT");

                    transaction.Complete();

                    _appProperties.DatabaseVersion = 54;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(53, 54, exception);
            }
        }

        private void Migration54To55()
        {
            try
            {
                lock (SqlLock)
                {
                    using var transaction = new TransactionScope(_connection);

                    // State and, in the next step, Culture are added to Login one column per step,
                    // each with its own version number.
                    _connection.Execute("ALTER TABLE Login ADD COLUMN 'State' TEXT");

                    transaction.Complete();

                    _appProperties.DatabaseVersion = 55;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(54, 55, exception);
            }
        }
        private void Migration55To56()
        {
            try
            {
                lock (SqlLock)
                {
                    using var transaction = new TransactionScope(_connection);

                    _connection.Execute("ALTER TABLE Login ADD COLUMN 'Culture' TEXT");

                    transaction.Complete();

                    _appProperties.DatabaseVersion = 56;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(55, 56, exception);
            }
        }

        private void Migration56To57()
        {
            try
            {
                lock (SqlLock)
                {
                    _connection.Execute("PRAGMA foreign_keys = OFF;");
                    using var transaction = new TransactionScope(_connection);
                    // The two checklist tables are new. InspectionCheckPoint is copied out,
                    // dropped and rebuilt from its current model with its rows put back, all
                    // inside the one transaction.
                    _connection.CreateTable<ChecklistNode>();
                    _connection.CreateTable<ChecklistNodeCheckPoint>();
                    var inspectionCheckPoints = Table<InspectionCheckPoint>().ToList();
                    _connection.Execute("DROP TABLE IF EXISTS InspectionCheckPoint");
                    _connection.CreateTable<InspectionCheckPoint>();
                    _connection.InsertAll(inspectionCheckPoints);
                    _connection.Execute("PRAGMA foreign_keys = ON;");
                    transaction.Complete();
                    _appProperties.DatabaseVersion = 57;
                }
            }
            catch (Exception ex)
            {
                throw new MigrationException(56, 57, ex);
            }
        }

        /// <summary>
        /// Fix issue reference FK
        /// </summary>
        private void Migration57To58()
        {
            try
            {
                lock (SqlLock)
                {
                    _connection.Execute("PRAGMA foreign_keys = OFF;");
                    using var transaction = new TransactionScope(_connection);
                    // Rebuilding Issue from the model is the only way to apply changed foreign key
                    // declarations, because SQLite's ALTER TABLE cannot change the constraints of
                    // an existing column.
                    var issues = Table<Issue>().ToList();
                    _connection.Execute("DROP TABLE IF EXISTS Issue");
                    _connection.CreateTable<Issue>();
                    _connection.InsertAll(issues);
                    _connection.Execute("PRAGMA foreign_keys = ON;");
                    transaction.Complete();
                    _appProperties.DatabaseVersion = 58;
                }
            }
            catch (Exception ex)
            {
                throw new MigrationException(57, 58, ex);
            }
        }

        private void Migration58To59()
        {
            try
            {
                lock (SqlLock)
                {
                    _connection.Execute("PRAGMA foreign_keys = OFF;");
                    using var transaction = new TransactionScope(_connection);
                    // The tables named in these DROP statements are removed without copying any
                    // rows. Only the tables of the four model classes below are then created, and
                    // they start empty.
                    _connection.Execute("DROP TABLE IF EXISTS Action");
                    _connection.Execute("DROP TABLE IF EXISTS ActionMultimedium");
                    _connection.Execute("DROP TABLE IF EXISTS ActionLog");
                    _connection.Execute("DROP TABLE IF EXISTS IssueAction");
                    _connection.Execute("DROP TABLE IF EXISTS InspectionTeam");
                    _connection.Execute("DROP TABLE IF EXISTS InspectionTeamContact");
                    _connection.CreateTable<Action>();
                    _connection.CreateTable<ActionLog>();
                    _connection.CreateTable<IssueAction>();
                    _connection.CreateTable<InterventionTeam>();
                    _connection.Execute("PRAGMA foreign_keys = ON;");
                    transaction.Complete();
                    _appProperties.DatabaseVersion = 59;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(58, 59, exception);
            }
        }

        private void Migration59To60()
        {
            try
            {
                lock (SqlLock)
                {
                    using var transaction = new TransactionScope(_connection);
                    // An error adding the column is swallowed, so a database that already has
                    // Title still moves on to version 60.
                    try
                    {
                        _connection.Execute("ALTER TABLE Issue ADD COLUMN 'Title' TEXT");
                    }
                    catch (SQLiteException)
                    {
                    }

                    transaction.Complete();
                    _appProperties.DatabaseVersion = 60;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(59, 60, exception);
            }
        }

        /// <summary>
        /// refresh FK's
        /// </summary>
        private void Migration60To61()
        {
            try
            {
                lock (SqlLock)
                {
                    _connection.Execute("PRAGMA foreign_keys = OFF;");

                    using var transaction = new TransactionScope(_connection);
                    // This is the same copy, drop, create and insert sequence as step 57 to 58,
                    // run again against the Issue model as it stands now.
                    var issues = Table<Issue>()
                        .ToList();
                    _connection.Execute("DROP TABLE Issue");
                    _connection.CreateTable<Issue>();
                    _connection.InsertAll(issues);
                    _connection.Execute("PRAGMA foreign_keys = ON;");
                    transaction.Complete();
                    _appProperties.DatabaseVersion = 61;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(60, 61, exception);
            }
        }

        private void Migration61To62()
        {
            try
            {
                lock (SqlLock)
                {
                    _connection.Execute("PRAGMA foreign_keys = OFF;");
                    using var transaction = new TransactionScope(_connection);
                    var oldTeams = Table<InterventionTeam>().ToList();
                    // Teams that existed before buildings could be linked are marked as linked to
                    // every building, so they stay visible.
                    oldTeams.ForEach(m => m.IsLinkedToAllBuildings = true);
                    // The old table is dropped by its raw name, and the copied rows are inserted
                    // into the table mapped for InterventionTeam.
                    _connection.Execute("DROP TABLE MaintenanceInterventionTeam");
                    // InterventionTeamBuilding and DefaultInterventionTeam are new in this step
                    // and start empty. Only the team rows themselves are carried over.
                    _connection.CreateTable<InterventionTeam>();
                    _connection.CreateTable<InterventionTeamBuilding>();
                    _connection.CreateTable<DefaultInterventionTeam>();
                    // The rows are inserted after the flag was set on each of them, so the new
                    // column holds true for every old team.
                    _connection.InsertAll(oldTeams);
                    _connection.Execute("PRAGMA foreign_keys = ON;");
                    transaction.Complete();
                    _appProperties.DatabaseVersion = 62;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(61, 62, exception);
            }
        }

        private void Migration62To63()
        {
            try
            {
                lock (SqlLock)
                {
                    // RecreateTable opens its own transaction for each table, so these three
                    // rebuilds commit one by one. If the Structure rebuild fails, Issue has
                    // already been rebuilt and the version stays at 62.
                    RecreateTable<Issue>();
                    RecreateTable<Structure>();
                    RecreateTable<IssueAction>();

                    _appProperties.DatabaseVersion = 63;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(62, 63, exception);
            }
        }

        private void Migration63To64()
        {
            try
            {
                lock (SqlLock)
                {
                    // Multimedium is rebuilt from its current model definition, and its rows are
                    // kept.
                    RecreateTable<Multimedium>();
                    _appProperties.DatabaseVersion = 64;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(63, 64, exception);
            }
        }

        private void Migration64To65()
        {
            try
            {
                lock (SqlLock)
                {
                    // The two link tables are rebuilt one after the other, each in its own
                    // transaction, with their rows kept.
                    RecreateTable<DefaultInterventionTeam>();
                    RecreateTable<InterventionTeamBuilding>();
                    _appProperties.DatabaseVersion = 65;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(64, 65, exception);
            }
        }

        private void Migration65To66()
        {
            try
            {
                lock (SqlLock)
                {
                    // CreateTable runs with no transaction. On an existing table sqlite-net adds
                    // only the missing columns and keeps the rows.
                    _connection.CreateTable<InspectionStructure>();
                    _appProperties.DatabaseVersion = 66;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(65, 66, exception);
            }
        }
        private void Migration66To67()
        {
            try
            {
                lock (SqlLock)
                {
                    // Action and Contact are each rebuilt with their rows, in separate
                    // transactions.
                    RecreateTable<Action>();
                    RecreateTable<Contact>();

                    _appProperties.DatabaseVersion = 67;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(66, 67, exception);
            }
        }

        private void Migration67To68()
        {
            try
            {
                lock (SqlLock)
                {
                    // InspectionIssue is a new table and starts empty.
                    _connection.CreateTable<InspectionIssue>();

                    _appProperties.DatabaseVersion = 68;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(67, 68, exception);
            }
        }

        private void Migration68To69()
        {
            try
            {
                lock (SqlLock)
                {
                    // Only InspectionDocument changes in this step. Its rows are copied through
                    // the rebuild.
                    RecreateTable<InspectionDocument>();

                    _appProperties.DatabaseVersion = 69;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(68, 69, exception);
            }
        }

        private void Migration69To70()
        {
            try
            {
                lock (SqlLock)
                {
                    // The existing link table is rebuilt first, and then the new multimedia table
                    // for checklist nodes is created empty.
                    RecreateTable<ChecklistNodeCheckPoint>();
                    _connection.CreateTable<ChecklistNodeMultimedium>();

                    _appProperties.DatabaseVersion = 70;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(69, 70, exception);
            }
        }
        private void Migration70To71()
        {
            try
            {
                lock (SqlLock)
                {
                    // Issue is rebuilt once more from its current model, with every row kept.
                    RecreateTable<Issue>();
                    _appProperties.DatabaseVersion = 71;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(70, 71, exception);
            }
        }
        private void Migration71To72()
        {
            try
            {
                lock (SqlLock)
                {
                    // ChecklistNodeMultimedium, created in the step before, is rebuilt here with
                    // its rows kept.
                    RecreateTable<ChecklistNodeMultimedium>();
                    _appProperties.DatabaseVersion = 72;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(71, 72, exception);
            }
        }

        private void Migration72To73()
        {
            try
            {
                lock (SqlLock)
                {
                    //Enable SiteStructureId column
                    _connection.Execute("PRAGMA foreign_keys = OFF;");

                    using (var transaction = new TransactionScope(_connection))
                    {
                        try
                        {
                            // These columns may already exist. Any error here is ignored so the
                            // rest of the step still runs.
                            _connection.Execute("ALTER TABLE Structure ADD COLUMN 'SiteStructureId' INTEGER REFERENCES Structure(Id)");
                            _connection.Execute("ALTER TABLE Issue ADD COLUMN 'RootStructureId' INTEGER REFERENCES Structure(Id)");
                        }
                        catch (Exception)
                        {
                            //ignore
                        }

                        // RootStructureId is filled from BuildingStructureId while the rows are
                        // being copied, so existing inspections keep their root.
                        var inspections = _connection.Query<Inspection>("select *, BuildingStructureId as RootStructureId from Inspection");
                        // DropTable and CreateTable use Inspection's model mapping, so the new
                        // table has RootStructureId as a column, and the rows read above, with the
                        // alias, fill it.
                        _connection.DropTable<Inspection>();
                        _connection.CreateTable<Inspection>();
                        _connection.InsertAll(inspections);

                        // LoginRole is not rebuilt. The new column is added next to
                        // BuildingStructureId, which stays in place.
                        _connection.Execute("ALTER TABLE LoginRole ADD COLUMN RootStructureId INTEGER");
                        // The new column is filled from the old one so existing roles keep their
                        // root structure.
                        _connection.Execute("UPDATE LoginRole SET RootStructureId = BuildingStructureId");

                        _connection.Execute("PRAGMA foreign_keys = ON;");
                        transaction.Complete();
                    }

                    _appProperties.DatabaseVersion = 73;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(72, 73, exception);
            }
        }

        private void Migration73To74()
        {
            try
            {
                lock (SqlLock)
                {
                    _connection.Execute("PRAGMA foreign_keys = OFF;");

                    using (var transaction = new TransactionScope(_connection))
                    {
                        // The old rows are read from TemplateChecklistNode, with RootStructureId
                        // taken from BuildingStructureId, and then rewritten through the current
                        // model.
                        var nodes = _connection.Query<ChecklistNode>("select *, BuildingStructureId as RootStructureId from TemplateChecklistNode");
                        _connection.DropTable<ChecklistNode>();
                        _connection.CreateTable<ChecklistNode>();
                        // Each node carries RootStructureId from the aliased select, so the
                        // rebuilt table has the column filled for every copied node.
                        _connection.InsertAll(nodes);

                        _connection.Execute("PRAGMA foreign_keys = ON;");

                        transaction.Complete();
                    }

                    _appProperties.DatabaseVersion = 74;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(73, 74, exception);
            }
        }

        private void Migration74To75()
        {
            try
            {
                lock (SqlLock)
                {
                    // Five characteristic tables are created with no transaction. Any table that
                    // already exists is left in place, and only missing columns are added to it.
                    _connection.CreateTable<Characteristic>();
                    _connection.CreateTable<CharacteristicCategory>();
                    _connection.CreateTable<CharacteristicValue>();
                    _connection.CreateTable<CharacteristicLink>();
                    _connection.CreateTable<StructureCharacteristic>();

                    _appProperties.DatabaseVersion = 75;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(74, 75, exception);
            }
        }

        private void Migration75To76()
        {
            try
            {
                lock (SqlLock)
                {
                    try
                    {
                        _connection.Execute("ALTER TABLE Inspection ADD COLUMN 'Temperature' TEXT");
                        _connection.Execute("ALTER TABLE Inspection ADD COLUMN 'Weather' TEXT");
                    }
                    catch (SQLiteException ex)
                    {
                        // Only the "already exists" case is tolerated, so the step can run again.
                        // Any other SQL error aborts the migration.
                        if (!ex.Message.Contains("duplicate column name"))
                            throw;
                    }

                    // There is no transaction here. If the first ALTER succeeds and the second
                    // fails with a duplicate, the version still advances.
                    _appProperties.DatabaseVersion = 76;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(75, 76, exception);
            }
        }

        private void Migration76To77()
        {
            try
            {
                lock (SqlLock)
                {
                    try
                    {
                        // This uses the same duplicate-column tolerance as step 75 to 76, here for
                        // the OnRootStructure column on characteristic links.
                        _connection.Execute("ALTER TABLE TemplateCharacteristicLink ADD COLUMN 'OnRootStructure' INTEGER");
                    }
                    catch (SQLiteException ex)
                    {
                        if (!ex.Message.Contains("duplicate column name"))
                            throw;
                    }
                    _appProperties.DatabaseVersion = 77;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(76, 77, exception);
            }
        }

        private void Migration77To78()
        {
            try
            {
                lock (SqlLock)
                {
                    try
                    {
                        // These ALTER statements use raw table names, so they must match the names
                        // the model classes map to. Email is added to the intervention team table.
                        _connection.Execute("ALTER TABLE MaintenanceInterventionTeam ADD COLUMN 'Email' TEXT");
                    }
                    catch (SQLiteException ex)
                    {
                        if (!ex.Message.Contains("duplicate column name"))
                            throw;
                    }
                    _appProperties.DatabaseVersion = 78;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(77, 78, exception);
            }
        }

        private void Migration78To79()
        {
            try
            {
                lock (SqlLock)
                {
                    try
                    {
                        // Existing maintenance actions get NULL for WorkOrderReference. A rerun
                        // that finds the column already present still advances to 79.
                        _connection.Execute("ALTER TABLE MaintenanceAction ADD COLUMN 'WorkOrderReference' TEXT");
                    }
                    catch (SQLiteException ex)
                    {
                        if (!ex.Message.Contains("duplicate column name"))
                            throw;
                    }
                    _appProperties.DatabaseVersion = 79;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(78, 79, exception);
            }
        }

        private void Migration79To80()
        {
            try
            {
                lock (SqlLock)
                {
                    try
                    {
                        // Dropping and creating the table loses any visibility rows that were
                        // stored.
                        _connection.Execute("DROP TABLE IF EXISTS TemplateChecklistVisibility");
                        _connection.CreateTable<ChecklistVisibility>();
                        
                    }
                    catch (SQLiteException ex)
                    {
                        if (!ex.Message.Contains("duplicate column name"))
                            throw;
                    }
                    _appProperties.DatabaseVersion = 80;
                }
            }
            catch (Exception exception)
            {
                throw new MigrationException(79, 80, exception);
            }
        }

        /// <inheritdoc />
        public void ClearDatabase(bool withLock = true)
        {
            // App properties are cleared first, which includes the stored database version.
            // CreateTables then sets the version again. The withLock parameter has no effect.
            _appProperties.Clear();

            // DropTables rethrows when it fails, so a failed drop leaves the properties already
            // cleared while the tables are still in place.
            DropTables();

            CreateTables();
            // Logging out after the wipe logs a warning only if a login had been set.
            SetCurrentLogin(null);
        }

        /// <inheritdoc />
        public void SetCurrentLogin(Login? login)
        {
            // wasSet is read before SetLogin, so the warning compares the old login with the new
            // value. Setting null when no login was set logs nothing.
            var wasSet = _userStoreService.CurrentLogin != null;
            _userStoreService.SetLogin(login);
            // By the time Log runs the login has already been cleared, so the Error row it writes
            // has a null LoginId.
            if (wasSet && login == null)
                Log("CurrentLogin set to null", SeverityType.Warning);
        }

        /// <summary>
        /// Goes through Insert, which needs no login and does its own locking. That is why
        /// CurrentLogin and SetCurrentLogin can call it even when no user is logged in.
        /// </summary>
        private void Log(string message, SeverityType severity)
        {
            // The message is stored as a row in the Error table instead of a log file, so it goes
            // out with the data. LoginId may be null here.
            Insert<Error>(new Error
            {

                Type = ErrorType.UnhandlledException,
                ClientCreatedOn = DateTime.UtcNow,
                LoginId = CurrentLoginId,
                Severity = severity,
                Message = message
            });
        }


        /// <summary>
        /// Recreates all tables in case database is corrupt
        /// </summary>
        private void RecreateTables()
        {
            // Runs from Init after a migration step has thrown, and that step has released SqlLock
            // by then. The rebuilds below commit table by table, so a failure partway leaves the
            // earlier tables already rebuilt before the file is moved aside.
            lock (SqlLock)
            {
                try
                {
                    // Every table is copied and rebuilt. A failure on any table moves the whole
                    // file aside and resets the version to 0, so the next Init starts a fresh
                    // database.
                    RecreateTable<CheckPoint>();
                    RecreateTable<CheckPointInspectionType>();
                    RecreateTable<Model.Table.Template.Structure>();
                    RecreateTable<CheckPointStructure>();
                    RecreateTable<StructureLink>();
                    RecreateTable<IssueObservation>();
                    RecreateTable<ChecklistNode>();
                    RecreateTable<ChecklistNodeCheckPoint>();
                    RecreateTable<ChecklistNodeMultimedium>();
                    RecreateTable<ChecklistVisibility>();
                    RecreateTable<Characteristic>();
                    RecreateTable<CharacteristicCategory>();
                    RecreateTable<CharacteristicValue>();
                    RecreateTable<CharacteristicLink>();
                    RecreateTable<ReservedIdRange>();
                    RecreateTable<Address>();
                    RecreateTable<Error>();
                    RecreateTable<Multimedium>();
                    RecreateTable<Login>();
                    RecreateTable<LoginDevice>();
                    RecreateTable<Contact>();
                    RecreateTable<ContactDocument>();
                    RecreateTable<ContactMultimedium>();
                    RecreateTable<Role>();
                    RecreateTable<RolePermission>();
                    RecreateTable<Structure>();
                    RecreateTable<StructureMultimedium>();
                    RecreateTable<StructureTemplateCheckPoint>();
                    RecreateTable<StructureCharacteristic>();
                    RecreateTable<LoginRole>();
                    RecreateTable<Inspection>();
                    RecreateTable<InspectionCheckPoint>();
                    RecreateTable<StructureInspectionComment>();
                    RecreateTable<Issue>();
                    RecreateTable<InspectionCheckPointMultimedium>();
                    RecreateTable<IssueMultimedium>();
                    RecreateTable<Meter>();
                    RecreateTable<MeterReading>();
                    RecreateTable<MeterReadingMultimedium>();
                    RecreateTable<StructureContact>();
                    RecreateTable<StructureContactMultimedium>();
                    RecreateTable<InspectionSignature>();
                    RecreateTable<InspectionDocument>();
                    RecreateTable<InspectionDocumentEmail>();
                    RecreateTable<BusinessProduct>();
                    RecreateTable<BusinessReportSettings>();
                    RecreateTable<BuildingDocument>();
                    RecreateTable<IssueLog>();
                    RecreateTable<InspectionLog>();
                    RecreateTable<InspectionStructure>();
                    RecreateTable<InspectionIssue>();
                    RecreateTable<Action>();
                    RecreateTable<IssueAction>();
                    RecreateTable<ActionLog>();
                    RecreateTable<InterventionTeam>();
                    RecreateTable<InterventionTeamBuilding>();
                    RecreateTable<DefaultInterventionTeam>();
                }
                catch (Exception exception)
                {
                    System.Console.WriteLine($"Failed to recreate tables: {exception.Message}");

                    // An earlier corrupted copy is deleted first, because File.Move does not
                    // overwrite an existing file.
                    if (File.Exists(_appProperties.GetCorruptedDatabaseFilePath()))
                        File.Delete(_appProperties.GetCorruptedDatabaseFilePath());

                    // File.Move renames the live database file to the corrupted-copy path given by
                    // the app properties.
                    File.Move(_appProperties.GetDatabaseFilePath(), _appProperties.GetCorruptedDatabaseFilePath());
                    _appProperties.DatabaseVersion = 0;
                    throw;
                }

                // Rebuilding every table from its current model brings the schema to its latest
                // shape. The version is therefore set to current, and the migration steps that did
                // not run are skipped on later starts. Init still rethrows the original error.
                _appProperties.DatabaseVersion = CurrentDatabaseVersion;
            }
        }

        /// <summary>
        /// Rebuilds one table from T's current mapping while keeping its rows: create if missing,
        /// read every row, drop, create, and insert, all in one transaction. Columns of the old
        /// table that T does not map are lost. New columns are written from the loaded objects,
        /// which hold whatever their constructor gives them.
        /// </summary>
        private void RecreateTable<T>() where T : new()
        {
            _connection.Execute("PRAGMA foreign_keys = OFF;");

            using var transaction = new TransactionScope(_connection);
            //create table if it doesnt exist, otherwise query will fail
            _connection.CreateTable<T>();
            // ToList reads every row into memory before the drop, so the whole table is held in
            // memory during the rebuild.
            var items = Table<T>()
                .ToList();

            _connection.DropTable<T>();
            _connection.CreateTable<T>();
            // The insert happens while foreign_keys is off, so rows that point to missing parents
            // are kept unchanged.
            _connection.InsertAll(items);

            _connection.Execute("PRAGMA foreign_keys = ON;");

            transaction.Complete();
        }

        /// <summary>
        /// Called from Init on a fresh install and from ClearDatabase, in both cases right after
        /// DropTables.
        /// </summary>
        private void CreateTables()
        {
            lock (SqlLock)
            {
                try
                {
                    // Parent tables are created before their child tables. Any failure is only
                    // written to the console, and the version is still set to current.
                    _connection.CreateTable<CheckPoint>();
                    _connection.CreateTable<CheckPointInspectionType>();
                    _connection.CreateTable<Model.Table.Template.Structure>();
                    _connection.CreateTable<CheckPointStructure>();
                    _connection.CreateTable<StructureLink>();
                    _connection.CreateTable<IssueObservation>();
                    _connection.CreateTable<ChecklistNode>();
                    _connection.CreateTable<ChecklistNodeCheckPoint>();
                    _connection.CreateTable<ChecklistNodeMultimedium>();
                    _connection.CreateTable<ChecklistVisibility>();
                    _connection.CreateTable<Characteristic>();
                    _connection.CreateTable<CharacteristicCategory>();
                    _connection.CreateTable<CharacteristicValue>();
                    _connection.CreateTable<CharacteristicLink>();
                    _connection.CreateTable<ReservedIdRange>();
                    _connection.CreateTable<Address>();
                    _connection.CreateTable<Error>();
                    _connection.CreateTable<Multimedium>();
                    _connection.CreateTable<Login>();
                    _connection.CreateTable<LoginDevice>();
                    _connection.CreateTable<Contact>();
                    _connection.CreateTable<ContactDocument>();
                    _connection.CreateTable<ContactMultimedium>();
                    _connection.CreateTable<Role>();
                    _connection.CreateTable<RolePermission>();
                    _connection.CreateTable<Structure>();
                    _connection.CreateTable<StructureMultimedium>();
                    _connection.CreateTable<StructureTemplateCheckPoint>();
                    _connection.CreateTable<StructureCharacteristic>();
                    _connection.CreateTable<LoginRole>();
                    _connection.CreateTable<Inspection>();
                    _connection.CreateTable<InspectionCheckPoint>();
                    _connection.CreateTable<StructureInspectionComment>();
                    _connection.CreateTable<Issue>();
                    _connection.CreateTable<InspectionCheckPointMultimedium>();
                    _connection.CreateTable<IssueMultimedium>();
                    _connection.CreateTable<Meter>();
                    _connection.CreateTable<MeterReading>();
                    _connection.CreateTable<MeterReadingMultimedium>();
                    _connection.CreateTable<StructureContact>();
                    _connection.CreateTable<StructureContactMultimedium>();
                    _connection.CreateTable<InspectionSignature>();
                    _connection.CreateTable<InspectionDocument>();
                    _connection.CreateTable<InspectionDocumentEmail>();
                    _connection.CreateTable<BusinessProduct>();
                    _connection.CreateTable<BusinessReportSettings>();
                    _connection.CreateTable<BuildingDocument>();
                    _connection.CreateTable<IssueLog>();
                    _connection.CreateTable<InspectionLog>();
                    _connection.CreateTable<InspectionStructure>();
                    _connection.CreateTable<InspectionIssue>();
                    _connection.CreateTable<Action>();
                    _connection.CreateTable<IssueAction>();
                    _connection.CreateTable<ActionLog>();
                    _connection.CreateTable<InterventionTeam>();
                    _connection.CreateTable<InterventionTeamBuilding>();
                    _connection.CreateTable<DefaultInterventionTeam>();
                }
                catch (Exception exception)
                {
                    System.Console.WriteLine(exception.Message);
                }

                _appProperties.DatabaseVersion = CurrentDatabaseVersion;
            }
        }

        /// <summary>
        /// Used on a fresh install and by ClearDatabase, before CreateTables in both. Any error is
        /// printed and rethrown to the caller.
        /// </summary>
        private void DropTables()
        {
            lock (SqlLock)
            {
                try
                {
                    // Child tables are dropped before their parents. Turning foreign_keys off also
                    // prevents cascades or constraint errors during the drops.
                    _connection.Execute("PRAGMA foreign_keys = OFF;");

                    _connection.DropTable<InspectionIssue>();
                    _connection.DropTable<InspectionStructure>();
                    _connection.DropTable<InspectionLog>();
                    _connection.DropTable<IssueLog>();
                    _connection.DropTable<ActionLog>();
                    _connection.DropTable<IssueAction>();
                    _connection.DropTable<Action>();
                    _connection.DropTable<InterventionTeamBuilding>();
                    _connection.DropTable<DefaultInterventionTeam>();
                    _connection.DropTable<InterventionTeam>();
                    _connection.DropTable<BuildingDocument>();
                    _connection.DropTable<BusinessReportSettings>();
                    _connection.DropTable<BusinessProduct>();
                    _connection.DropTable<InspectionDocumentEmail>();
                    _connection.DropTable<InspectionDocument>();
                    _connection.DropTable<InspectionSignature>();
                    _connection.DropTable<StructureContactMultimedium>();
                    _connection.DropTable<StructureContact>();
                    _connection.DropTable<MeterReadingMultimedium>();
                    _connection.DropTable<MeterReading>();
                    _connection.DropTable<Meter>();
                    _connection.DropTable<IssueMultimedium>();
                    _connection.DropTable<InspectionCheckPointMultimedium>();
                    _connection.DropTable<Issue>();
                    _connection.DropTable<StructureCharacteristic>();
                    _connection.DropTable<StructureInspectionComment>();
                    _connection.DropTable<InspectionCheckPoint>();
                    _connection.DropTable<Inspection>();
                    _connection.DropTable<LoginRole>();
                    _connection.DropTable<StructureTemplateCheckPoint>();
                    _connection.DropTable<StructureMultimedium>();
                    _connection.DropTable<Structure>();
                    _connection.DropTable<RolePermission>();
                    _connection.DropTable<Role>();
                    _connection.DropTable<ContactMultimedium>();
                    _connection.DropTable<ContactDocument>();
                    _connection.DropTable<Contact>();
                    _connection.DropTable<LoginDevice>();
                    _connection.DropTable<Login>();
                    _connection.DropTable<Multimedium>();
                    _connection.DropTable<Error>();
                    _connection.DropTable<Address>();
                    _connection.DropTable<ReservedIdRange>();
                    _connection.DropTable<ChecklistNodeMultimedium>();
                    _connection.DropTable<ChecklistNodeCheckPoint>();
                    _connection.DropTable<ChecklistNode>();
                    _connection.DropTable<StructureLink>();
                    _connection.DropTable<CheckPointStructure>();
                    _connection.DropTable<Model.Table.Template.Structure>();
                    _connection.DropTable<CheckPointInspectionType>();
                    _connection.DropTable<CheckPoint>();
                    _connection.DropTable<IssueObservation>();
                    _connection.DropTable<CharacteristicLink>();
                    _connection.DropTable<CharacteristicValue>();
                    _connection.DropTable<CharacteristicCategory>();
                    _connection.DropTable<Characteristic>();
                    _connection.DropTable<ChecklistVisibility>();
                    _connection.Execute("PRAGMA foreign_keys = ON;");
                    System.Console.WriteLine("Database cleared");
                }
                catch (Exception exception)
                {
                    System.Console.WriteLine($"Failed to drop tables: {exception.Message}");
                    throw;
                }
            }
        }

        #region Database functions

        /// <summary>
        /// The lock only covers building the query object. The query itself runs later, when it is
        /// enumerated, outside SqlLock.
        /// </summary>
        public TableQuery<T> Table<T>() where T : new()
        {
            lock (SqlLock)
            {
                return _connection.Table<T>();
            }
        }

        /// <inheritdoc />
        public T Get<T>(int id, bool allowDeleted = false) where T : new()
        {
            // The read and the soft-delete check both run inside the lock. GetAsync runs this same
            // method on a pool thread.
            lock (SqlLock)
            {
                {
                    T item = _connection.Get<T>(id);

                    // Soft-deleted client-server rows are hidden unless allowDeleted is set. A
                    // missing id is handled by sqlite-net's Get, which throws rather than
                    // returning null.
                    if (!allowDeleted && item is IClientServerEntity cs && cs.IsDeleted)
                    {
                        throw new Exception("The requested item has been logically deleted.");
                    }

                    return item;
                }
            }
        }

        /// <inheritdoc />
        public T Find<T>(int id) where T : new()
        {
            // Unlike Get, Find returns null for a missing id and does not hide soft-deleted rows.
            lock (SqlLock)
            {
                return _connection.Find<T>(id);
            }
        }


        /// <inheritdoc />
        public void InsertFromServer<T>(T item) where T : AClientServerEntity, new()
        {
            // Server rows take no reserved ids. The item keeps whatever Id it came with, and only
            // the audit fields and flags are set.
            try
            {
                if (!CurrentLoginId.HasValue)
                {
                    throw new MilanorBuildingException($"{nameof(BuildingDatabase)} requires a loginId for inserting");
                }

                // Rows coming from the server are stamped with the current login and time just
                // like local ones, and are marked ExistsOnServer so they are not uploaded again.
                item.ClientCreatedOn = item.ClientModifiedOn = DateTime.UtcNow;
                item.ModifiedBy = item.CreatedBy = CurrentLoginId;
                item.IsDeleted = false;
                item.ExistsOnServer = true;
                lock (SqlLock)
                {
                    // An empty extra clause means a plain INSERT rather than INSERT OR REPLACE, so
                    // a row whose key already exists fails with a constraint error, which is then
                    // wrapped below.
                    var id = _connection.Insert(item, "", typeof(T));
                    if (!item.Id.HasValue)
                        item.Id = id;
                }
            }
            catch (MilanorBuildingException)
            {
                // A MilanorBuildingException, such as the missing-login error, passes through
                // unchanged. Anything else is wrapped with the type name and the serialized item.
                throw;
            }
            catch (Exception exception)
            {
                var message = "Insert failed for type " + typeof(T).Name;

                if (item != null)
                {
                    // The item is serialized with the shared JSON settings, so the message shows
                    // the values that failed to insert.
                    message += "\nObject: " + SerializeObject(item);
                }
                throw new MilanorBuildingException(message, exception, ErrorType.Database, SeverityType.Debug);
            }
        }

        /// <inheritdoc />
        public async Task InsertAsync<T>(T item, bool fromServer = false) where T : AClientServerEntity, new()
        {
            try
            {
                if (!CurrentLoginId.HasValue)
                {
                    throw new MilanorBuildingException($"{nameof(BuildingDatabase)} requires a loginId for inserting");
                }

                if (!fromServer)
                {
                    // Ids for rows created on the device come from server-reserved ranges, so the
                    // row keeps the same id once it is synced. Rows that come from the server
                    // already carry their id.
                    var reservedIds = await Task.Run(() => GetReservedIdsForTable<T>(requiredNumberOfReservedIds: 1));

                    if (!reservedIds.Any())
                    {
                        //try to get new reservedids and re-try again
                        try
                        {
                            // If the local ranges are empty, a new batch is requested from the
                            // server and the lookup is repeated once. A second failure is reported
                            // as NoReservedIdsAvailableException, with the cause as its inner
                            // exception.
                            await _reservedIdService.GetReservedIds(this);
                            // The second lookup runs on a pool thread like the first.
                            // GetReservedIdsForTable takes SqlLock itself, so no lock is held
                            // across the awaits.
                            reservedIds = await Task.Run(() => GetReservedIdsForTable<T>(requiredNumberOfReservedIds: 1));

                            if (!reservedIds.Any())
                            {
                                throw new Exception("No available reservedIds, even after getting new portion from the server...");
                            }
                        }
                        catch (Exception exception)
                        {
                            throw new NoReservedIdsAvailableException($"No available reservedIds for table:'{(typeof(T))}'", exception);
                        }
                    }

                    // SingleOrDefault relies on GetReservedIdsForTable never returning more than
                    // the one id requested. An empty result leaves Id null, which the next check
                    // rejects.
                    item.Id = reservedIds.SingleOrDefault();
                    if (item.Id == null)
                    {
                        throw new NoReservedIdsAvailableException($"No available reservedIds for table:'{typeof(T)}'");
                    }

                    // Only rows created on the device get a new Guid. Rows from the server keep
                    // the one they arrived with.
                    if (item is IGuidEntity itemWithGuid)
                    {
                        itemWithGuid.Guid = Guid.NewGuid();
                    }
                }

                // These stamps apply on both paths, so a server row also gets the local UTC time
                // and the current login as creator and modifier.
                item.ClientCreatedOn = item.ClientModifiedOn = DateTime.UtcNow;
                item.ModifiedBy = item.CreatedBy = CurrentLoginId;
                item.IsDeleted = false;
                item.ExistsOnServer = fromServer;

                // The insert runs on a pool thread under SqlLock, so the awaiting caller is not
                // blocked while the lock is busy.
                await Task.Run(() =>
                {
                    lock (SqlLock)
                    {
                        // The table is taken from T rather than from the runtime type of item, so
                        // a derived instance is stored in T's table. If the insert returns no id
                        // because none was preset, the returned value is used.
                        var id = _connection.Insert(item, "", typeof(T));
                        if (!item.Id.HasValue)
                            item.Id = id;
                    }
                });
            }
            catch (MilanorBuildingException)
            {
                throw;
            }
            catch (Exception exception)
            {
                var message = "Insert failed for type " + typeof(T).Name;

                if (item != null)
                {
                    message += "\nObject: " + SerializeObject(item);
                }
                throw new MilanorBuildingException(message, exception, ErrorType.Database, SeverityType.Debug);
            }
        }

        /// <inheritdoc />
        public void Update<T>(T item, bool fromServer = false) where T : AClientServerEntity
        {
            // The login check comes first, so even an update that comes from the server needs a
            // logged-in user.
            try
            {
                if (!CurrentLoginId.HasValue)
                {
                    throw new MilanorBuildingException($"{nameof(BuildingDatabase)} requires a loginId for updating");
                }

                if (fromServer)
                {
                    // A server update sets only ExistsOnServer and leaves IsModified,
                    // ClientModifiedOn and ModifiedBy as the item already carries them.
                    item.ExistsOnServer = true;
                }
                else
                {
                    // IsModified marks the row for upload on the next sync, and server updates
                    // leave it as it is.
                    item.IsModified = true;
                    item.ClientModifiedOn = DateTime.UtcNow;
                    item.ModifiedBy = CurrentLoginId;
                }

                lock (SqlLock)
                {
                    // Local edits skip Version, CreatedBy and ClientCreatedOn, so a client update
                    // cannot overwrite those fields. Server updates write every column.
                    _connection.Update(item, typeof(T), fromServer ? null : IgnoreUpdateColumns);
                }
            }
            catch (MilanorBuildingException)
            {
                throw;
            }
            catch (Exception exception)
            {
                var message = "Update failed for type " + typeof(T).Name;

                if (item != null)
                {
                    message += "\nObject: " + SerializeObject(item);
                }
                throw new MilanorBuildingException(message, exception, ErrorType.Database, SeverityType.Debug);
            }
        }


        /// <inheritdoc />
        public async Task InsertAllAsync<T>(List<T> items, bool fromServer = false) where T : AClientServerEntity, new()
        {
            // Declared outside the try so the catch can report the item that was being inserted
            // when the failure happened.
            AClientServerEntity? itemToInsert = null;
            try
            {
                if (!CurrentLoginId.HasValue)
                {
                    throw new MilanorBuildingException($"{nameof(BuildingDatabase)} requires a loginId for inserting");
                }

                if (!fromServer)
                {
                    // One id is needed per item. An empty list asks for zero, the range loop takes
                    // nothing and breaks at once, and nothing is inserted.
                    var requiredNumberOfReservedIds = items.Count;
                    var idsToUse = await Task.Run(() => GetReservedIdsForTable<T>(requiredNumberOfReservedIds));

                    // Whatever partial set of ids was found is kept. Only the shortfall is
                    // requested from the second lookup, for example 10 needed and 4 found asks for
                    // 6 more.
                    if (requiredNumberOfReservedIds > idsToUse.Count)
                    {
                        var missingReservedIds = requiredNumberOfReservedIds - idsToUse.Count;
                        //try to get new reservedids and re-try again
                        try
                        {
                            // The request tells the server how many ids are left locally and how
                            // many are needed for this table, so it can size the new range.
                            await _reservedIdService.GetReservedIds(this, null, new ReservedIdServiceRequest.ReservedIdTableRequest
                            {
                                RemainingIds = idsToUse.Count,
                                RequestedIds = requiredNumberOfReservedIds,
                                TableName = typeof(T).Name
                            }).ConfigureAwait(false);
                            // The ids from the second lookup are appended after the first batch,
                            // so the first items in the list get the ids found first.
                            var nextPortionReservedIds =
                                await Task.Run(() => GetReservedIdsForTable<T>(missingReservedIds));
                            idsToUse.AddRange(nextPortionReservedIds);

                            if (requiredNumberOfReservedIds > idsToUse.Count)
                            {
                                throw new Exception("No available reservedIds, even after getting new portion from the server...");
                            }
                        }
                        catch (Exception exception)
                        {
                            throw new NoReservedIdsAvailableException($"No available reservedIds for table:'{(typeof(T))}'", exception);
                        }
                    }

                    // The lock covers only the assignment of ids to the objects in memory. Nothing
                    // is written to the database until the insert loop below.
                    lock (SqlLock)
                    {
                        for (int i = 0; i < items.Count; i++)
                        {
                            var item = items[i];
                            // The ids are matched to items by position, so idsToUse must hold at
                            // least items.Count entries. The check above guarantees this on the
                            // local path.
                            item.Id = idsToUse[i];
                        }
                    }
                }

                await Task.Run(() =>
                {
                    foreach (var item in items)
                    {
                        // Every item gets the same creating user and a UTC timestamp, and starts
                        // as not deleted. ExistsOnServer tells the sync whether the row still has
                        // to be uploaded.
                        item.ClientCreatedOn = item.ClientModifiedOn = DateTime.UtcNow;
                        item.CreatedBy = item.ModifiedBy = CurrentLoginId;
                        item.IsDeleted = false;
                        item.ExistsOnServer = fromServer;
                    }

                    lock (SqlLock)
                    {
                        // Insert(item) maps each row by its runtime type, while InsertAsync passes
                        // typeof(T) instead.
                        foreach (var item in items)
                        {
                            itemToInsert = item;
                            // Each item is inserted on its own with no surrounding transaction, so
                            // if one fails the earlier items stay in the database. itemToInsert
                            // records which item failed, for the error message.
                            _connection.Insert(item);
                        }
                    }
                });
            }
            catch (MilanorBuildingException)
            {
                throw;
            }
            catch (Exception exception)
            {
                var message = "InsertAllAsync failed for type " + typeof(T).Name;

                if (itemToInsert != null)
                {
                    // Id is cleared before serializing so the logged object does not show an id
                    // that was never stored. Note that this also changes the caller's item.
                    itemToInsert.Id = null;
                    message += "\nFor object " + SerializeObject(itemToInsert);
                }

                throw new MilanorBuildingException(message, exception, ErrorType.Database, SeverityType.Debug);
            }
        }


        /// <summary>
        /// First checks BuildingDatabase.ReservedIdRanges for available number of reservedIds for the given table (<see cref="T"/>).
        /// If the number of returned ids is smaller than the requiredNumberOfReservedIds, then we must request new reservedids over the network.
        /// </summary>
        /// <typeparam name="T">The DAL object of which the database table name will be used to search for available reservedids</typeparam>
        /// <param name="requiredNumberOfReservedIds">the required amount of reservedIds</param>
        /// <returns>a list of available integer ids. It is possible the returned number of ids is smaller than the required, in this case new ids must be requested.</returns>
        private List<int> GetReservedIdsForTable<T>(int requiredNumberOfReservedIds) where T : AClientServerEntity, new()
        {
            var result = new List<int>();
            // Ranges are matched by the CLR name of T, so the TableName stored in ReservedIdRange
            // must equal that class name.
            var tableName = typeof(T).Name;

            // Only ranges for this table name are considered, in ascending StartId order, so the
            // lowest reserved ids are used first.
            lock (SqlLock)
            {
            // This runs under the outer lock. The lock inside Table and the one around the
            // write-back are re-entrant on the same thread, so reading a range and advancing it
            // happen as one unit that no other SqlLock holder can interleave.
            var reservedIdRanges = Table<ReservedIdRange>()
                .Where(r => r.TableName == tableName && r.EndId >= r.StartId) //should never be smaller, but ok
                .OrderBy(s => s.StartId)
                .ToList();

            foreach (var reservedIdRangesForTable in reservedIdRanges)
            {
                // The range is treated as [StartId, EndId): with StartId 100 and EndId 105 this
                // yields 100..104, five ids, and EndId itself is never handed out. A range with
                // StartId equal to EndId contributes nothing and is skipped, because the query
                // keeps it while producing an empty list.
                var idsInRange = reservedIdRangesForTable.EndId - reservedIdRangesForTable.StartId;
                var endOfRangeOrAtRequiredIdLevel = requiredNumberOfReservedIds - result.Count;
                // This takes whichever is smaller: the ids left in this range or the ids still
                // needed. Needing 3 from a range holding 5 takes 3, and needing 8 from it takes
                // all 5 and moves on to the next range.
                var numberOfIdsToShift = idsInRange < endOfRangeOrAtRequiredIdLevel ? idsInRange : endOfRangeOrAtRequiredIdLevel;
                // Enumerable.Range gives count ids starting at StartId. For StartId 100 and a
                // count of 3, that is 100, 101 and 102.
                var idsToUse = Enumerable.Range(reservedIdRangesForTable.StartId, numberOfIdsToShift).ToList();

                if (idsToUse.Any())
                {
                    result.AddRange(idsToUse);
                    // The range is advanced by the number of ids taken and written back
                    // immediately, so the same id is never handed out twice, even if the caller
                    // then fails to insert. Ids that are consumed but unused are lost rather than
                    // returned to the range.
                    reservedIdRangesForTable.StartId += numberOfIdsToShift;

                    lock (SqlLock)
                    {
                        // Writes the advanced StartId back by primary key, outside any
                        // transaction. For the example above, 100 becomes 103.
                        _connection.Update(reservedIdRangesForTable);
                    }
                }

                // The loop stops once enough ids are gathered. If every range runs out first, the
                // list comes back shorter than requested and the caller must fetch more ids from
                // the server.
                if (requiredNumberOfReservedIds == result.Count)
                {
                    break;
                }
            }
            }

            // The list may be shorter than requested, or empty when no range for this table has
            // ids left.
            return result;
        }



        /// <summary>
        /// Used only to build error messages. A null item returns null, which string concatenation
        /// in the callers turns into empty text.
        /// </summary>
        private string? SerializeObject<T>(T? item)
        {
            if (item == null)
                return null;

            return JsonConvert.SerializeObject(item, JsonNetOptionsHelper.CreateJsonSerializerSettings());
        }

        /// <inheritdoc />
        public void Insert<T>(T item) where T : IEntity
        {
            // Plain insert with no login check, no reserved ids and no audit stamps. Log relies on
            // this to write Error rows even when no one is logged in.
            try
            {
                lock (SqlLock)
                {
                    var id = _connection.Insert(item, "", typeof(T));
                    if (!item.Id.HasValue)
                        item.Id = id;
                }
            }
            catch (Exception exception)
            {
                var message = "Insert failed for type " + typeof(T).Name;

                if (item != null)
                {
                    message += "\nObject " + SerializeObject(item);
                }

                throw new MilanorBuildingException(message, exception, ErrorType.Database, SeverityType.Debug);
            }
        }

        /// <inheritdoc />
        public void Update<T>(IEntity item) where T : IEntity
        {
            // Client-server entities must go through the other Update overload, which stamps the
            // modifier and the IsModified flag. This overload would skip those stamps.
            if (item is IClientServerEntity)
            {
                throw new MilanorBuildingException("the Update<IEntity> is not meant for instances of IClientServerEntity. please use Update<IClientServerEntity> instead. type: " + typeof(T).FullName);
            }

            try
            {
                lock (SqlLock)
                {
                    // IgnoreUpdateColumns is passed here as well, so Version, CreatedBy and
                    // ClientCreatedOn are left out of the update statement.
                    _connection.Update(item, typeof(T), IgnoreUpdateColumns);
                }
            }
            catch (Exception exception)
            {
                var message = "Update failed for type " + typeof(T).Name;

                if (item != null)
                {
                    message += "\nObject " + SerializeObject(item);
                }
                throw new MilanorBuildingException(message, exception, ErrorType.Database, SeverityType.Debug);
            }
        }

        /// <inheritdoc />
        public void Delete<T>(int id) where T : IEntity, new()
        {
            // Declared outside the try so the catch can serialize the item if it was loaded before
            // the failure.
            T ? item=default;
            try
            {
                if (!CurrentLoginId.HasValue)
                {
                    throw new MilanorBuildingException($"{nameof(BuildingDatabase)} requires a loginId for deleting");
                }

                // Get throws for a row that is already soft-deleted, so deleting it a second time
                // fails. It is wrapped as a database error, with a null item.
                item = Get<T>(id);
                if (item == null)
                    throw new MilanorBuildingException($"Deleting {typeof(T).Name} failed, id:'{id}' does not exist");

                // Client-server rows are only soft-deleted and kept, so the deletion can be
                // synced. Every column is written, including the audit columns. Other entities are
                // removed outright.
                if (item is AClientServerEntity clientServerEntity)
                {
                    clientServerEntity.IsModified = true;
                    clientServerEntity.ClientModifiedOn = DateTime.UtcNow;
                    clientServerEntity.ModifiedBy = CurrentLoginId;
                    clientServerEntity.IsDeleted = true;
                    lock (SqlLock)
                    {
                        _connection.Update(clientServerEntity, typeof(T), null);
                    }
                }
                else
                {
                    lock (SqlLock)
                    {
                        // Removes the row by primary key. No sync flags are involved, since the
                        // row no longer exists.
                        _connection.Delete<T>(id);
                    }
                }
            }
            catch (MilanorBuildingException)
            {
                throw;
            }
            catch (Exception exception)
            {
                var message = $"Delete failed for type {typeof(T).Name} with id:'{id}'";

                if (item != null)
                {
                    message += "\nObject " + SerializeObject(item);
                }
                throw new MilanorBuildingException(message, exception, ErrorType.Database, SeverityType.Debug);
            }
        }

        /// <inheritdoc />
        public List<T> Query<T>(string query, params object?[] args) where T : new()
        {
            // The whole list is built inside the lock, unlike Table, whose query runs only when it
            // is enumerated.
            try
            {
                lock (SqlLock)
                {
                    return _connection.Query<T>(query, args);
                }
            }
            catch (Exception exception)
            {
                var message = "Executing query failed with retrun type:'" + typeof(T).Name + "'\nquery:'" + query + "'";
                // Each argument is serialized to JSON so the failing query can be reproduced from
                // the log.
                message += "\nArguments:\n" + string.Join("\n", args.Select(arg => SerializeObject(arg)));
                throw new MilanorBuildingException(message, exception, ErrorType.Database, SeverityType.Debug);
            }
        }

        /// <inheritdoc />
        public int Execute(string query, params object?[]? args)
        {
            {
                // Returns the row count that sqlite-net reports for the statement. Failures are
                // wrapped with the query text and every argument.
                try
                {
                    lock (SqlLock)
                    {
                        return _connection.Execute(query, args);
                    }
                }
                catch (Exception exception)
                {
                    var message = "Executing query failed" + "\nquery:'" + query + "'";
                    message += "\nArguments:\n" + string.Join("\n", args.Select(arg => SerializeObject(arg)));

                    throw new MilanorBuildingException(message, exception, ErrorType.Database, SeverityType.Debug);
                }
            }
        }

        /// <inheritdoc />
        public T ExecuteScalar<T>(string query, params object?[] args)
        {
            // Returns the first column of the first row, converted to T by sqlite-net.
            try
            {
                lock (SqlLock)
                {
                    return _connection.ExecuteScalar<T>(query, args);
                }
            }
            catch (Exception exception)
            {
                var message = "Executing query failed" + "\nquery:'" + query + "'";
                message += "\nArguments:\n" + string.Join("\n", args.Select(arg => SerializeObject(arg)));

                throw new MilanorBuildingException(message, exception, ErrorType.Database, SeverityType.Debug);
            }
        }


        /// <inheritdoc />
        public async Task<T> GetAsync<T>(int id) where T : new()
        {
            // Each async wrapper runs its synchronous counterpart on a pool thread, so the
            // locking, the checks and the exceptions are the same as in the synchronous call.
            return await Task.Run(() => Get<T>(id));
        }

        /// <inheritdoc />
        public async Task<T> FindAsync<T>(int id) where T : new()
        {
            return await Task.Run(() => Find<T>(id));
        }

        /// <inheritdoc />
        public async Task UpdateAsync<T>(T item, bool fromServer = false) where T : AClientServerEntity
        {
            await Task.Run(() => Update<T>(item, fromServer));
        }



        /// <inheritdoc />
        public async Task InsertAsync<T>(IEntity item) where T : IEntity
        {
            // The cast to T runs inside the task, so an item that is not a T fails with
            // InvalidCastException when the task is awaited.
            await Task.Run(() => Insert<T>((T)item));
        }
        /// <inheritdoc />
        public async Task UpdateAsync<T>(IEntity item) where T : IEntity
        {
            await Task.Run(() => Update<T>(item));
        }
        /// <inheritdoc />
        public async Task DeleteAsync<T>(int id)
            where T : IEntity, new()
        {
            await Task.Run(() => Delete<T>(id));
        }
        /// <inheritdoc />
        public async Task<List<T>> QueryAsync<T>(string query, params object?[]? args) where T : new()
        {
            return await Task.Run(() => Query<T>(query, args));
        }
        /// <inheritdoc />
        public async Task<int> ExecuteAsync(string query, params object[] args)
        {
            return await Task.Run(() => Execute(query, args));
        }
        /// <inheritdoc />
        public async Task<T> ExecuteScalarAsync<T>(string query, params object?[] args)
        {
            return await Task.Run(() => ExecuteScalar<T>(query, args));
        }

        /// <summary>
        /// Insert path for Guid-keyed maintenance entities. It needs a login like the other writes,
        /// but it draws no reserved ids because the key is made here.
        /// </summary>
        public async Task InsertAsync<T>(IMaintenanceEntity item, bool fromServer = false) where T : IMaintenanceEntity
        {
            try
            {
                if (!CurrentLoginId.HasValue)
                {
                    throw new MilanorBuildingException($"{nameof(BuildingDatabase)} requires a loginId for inserting");
                }

                // Only AMaintenanceEntity instances get a key, creation stamps and ExistsOnServer.
                // Any other IMaintenanceEntity is inserted exactly as given.
                if (item is AMaintenanceEntity serverClientEntity)
                {
                    if (!fromServer)
                    {
                        // Maintenance entities use GUID keys made on the device, so they need no
                        // reserved ids. Their timestamps are local DateTimeOffset values, not UTC
                        // DateTime.
                        serverClientEntity.Id = Guid.NewGuid();
                        serverClientEntity.CreatedOn = DateTimeOffset.Now;
                        serverClientEntity.CreatedBy = CurrentLoginId;
                    }

                    serverClientEntity.ExistsOnServer = fromServer;
                }

                await Task.Run(() =>
                {
                    lock (SqlLock)
                    {
                        // No key is read back, because the Guid is already on the item before the
                        // insert. Rows from the server keep their own key.
                        _connection.Insert(item, "", typeof(T));
                    }
                });
            }
            catch (MilanorBuildingException)
            {
                throw;
            }
            catch (Exception exception)
            {
                var message = "Insert failed for type " + typeof(T).Name;

                if (item != null)
                {
                    message += "\nObject: " + SerializeObject(item);
                }
                throw new MilanorBuildingException(message, exception, ErrorType.Database, SeverityType.Debug);
            }
        }

        /// <summary>
        /// Follows the same rules as the integer-keyed Update. The login is required on both paths,
        /// and local edits mark the row for upload.
        /// </summary>
        public async Task UpdateAsync<T>(IMaintenanceEntity item, bool fromServer = false) where T : IMaintenanceEntity
        {
            try
            {
                if (!CurrentLoginId.HasValue)
                {
                    throw new MilanorBuildingException($"{nameof(BuildingDatabase)} requires a loginId for updating");
                }

                if (item is AMaintenanceEntity clientServerEntity)
                {
                    if (fromServer)
                    {
                        clientServerEntity.ExistsOnServer = true;
                    }
                    else
                    {
                        // Unlike the integer-keyed Update, ModifiedOn here uses local time with an
                        // offset.
                        clientServerEntity.ModifiedOn = DateTimeOffset.Now;
                        clientServerEntity.IsModified = true;
                        clientServerEntity.ModifiedBy = CurrentLoginId;
                    }
                }

                await Task.Run(() =>
                {
                    lock (SqlLock)
                    {
                        // Server updates pass no ignore list, so every column is written. Local
                        // edits skip the columns listed in IgnoreUpdateColumns.
                        _connection.Update(item, typeof(T), fromServer ? null : IgnoreUpdateColumns);
                    }
                });
            }
            catch (MilanorBuildingException)
            {
                throw;
            }
            catch (Exception exception)
            {
                var message = "Update failed for type " + typeof(T).Name;

                if (item != null)
                {
                    message += "\nObject: " + SerializeObject(item);
                }
                throw new MilanorBuildingException(message, exception, ErrorType.Database, SeverityType.Debug);
            }
        }

        /// <summary>
        /// Unlike FindAsync, the sqlite-net Get used here throws when no row has this id.
        /// </summary>
        public async Task<T?> GetAsync<T>(Guid id, bool allowDeleted = false) where T : class, IMaintenanceEntity, new()
        {
            T ? item = null;
            await Task.Run(() =>
            {
                lock (SqlLock)
                {
                    item = _connection.Get<T>(id);
                }
            });

            // The deleted check happens after the lock is released and uses the Common model's
            // IMaintenanceEntity interface, not the Table one that T is constrained to.
            if (!allowDeleted && item is Milanor.Building.Common.Model.Maintenance.IMaintenanceEntity serverEntity && serverEntity.IsDeleted)
            {
                throw new Exception("The requested item has been logically deleted.");
            }

            return item;
        }

        /// <summary>
        /// Returns null when no row has this id, and does not hide soft-deleted rows.
        /// </summary>
        public async Task<T?> FindAsync<T>(Guid id) where T : class, IMaintenanceEntity, new()
        {
            T? item = null;
            await Task.Run(() =>
            {
                lock (SqlLock)
                {
                    item = _connection.Find<T>(id);
                }
            });

            return item;
        }

        /// <summary>
        /// Mirror of Delete for Guid-keyed entities: AMaintenanceEntity rows are soft-deleted, and
        /// any other type is removed by primary key.
        /// </summary>
        public async Task DeleteAsync<T>(Guid id) where T : class, IMaintenanceEntity, new()
        {
            T? item = null;
            try
            {
                if (!CurrentLoginId.HasValue)
                {
                    throw new MilanorBuildingException($"{nameof(BuildingDatabase)} requires a loginId for deleting");
                }

                // GetAsync throws for rows that are already soft-deleted, so a second delete fails
                // the same way as Delete.
                item = await GetAsync<T>(id);
                if (item == null)
                    throw new MilanorBuildingException($"Deleting {typeof(T).Name} failed, id:'{id}' does not exist");

                if (item is AMaintenanceEntity clientServerEntity)
                {
                    clientServerEntity.IsModified = true;
                    clientServerEntity.ModifiedOn = DateTimeOffset.Now;
                    clientServerEntity.ModifiedBy = CurrentLoginId;
                    clientServerEntity.IsDeleted = true;

                    // The soft delete passes no ignore list, so every column is written, the audit
                    // columns included, as in Delete.
                    await Task.Run(() =>
                    {
                        lock (SqlLock)
                        {
                            _connection.Update(clientServerEntity, typeof(T), null);
                        }
                    });
                }
                else
                {
                    await Task.Run(() =>
                    {
                        lock (SqlLock)
                        {
                            // Removes the row outright. Only types that do not derive from
                            // AMaintenanceEntity reach this branch.
                            _connection.Delete<T>(id);
                        }
                    });
                }
            }
            catch (MilanorBuildingException)
            {
                throw;
            }
            catch (Exception exception)
            {
                var message = $"Delete failed for type {typeof(T).Name} with id:'{id}'";

                if (item != null)
                {
                    message += "\nObject " + SerializeObject(item);
                }
                throw new MilanorBuildingException(message, exception, ErrorType.Database, SeverityType.Debug);
            }
        }

        /// <summary>
        /// The scope wraps _connection, the one connection every method in this class uses.
        /// </summary>
        public ITransactionScope CreateTransactionScope()
        {
            // Callers control when the transaction commits. The scope does not take SqlLock.
            return new TransactionScope(_connection);
        }

        #endregion
    }
}
