/*
 * Packages a project as compressed XML plus a PDF and opens a MAPI mail message asking for a
 * quote, and builds a bug-report mail with the compressed error log attached. It also turns a
 * received project file back into a new, unsaved project. On export, the project is reloaded in a
 * separate context, wrapped in MelveVoProjectFile, serialized, zipped and written into a fresh
 * GUID-named temp folder from GetTempPath. On import, FromFile unzips and deserializes, then
 * ToNewProject copies the project and each valve sizing and re-links every lookup entity to its
 * match in a new context. Lookup failures are collected in one StringBuilder, which is then
 * appended to the project's Notes.
 */
using System;
using System.Linq;
using System.Text;
using QuaraRen;
using QuaraRen.Data;
using QuaraRen.Data.Domain;
using System.Windows;
using MelveVo.ViewModel;
using MelveVo.View;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Controls;

namespace MelveVo
{
    public class Mail
    {
        /// <summary>
        /// Every member of Mail shown here is static, so the private constructor keeps the class
        /// from being instantiated.
        /// </summary>
        private Mail()
        {
        }

        public static DirectoryInfo MailTempDir { get; private set; }

        /// <summary>
        /// The passed context only feeds the print view model. The exported project data is read
        /// again from the database, so the file holds the stored state rather than the in-memory
        /// view model.
        /// </summary>
        public static void SendProjectForQuote(ProjectViewModel projectVM, VelbevoEntities context)
        {
            string projectFile;
            using (VelbevoEntities freshContext = QuaraRen.Database.NewDefaultContext())
            {
                // With lazy loading and proxy creation off, the serialized graph holds plain
                // entity objects and only what ProjectsInclusive eagerly loads, and reading
                // properties during serialization starts no database queries.
                freshContext.ObjectContext.ContextOptions.LazyLoadingEnabled = false;
                freshContext.ObjectContext.ContextOptions.ProxyCreationEnabled = false;
                // If the project has no stored row, freshProject is null and the file is written
                // with no Project.
                Project freshProject = freshContext.ProjectsInclusive().FirstOrDefault(p => p.ProjectID == projectVM.Model.ProjectID);
                var nsProject = new MelveVoProjectFile(freshProject);
                projectFile = nsProject.ToXml();
            }

            // The fallback name is used for file names and the subject. The mail body still uses
            // Model.Name directly.
            string projectName = (projectVM.Model.Name ?? Localization.General.UNNAMED_PROJECT);

            var ppVm = new ProjectPrintViewModel(projectVM, context);

            // Each call creates a new unique folder. The trailing backslash is trimmed and then
            // one is appended, so the file names below can be concatenated directly.
            string dir = @GetTempPath().FullName.TrimEnd(@"\".ToCharArray()) + @"\";

            // Save the project file
            var ffile = dir + (projectName + ".nsp").SanitizeFileName();
            // Zip turns the XML string into compressed bytes. MelveVoProjectFile.FromFile reverses
            // this with Unzip.
            var data = projectFile.Zip();
            File.WriteAllBytes(ffile, data);

            // Save the PDF file
            var pdffile = dir + (projectName + ".pdf").SanitizeFileName();
            // On failure the method returns without showing a mail. The .nsp file already written
            // stays in the temp folder.
            if (!ppVm.PrintToPDF(pdffile))
            {
                MessageBox.Show("Couldn't create PDF!", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // The body gives the project name and the number of valve sizings.
            string mailMessage = string.Format("Request for Quote\n" +
                    "-------------------\n" +
                    "Project: {0}\n" +
                    "Sizings: {1}", projectVM.Model.Name, projectVM.Model.ValveSizings.Count);

            // The subject carries the possibly substituted project name. Both files are attached,
            // and ShowDialog shows the message to the user.
            var np = new QuaraRen.Mail.MapiMailMessage("RFQ: " + projectName, mailMessage);
            np.Recipients.Add("rfq@vendor.example");
            np.Files.Add(pdffile);
            np.Files.Add(ffile);
            np.ShowDialog();
        }

#region Framework for sending out error logs

        /// <summary>
        /// Produces a new, empty folder per call; nothing here deletes it. For example, a temp path
        /// of C:\Temp\ is trimmed to C:\Temp and becomes C:\Temp\&lt;guid&gt;.
        /// </summary>
        private static DirectoryInfo GetTempPath()
        {
            // create a directory in the temporary path
            string tempPathName = Path.GetTempPath().TrimEnd('\\');
            var result = new DirectoryInfo(tempPathName + "\\" + Guid.NewGuid().ToString());
            result.Create();
            return result;
        }

        /// <summary>
        /// Any exception anywhere in building the mail is caught, and the user is shown the support
        /// address to write to instead.
        /// </summary>
        public static void SubmitBugWithErrorLog()
        {
            try
            {
                string dir = @GetTempPath().FullName.TrimEnd(@"\".ToCharArray()) + @"\";

                // Save the error log
                var errLogFile = dir + "ErrLog.arc";
                byte[] errLogData = null;
                // The log is attached only if the file exists and is non-empty. Otherwise
                // errLogData stays null or empty, and the check before attaching skips the
                // never-written ErrLog.arc.
                if (File.Exists(Logging.LogFile))
                {
                    errLogData = File.ReadAllBytes(Logging.LogFile);
                    if (errLogData.Length > 0)
                    {
                        var data = errLogData.Zip();
                        File.WriteAllBytes(errLogFile, data);
                    }
                }

                // The body embeds the executing assembly's version, so the report identifies the
                // build it came from.
                string mailMessage = string.Format("I found a bug in MelveVo.\n\n" +
                    "  <<Describe bug here...>>\n\n" +
                    "_______________\n" +
                    "MelveVo v{0}",
                    Assembly.GetExecutingAssembly().GetName().Version);

                var np = new QuaraRen.Mail.MapiMailMessage("MelveVo Bug Report", mailMessage);
                np.Recipients.Add("support@vendor.example");
                if (errLogData != null && errLogData.Length > 0)
                    np.Files.Add(errLogFile);
                np.ShowDialog();
            }
            catch (Exception)
            {
                // Some exception occurred while trying to submit a bug automatically...
                MessageBox.Show(string.Format("Please send an e-mail to the following address to report a bug in the MelveVo application:\n\n{0}", "support@vendor.example"),
                    "Bug Report", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }
#endregion

        #region Nested type: MelveVoProjectFile

        /// <summary>
        ///   This nested class encapsulates data structures that can be sent out and imported
        ///   as MelveVo project files.  They are compressed, and can be either mailed or
        ///   imported into MelveVo.
        /// </summary>
        public class MelveVoProjectFile
        {
            /// <summary>
            /// File format number; the parameterless constructor sets it to 1.
            /// </summary>
            public int Version { get; set; }
            /// <summary>
            /// Holds the version of the writing application as text. AppVersionAsVersion parses it
            /// on demand.
            /// </summary>
            public string AppVersion { get; set; }

            public Version AppVersionAsVersion
            {
                get
                {
                    // Null or blank text yields null. A non-blank string that isn't a valid
                    // version makes the Version constructor throw.
                    if (!String.IsNullOrWhiteSpace(AppVersion))
                        return new Version(AppVersion);
                    return null;
                }
            }

            /// <summary>
            /// The entity graph carried by the file. On import its entities belong to another
            /// database, so ToNewProject copies them rather than attaching them.
            /// </summary>
            public Project Project { get; set; }

            /// <summary>
            /// Stamps the running assembly's version, so every file created here records which
            /// build wrote it.
            /// </summary>
            public MelveVoProjectFile()
            {
                Version = 1;
                AppVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }

            public MelveVoProjectFile(Project project)
                : this()
            {
                Project = project;
            }

            public string ToXml()
            {
                return this.SerializeToXml();
            }

            public static MelveVoProjectFile FromXml(string xml)
            {
                var result = xml.DeserializeFromXml<MelveVoProjectFile>();
                return result;
            }

            /// <summary>
            /// Reverses the export in SendProjectForQuote: the bytes are read, unzipped to the XML
            /// string, then deserialized.
            /// </summary>
            public static MelveVoProjectFile FromFile(string fileName)
            {
                var rawData = File.ReadAllBytes(fileName);
                var data = rawData.Unzip();
                return FromXml(data);
            }

            /// <summary>
            /// The context created by ToNewProject is handed to the new window together with the
            /// project, so that window works in the same context the project was added to.
            /// </summary>
            public void OpenInNewWindow()
            {
                VelbevoEntities context;
                Project p = ToNewProject(out context);
                var win = ((App)Application.Current).NewProjectWindow(p, context);
                win.Show();
                win.Activate();
            }

            /// <summary>
            /// Creates a new context and returns it via out, adds the rebuilt project to it, and
            /// does not save. Only Name, QuoteReference, PIDNumber, Notes and the valve sizings are
            /// carried over. The new project keeps default keys, so it is stored as a new row.
            /// </summary>
            public Project ToNewProject(out VelbevoEntities context)
            {
                context = QuaraRen.Database.NewDefaultContext();

                // @WARNING: This MUST clone & attach, or sometimes you will lose valve sizing pipe related
                //    information (Pipe nominals, pipe schedules).
                DataCache.CloneAndAttachCachedData(context);

                // Create a fresh project object
                Project project = new Project();
                project.Name = this.Project.Name;
                project.QuoteReference = this.Project.QuoteReference;
                project.PIDNumber = this.Project.PIDNumber;
                project.Notes = this.Project.Notes;

                // Clone all valve sizings
                StringBuilder problems = new StringBuilder();
                ValveSizing newSizing;
                // If the file had no Project, this.Project is null and this line throws.
                foreach (ValveSizing oldSizing in this.Project.ValveSizings)
                {
                    newSizing = DuplicateFromOtherDB(oldSizing, context, ref problems);
                    // The navigation property links the sizing to its new project. ProjectID is
                    // reset because the imported ID belongs to the other database.
                    newSizing.Project = project;
                    newSizing.ProjectID = 0;
                    project.ValveSizings.Add(newSizing);
                }

                if (problems.Length > 0)
                {
                    // For example, with Notes null and one problem line "Couldn't find ...\n", the
                    // format gives "\nCouldn't find ...\n", which the Trim reduces to "Couldn't
                    // find ...".
                    project.Notes = String.Format("{0}\n{1}", project.Notes ?? "", problems).Trim('\r', '\n');
                }

                context.Projects.Add(project);
                context.SetModificationStamp(null);

                return project;
            }

            /// <summary>
            /// Duplicate(false) gives a copy that still references the other database's lookup
            /// entities. Each FindOrAddLocal call reads the reference from newSizing and overwrites
            /// it with the local match or null.
            /// </summary>
            private ValveSizing DuplicateFromOtherDB(ValveSizing oldSizing, VelbevoEntities newContext, ref StringBuilder problems)
            {
                //
                // Create a duplicate clone of old sizing
                //
                var newSizing = oldSizing.Duplicate(false);

                //
                // Find the appropriate database entities from the new context corresponding
                // to the old sizing's entities by properties
                //
                FindOrAddLocalFluid(newContext, oldSizing, newSizing, false, ref problems);
                FindOrAddLocalFluid(newContext, oldSizing, newSizing, true, ref problems);
                FindOrAddLocalPipeNominal(newContext, oldSizing, newSizing, true, ref problems);
                FindOrAddLocalPipeNominal(newContext, oldSizing, newSizing, false, ref problems);
                FindOrAddLocalPipeSchedule(newContext, oldSizing, newSizing, true, ref problems);
                FindOrAddLocalPipeSchedule(newContext, oldSizing, newSizing, false, ref problems);
                // The valve model must be resolved before the valve nominal size, whose lookup
                // filters on the ValveModel and ValveModelID set here.
                FindOrAddLocalValveModel(newContext, oldSizing, newSizing, ref problems);
                FindOrAddLocalValveNominalSize(newContext, oldSizing, newSizing, ref problems);
                FindOrAddLocalPressureClass(newContext, oldSizing, newSizing, ref problems);
                FindOrAddLocalTrimStyle(newContext, oldSizing, newSizing, ref problems);

                return newSizing;
            }

            /// <summary>
            /// Searching Local first finds fluids already tracked by this context. That includes
            /// custom fluids copied for an earlier sizing or for the other fluid slot, so the same
            /// custom fluid is added only once per import. Matching is on Name plus the custom
            /// flag.
            /// </summary>
            public static void FindOrAddLocalFluid(VelbevoEntities context, ValveSizing oldSizing, ValveSizing newSizing, bool findForTPG, ref StringBuilder problems)
            {
                Fluid oldFluid = findForTPG ? newSizing.FluidTPG : newSizing.Fluid,
                    newFluid = null;
                if (oldFluid != null)
                {
                    // --- Try to find the fluid in the local context (i.e. newly created fluids, or
                    // --- fluids found by EF already)
                    newFluid = context.Fluids.Local.FirstOrDefault(f => f.Name.Equals(oldFluid.Name) && f.IsCustomFluid == oldFluid.IsCustomFluid);
                    
                    // --- Try to find the fluid in the new database
                    if (newFluid == null)
                        newFluid = context.FluidsInclusive().FirstOrDefault(f => f.Name.Equals(oldFluid.Name) && f.IsCustomFluid == oldFluid.IsCustomFluid);

                    // --- We couldn't find the fluid...
                    if (newFluid == null)
                    {
                        // --- If it's a custom fluid, copy it locally
                        if (oldFluid.IsCustomFluid)
                        {
                            // A missing custom fluid is copied in. FluidID is reset to 0 so the
                            // copy is added as a new fluid rather than reusing the foreign key.
                            newFluid = Database.ShallowCopyEntity<Fluid>(oldFluid);
                            newFluid.FluidID = 0;
                            context.Fluids.Add(newFluid);
                        }

                        // --- Else, the fluid can't be found!  This is very bad...
                        else
                        {
                            // Missing standard fluids are not created; the reference is cleared
                            // below and the gap is reported.
                            problems.AppendFormat("Couldn't find standard fluid {0}{1} when importing valve sizing {2}.\n",
                                oldFluid.Name, findForTPG ? " for TPG" : "", oldSizing.TagNumber);
                        }
                    }
                }

                // --- Commit the new found fluid...
                if (!findForTPG)
                {
                    // The commit always runs, so an unmatched fluid becomes null rather than
                    // staying linked to the foreign entity.
                    newSizing.Fluid = newFluid;
                    // For a custom fluid just added, FluidID is still 0 here, so the sizing's
                    // FluidID is 0 until the context is saved.
                    newSizing.FluidID = newFluid == null ? (int?)null : newFluid.FluidID;
                }
                else
                {
                    newSizing.FluidTPG = newFluid;
                    newSizing.FluidTPGID = newFluid == null ? (int?)null : newFluid.FluidID;
                }
            }

            /// <summary>
            /// Matches by the decimal NominalSize and never creates pipe nominals. An unmatched one
            /// is reported and cleared.
            /// </summary>
            public static void FindOrAddLocalPipeNominal(VelbevoEntities context, ValveSizing oldSizing, ValveSizing newSizing, bool upstream, ref StringBuilder problems)
            {
                PipeNominal oldPipeNominal = upstream ? newSizing.UpstreamPipeNominal : newSizing.DownstreamPipeNominal,
                    newPipeNominal = null;

                if (oldPipeNominal != null)
                {
                    newPipeNominal = context.PipeNominalsInclusive().FirstOrDefault(e => e.NominalSize == oldPipeNominal.NominalSize);

                    if (newPipeNominal == null)
                    {
                        problems.AppendFormat("Couldn't find nominal size {0} for {1} pipe nominal size when importing valve sizing {2}.\n",
                            oldPipeNominal.NominalSize, upstream ? "upstream" : "downstream", oldSizing.TagNumber);
                    }
                }

                // --- Commit the new found pipe nominal...
                if (upstream)
                {
                    newSizing.UpstreamPipeNominal = newPipeNominal;
                    // The size column is kept in step with the navigation property, including null
                    // when nothing matched.
                    newSizing.UpstreamPipeNominalSize = newPipeNominal == null ? (decimal?)null : newPipeNominal.NominalSize;
                }
                else
                {
                    newSizing.DownstreamPipeNominal = newPipeNominal;
                    newSizing.DownstreamPipeNominalSize = newPipeNominal == null ? (decimal?)null : newPipeNominal.NominalSize;
                }
            }

            /// <summary>
            /// Matches by Name against the PipeSchedules set directly, and never creates schedules.
            /// </summary>
            public static void FindOrAddLocalPipeSchedule(VelbevoEntities context, ValveSizing oldSizing, ValveSizing newSizing, bool upstream, ref StringBuilder problems)
            {
                PipeSchedule oldPipeSchedule = upstream ? newSizing.UpstreamPipeSchedule : newSizing.DownstreamPipeSchedule,
                    newPipeSchedule = null;

                if (oldPipeSchedule != null)
                {
                    newPipeSchedule = context.PipeSchedules.FirstOrDefault(e => e.Name == oldPipeSchedule.Name);

                    if (newPipeSchedule == null)
                    {
                        problems.AppendFormat("Couldn't find {1} pipe schedule {0} when importing valve sizing {2}.\n",
                            oldPipeSchedule.Name, upstream ? "upstream" : "downstream", oldSizing.TagNumber);
                    }
                }

                // --- Commit the new found pipe schedule...
                if (upstream)
                {
                    newSizing.UpstreamPipeSchedule = newPipeSchedule;
                    // The schedule name field mirrors the navigation property and is null when no
                    // match was found.
                    newSizing.UpstreamPipeScheduleName = newPipeSchedule != null ? newPipeSchedule.Name : null;
                }
                else
                {
                    newSizing.DownstreamPipeSchedule = newPipeSchedule;
                    newSizing.DownstreamPipeScheduleName = newPipeSchedule != null ? newPipeSchedule.Name : null;
                }
            }

            /// <summary>
            /// Matches by Name only, and never creates valve models.
            /// </summary>
            public static void FindOrAddLocalValveModel(VelbevoEntities context, ValveSizing oldSizing, ValveSizing newSizing, ref StringBuilder problems)
            {
                ValveModel oldValveModel = newSizing.ValveModel,
                    newValveModel = null;

                if (oldValveModel != null)
                {
                    newValveModel = context.ValveModelsInclusive().FirstOrDefault(e => e.Name == oldValveModel.Name);

                    if (newValveModel == null)
                    {
                        problems.AppendFormat("Couldn't find valve model {0} when importing valve sizing {1}.\n",
                            oldValveModel.Name, oldSizing.TagNumber);
                    }
                }

                // --- Commit the new found valve model...
                newSizing.ValveModel = newValveModel;
                // This ID is what FindOrAddLocalValveNominalSize filters on, which is why that
                // call comes after this one.
                newSizing.ValveModelID = newValveModel == null ? (int?)null : newValveModel.ValveModelID;
            }

            /// <summary>
            /// Nominal sizes are looked up per valve model. If the model failed to resolve, the
            /// size can't be matched and is reported for that reason.
            /// </summary>
            public static void FindOrAddLocalValveNominalSize(VelbevoEntities context, ValveSizing oldSizing, ValveSizing newSizing, ref StringBuilder problems)
            {
                // Can only sync if valve model is defined:
                ValveNominalSize oldValveNominalSize = newSizing.ValveNominalSize,
                    newVns = null;
                if (oldValveNominalSize != null)
                {
                    if (newSizing.ValveModel == null)
                    {
                        problems.AppendFormat("Couldn't find valve nominal size {0} because couldn't find valve model when importing valve sizing {1}.\n",
                            oldValveNominalSize.NominalSize, oldSizing.TagNumber);
                    }
                    else
                    {
                        // Both the resolved model ID and the nominal size must match, so a size
                        // present only under another model is not found.
                        newVns = context.ValveNominalSizes.FirstOrDefault(e => e.ValveModelID == newSizing.ValveModelID &&
                            e.NominalSize == oldValveNominalSize.NominalSize);

                        if (newVns == null)
                        {
                            problems.AppendFormat("Couldn't find nominal size {0} for valve model {1} when importing valve sizing {2}.\n",
                                oldValveNominalSize.NominalSize, newSizing.ValveModel.Name, oldSizing.TagNumber);
                        }
                    }
                }

                // --- Commit the new found valve nominal size...
                newSizing.ValveNominalSize = newVns;
                // ValveSize mirrors the matched nominal size, or null when nothing matched.
                newSizing.ValveSize = newVns == null ? (decimal?)null : newVns.NominalSize;
            }

            /// <summary>
            /// Matches by Name only and never creates pressure classes. An unmatched one is
            /// reported and cleared.
            /// </summary>
            public static void FindOrAddLocalPressureClass(VelbevoEntities context, ValveSizing oldSizing, ValveSizing newSizing, ref StringBuilder problems)
            {
                PressureClass oldPressureClass = newSizing.PressureClass,
                    newPressureClass = null;

                if (oldPressureClass != null)
                {
                    newPressureClass = context.PressureClassesInclusive().FirstOrDefault(e => e.Name == oldPressureClass.Name);

                    if (newPressureClass == null)
                    {
                        problems.AppendFormat("Couldn't find pressure class {0} when importing valve sizing {1}.\n",
                            oldPressureClass.Name, oldSizing.TagNumber);
                    }
                }

                // --- Commit the new found valve pressure class...
                newSizing.PressureClass = newPressureClass;
                newSizing.PressureClassID = newPressureClass == null ? (int?)null : newPressureClass.PressureClassID;
            }

            /// <summary>
            /// Matches by Name only and never creates trim styles. An unmatched one is reported and
            /// cleared.
            /// </summary>
            public static void FindOrAddLocalTrimStyle(VelbevoEntities context, ValveSizing oldSizing, ValveSizing newSizing, ref StringBuilder problems)
            {
                ValveTrimStyle oldTrimStyle = newSizing.TrimStyle,
                    newTrimStyle = null;

                if (oldTrimStyle != null)
                {
                    newTrimStyle = context.ValveTrimStylesInclusive().FirstOrDefault(e => e.Name == oldTrimStyle.Name);

                    if (newTrimStyle == null)
                    {
                        problems.AppendFormat("Couldn't find trim style {0} when importing valve sizing {1}.\n",
                            oldTrimStyle.Name, oldSizing.TagNumber);
                    }
                }

                // --- Commit the new found valve trim style...
                newSizing.TrimStyle = newTrimStyle;
                // The trim style ID follows the navigation property, or is null when nothing
                // matched.
                newSizing.ValveTrimStyleID = newTrimStyle == null ? (int?)null : newTrimStyle.ValveTrimStyleID;
            }
        }

        #endregion
    }
}
