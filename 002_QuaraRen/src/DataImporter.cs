using System;
using System.Collections.Generic;
using System.Data.OleDb;
using QuaraRen.Data;
using Microsoft.Win32;
using QuaraRen.Data.Domain;
using QuaraRen.BELLATRO;

namespace QuaraRen
{
    public partial class DataImporter
    {
        // field declarations
        private string legacyDatabaseDir;
        private Action<string> logCallback;
        private Action<int, string> progressCallback;
        private string projects;

        //constructor declarations

        public DataImporter(string legacyDatabaseDir)
        {
            // Fills the valve style lookup tables before any import method can read them.
            this.FillDictionaries();

            // Trailing backslashes are trimmed, so "C:\Data\" and "C:\Data" both become the same
            // directory string.
            this.legacyDatabaseDir = legacyDatabaseDir.TrimEnd('\\');
            // Starts with a no-op log callback so logging never needs a null check. Progress is
            // left null, so callers of it must check.
            this.logCallback = s => { };
            this.progressCallback = null;
        }

        // public property definitions

        public string Projects
        {
            get { return projects; }
            set { projects = value; }
        }

        public Action<string> LogCallback
        {
            get { return logCallback; }
            set { logCallback = value; }
        }

        public Action<int, string> ProgressCallback
        {
            get { return progressCallback; }
            set { progressCallback = value; }
        }

        // private constants and fields

        private const string prjNS = "NSProject";
        private const string prjNS_fluid_node = "NSFluid";
        private const string items = "NSValve";

        private const string filterHandle = "HKEY_CURRENT_USER\\Software\\JavaSoft\\Prefs\\velbevo\\app\\melvevo";

        private const int SigPercent = 255;
        private const int ColorTransparent = 65280;
        private const int ColSigScHeightErrBlue = -65536;

        private Dictionary<int, string> valveStyleSelectText = new Dictionary<int, string>();

        private Dictionary<int, ValveStyles> valveStyleOptions = new Dictionary<int, ValveStyles>();

        /// <summary>
        /// Pressure class names keyed by the single bit that stands for the class in the legacy
        /// class masks (CatalogTable, AddOnQtyTable).
        /// </summary>
        private static readonly Dictionary<int, string> pressureClassDescriptions = new Dictionary<int, string>
        {
            {1, "CL150"}, {2, "CL300"}, {4, "CL600"}, {8, "CL900"}, {16, "CL1500"}, {32, "CL2500"}
        };

        /// <summary>
        /// Prefix of custom fluid names.
        /// </summary>
        private static readonly string rootContainer = QuaraRen.Strings.General.CUSTOM_FLUID_PREFIX;

        private const string DATA_TRIM_STYLE_6300_CAGE = "6300 Cage";
        private const string DATA_TRIM_STYLE_MICRO_FORM_CAGE = "Micro-Form Cage";

        /// <summary>
        /// Legacy valve style codes are the ValveStyles numbers; the select text is the style's
        /// display name.
        /// </summary>
        private void FillDictionaries()
        {
            foreach (ValveStyles style in Enum.GetValues(typeof(ValveStyles)))
            {
                valveStyleOptions[(int)style] = style;
            }
            valveStyleSelectText[(int)ValveStyles.ControlValve] = QuaraRen.Strings.General.VALVESTYLES_CONTROLVALVE;
            valveStyleSelectText[(int)ValveStyles.ButterflyValve] = QuaraRen.Strings.General.VALVESTYLES_BUTTERFLYVALVE;
            valveStyleSelectText[(int)ValveStyles.BallValve] = QuaraRen.Strings.General.VALVESTYLES_BALLVALVE;
            valveStyleSelectText[(int)ValveStyles.CheckValve] = QuaraRen.Strings.General.VALVESTYLES_CHECKVALVE;
        }

        private OleDbConnection OpenSuperDb(string userName)
        {
            OleDbConnection cn;

            try
            {
                // Tries the ACE 12.0 provider first. On any failure it falls back to the Jet 4.0
                // provider with the same path and password. The database is the project file
                // (NSProject.mdb) in the legacy data folder; the parameter passed in is used as the
                // database password.
                cn = new OleDbConnection(string.Format("Provider={0};Data Source={1};Jet OLEDB:Database Password={2}", "Microsoft.ACE.OLEDB.12.0", this.legacyDatabaseDir + "\\" + prjNS + ".mdb", userName));
                cn.Open();

            }
            catch (Exception)
            {
                // A connection that fails to open is dropped, so the fallback below runs.
                cn = null;
            }

            if (cn == null)
            {
                try
                {
                    cn = new OleDbConnection(string.Format("Provider={0};Data Source={1};Jet OLEDB:Database Password={2}", "Microsoft.Jet.OLEDB.4.0", this.legacyDatabaseDir + "\\" + prjNS + ".mdb", userName));
                    cn.Open();
                }
                catch (Exception)
                {
                    cn = null;
                }
            }

            // Throws only after both providers have failed; callers get an open connection or an
            // exception, never null.
            if (cn == null)
            {
                throw new Exception("SuperDB could not be opened.");
            }

            return cn;
        }
    }
}
