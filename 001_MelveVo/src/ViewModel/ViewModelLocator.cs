/*
 * Hands view models to views through lazily built properties, most cached in private fields so
 * repeated reads return the same instance. The constructor makes SimpleIoc.Default the provider
 * behind the common service locator. Every getter that opens a context calls InitEnvironment
 * before Database.NewDefaultContext. PersonVM, CompanyVM, MainWindowVM and the three single-fluid
 * properties throw unless running in design mode, and build sample data from the database or from
 * literals. ValveSizingVM, ValveSizingCaseVM, ValveSizingResultVM and SizingReportVM all read
 * through MainWindowVM, so they share its context and project and also fail at runtime.
 */
using System;
using System.Linq;
using System.Windows;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight;
using Fluent;
using System.Linq.Expressions;
using QuaraRen;
using QuaraRen.Data.Domain;
using QuaraRen.Data.Domain.ComplexTypes;
using System.Diagnostics;
using QuaraRen.BELLATRO;

namespace MelveVo.ViewModel {
    public class ViewModelLocator {
        /// <summary>
        /// A null backing field means "not built yet". A getter that returned null, such as
        /// ValveSizingResultVM after a caught exception or a fluid getter that found no match,
        /// therefore builds or queries again on the next read.
        /// </summary>
        private PersonSearchViewModel _personSearchVM;
        private CompanySearchViewModel _companySearchVM;
        private PersonViewModel _personVM;
        private MainWindowViewModel _mainWindowVM;
        private ValveSizingResultsViewModel _valveSizingResultVM;
        private ProjectImportViewModel _projectImportVM;
        /// <summary>
        /// This is kept apart from _projectImportVM so that the completed-state flags set on this
        /// instance do not change the plain import view model.
        /// </summary>
        private ProjectImportViewModel _projectImportCompletedSuccessfullyVM;
        private AgentInfoViewModel _agentInfoVM;
        private ProjectSearchViewModel _projectSearchVM;
        private ProjectPrintViewModel _projectPrintVM;
        private SettingsViewModel _settingsVM;
        private FluidManageViewModel _fluidsVM;
        /// <summary>
        /// These three fields hold entries picked out of FluidsVM.Fluids, not newly built view
        /// models.
        /// </summary>
        private FluidViewModel _dynamicFluidVM;
        private FluidViewModel _customGasVM;
        private FluidViewModel _customLiquidVM;
        private CvChartViewModel _cvChartVM;
        private SizingReportViewModel _sizingReportVM;

        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        public ViewModelLocator() {
            // This runs each time a locator is constructed and replaces any provider set earlier.
            // Code that resolves through CommonServiceLocator then reaches the MVVM Light default
            // container.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            Trace.TraceInformation("View model locator instance created.");
        }

        /// <summary>
        /// Setup necessary environment.
        /// </summary>
        private void InitEnvironment() {
            // These static Database switches are set again on every call and are never undone.
            // Each getter calls this before it creates a context, so the switches are in place
            // when the context is built.
            Database.DefaultUseLocal = true;
            Database.UseNoInitializer();
        }

        /// <summary>
        /// Gets the PersonSearchVM property.
        /// </summary>
        public PersonSearchViewModel PersonSearchVM {
            get {
                // The search runs only on first access. Later reads return the same results until
                // something inside the view model searches again.
                if (_personSearchVM == null) {
                    InitEnvironment();

                    // Create view model
                    _personSearchVM = new PersonSearchViewModel(Database.NewDefaultContext()) {
                        SearchType = PersonSearchViewModel.SearchTypes.All,
                        AllowChangeSearchType = true,
                    };
                    // Execute search
                    _personSearchVM.ExecuteSearch();
                }

                return _personSearchVM;
            }
        }

        /// <summary>
        /// Gets the CompanySearchVM property.
        /// </summary>
        public CompanySearchViewModel CompanySearchVM {
            get {
                // This is the same build-then-search pattern as PersonSearchVM, with select and
                // edit modes also turned on.
                if (_companySearchVM == null) {
                    InitEnvironment();

                    // Create view model
                    _companySearchVM = new CompanySearchViewModel(Database.NewDefaultContext()) {
                        SearchType = CompanySearchViewModel.SearchTypes.All,
                        AllowChangeSearchType = true,
                        SelectMode = true,
                        EditMode = true
                    };
                    // Execute search
                    _companySearchVM.ExecuteSearch();
                }

                return _companySearchVM;
            }
        }

        /// <summary>
        /// Gets the PersonVM property.
        /// </summary>
        public PersonViewModel PersonVM {
            get {
                // The check runs before the cache test, so at runtime this throws even if a
                // design-time instance exists. AgentInfoVM reads this property, so it throws at
                // runtime too.
                if (!ViewModelBase.IsInDesignModeStatic)
                    throw new Exception("Attempt to get person view model at runtime!");

                if (_personVM == null) {
                    InitEnvironment();

                    // The person, its company and the view model all share this one context, so
                    // the Add calls below register the entities with the same context the view
                    // model works against.
                    VelbevoEntities context = Database.NewDefaultContext();

                    // Create view model and all required things to do it
                    Person person = new Person() {
                        FirstName = "Sam",
                        MiddleName = "Q",
                        LastName = "Taylor",
                        Company = context.Companies.Where(c => c.Name != null && c.Address.Street != null).FirstOrDefault(),
                        Email = "sam.taylor@mail.example",
                        Initials = "ST",
                        Telephone = "800-555-0155",
                        TelephoneExtension = "4556",
                        Fax = "800-555-0156"
                    };
                    // Both entities are only added to the context's sets. Nothing in this getter
                    // saves them.
                    context.People.Add(person);
                    context.Companies.Add(person.Company);

                    _personVM = new PersonViewModel(person, context);
                }

                return _personVM;
            }
        }

        /// <summary>
        /// Gets the CompanyVM property.
        /// </summary>
        public CompanyViewModel CompanyVM {
            get {
                // This result is not cached. Each design-time read returns a new view model over a
                // new in-memory company, and no context is passed in.
                if (!ViewModelBase.IsInDesignModeStatic)
                    throw new Exception("Attempt to get company view model at runtime!");

                // Create view model and all required things to do it
                Company company = new Company() {
                    Name = "Sample Co.",
                    IsCustomer = true,
                    Address = new Address() {
                        Street = "1234 Anywhere St",
                        Street2 = "Suite B",
                        City = "Houston",
                        State = "TX",
                        PostalCode = "77036",
                        Country = "USA"
                    }
                };

                return new CompanyViewModel(company);
            }
        }

        /// <summary>
        /// Gets the MainWindowVM property.
        /// </summary>
        public MainWindowViewModel MainWindowVM {
            get {
                if (!ViewModelBase.IsInDesignModeStatic)
                    throw new Exception("Attempt to get main window view model at runtime!");

                // This runs on every read, including reads that return the cached view model.
                InitEnvironment();

                if (_mainWindowVM == null) {
                    // Create view model and all required things to do it

                    // Create new context
                    var context = Database.NewDefaultContext();
                    // Overwrite with cached data
                    DataCache.CloneAndAttachCachedData(context);

                    // First throws InvalidOperationException when no project has a valve sizing.
                    // Design data therefore needs at least one such project.
                    var proj = context.ProjectsInclusive().Where(c => c.ValveSizings.Count > 0).First();

                    _mainWindowVM = new MainWindowViewModel(proj, context);
                }

                return _mainWindowVM;
            }
        }

        /// <summary>
        /// Gets the ValveSizingVM property.
        /// </summary>
        public ValveSizingViewModel ValveSizingVM {
            get {
                // This skips null workspaces and returns the first real one. First throws if every
                // entry is null or the list is empty. It is not cached, but MainWindowVM is, so
                // repeated reads see the same workspaces.
                return MainWindowVM.Project.Workspaces.Where(w => w != null).First();
            }
        }

        /// <summary>
        /// Gets the ValveSizingCaseVM property.
        /// </summary>
        public ValveSizingCaseViewModel ValveSizingCaseVM {
            get {
                // This takes the first case of the first workspace that has any cases. First
                // throws when no workspace qualifies, so the message box below appears only when
                // that first case is itself null.
                var returnVal = MainWindowVM.Project.Workspaces
                    .Where(w => w != null && w.SizingCases.Count > 0)
                    .Select(w => w.SizingCases.First())
                    .First();

                if (returnVal == null)
                    MessageBox.Show("Couldn't get ValveSizingCaseViewModel!");

                return returnVal;
            }
        }

        /// <summary>
        /// Gets the ValveSizingResultVM property.
        /// </summary>
        public ValveSizingResultsViewModel ValveSizingResultVM {
            get {
                if (_valveSizingResultVM == null) {
                    // The view model is built over an empty SizingResult. Both arguments are
                    // evaluated inside the try, so runtime exceptions from ValveSizingCaseVM,
                    // ValveSizingVM or the constructor are all shown and swallowed. The field then
                    // stays null, this read returns null, and the next read tries again.
                    var result = new SizingResult();
                    try {
                        _valveSizingResultVM = new ValveSizingResultsViewModel(result, ValveSizingCaseVM, ValveSizingVM);
                    } catch(Exception ex) {
                        MessageBox.Show(ex.ToString());
                    }
                }

                return _valveSizingResultVM;
            }
        }

        /// <summary>
        /// Gets the ProjectImportVM property.
        /// </summary>
        public ProjectImportViewModel ProjectImportVM {
            get {
                if (_projectImportVM == null) {
                    // No InitEnvironment call comes first here, because this getter opens no
                    // context itself.
                    _projectImportVM = new ProjectImportViewModel();
                }

                return _projectImportVM;
            }
        }

        /// <summary>
        /// Gets the ProjectImportVM property in the successfully completed state.
        /// </summary>
        public ProjectImportViewModel ProjectImportCompletedSuccessfullyVM {
            get {
                if (_projectImportCompletedSuccessfullyVM == null) {
                    _projectImportCompletedSuccessfullyVM = new ProjectImportViewModel();

                    // Both flags are set right after construction to present the import as already
                    // finished. The ProjectImportVM instance keeps its default state.
                    _projectImportCompletedSuccessfullyVM.HasImportStarted = true;
                    _projectImportCompletedSuccessfullyVM.ImportFinishedSuccessfully = true;
                }

                return _projectImportCompletedSuccessfullyVM;
            }
        }

        /// <summary>
        /// Gets the AgentInfoVM property.
        /// </summary>
        public AgentInfoViewModel AgentInfoVM {
            get {
                // A new instance is returned on every read, but all of them point at the one
                // cached PersonVM.
                return new AgentInfoViewModel() {
                    SelectedPerson = PersonVM
                };
            }
        }

        /// <summary>
        /// Gets the ProjectSearchVM property.
        /// </summary>
        public ProjectSearchViewModel ProjectSearchVM {
            get {
                if (_projectSearchVM == null) {
                    InitEnvironment();

                    _projectSearchVM = new ProjectSearchViewModel();
                    // The flag is set before ExecuteSearch, so the single search this getter runs
                    // uses it.
                    _projectSearchVM.ReturnAllProjects = true;
                    _projectSearchVM.ExecuteSearch();
                }

                return _projectSearchVM;
            }
        }

        /// <summary>
        /// Gets the ProjectPrintVM property.
        /// </summary>
        public ProjectPrintViewModel ProjectPrintVM {
            get {
                if (_projectPrintVM == null) {
                    InitEnvironment();

                    // Create view model and all required things to do it

                    var context = Database.NewDefaultContext();
                    // This repeats MainWindowVM's setup on its own context instead of reading
                    // MainWindowVM, so it has no design-mode check and does not share
                    // MainWindowVM's instance. Like MainWindowVM, First on the next line throws
                    // when no project has a valve sizing.
                    DataCache.CloneAndAttachCachedData(context);

                    var proj = context.ProjectsInclusive().Where(c => c.ValveSizings.Count > 0).First();
                    // This temporary main-window view model is used only to reach its Project. The
                    // print view model receives that project together with the same context.
                    var vm = new MainWindowViewModel(proj, context);
                    _projectPrintVM = new ProjectPrintViewModel(vm.Project, context);
                }

                return _projectPrintVM;
            }
        }

        /// <summary>
        /// Gets the SettingsVM property.
        /// </summary>
        public SettingsViewModel SettingsVM {
            get {
                if (_settingsVM == null)
                    _settingsVM = new SettingsViewModel();

                return _settingsVM;
            }
        }

        /// <summary>
        /// Gets the FluidsVM property.
        /// </summary>
        public FluidManageViewModel FluidsVM {
            get {
                if (_fluidsVM == null) {
                    InitEnvironment();

                    _fluidsVM = new FluidManageViewModel();
                    // The first fluid starts out selected. The selection is null when the list is
                    // empty.
                    _fluidsVM.SelectedFluid = _fluidsVM.Fluids.FirstOrDefault();
                }

                return _fluidsVM;
            }
        }

        /// <summary>
        /// Gets the DynamicFluidVM property.
        /// </summary>
        public FluidViewModel DynamicFluidVM {
            get {
                if (!ViewModelBase.IsInDesignModeStatic)
                    throw new Exception("Attempt to get fluid view model at runtime!");

                if (_dynamicFluidVM == null) {
                    // This picks the first non-custom fluid that may be sized both as a gas and as
                    // a liquid.
                    _dynamicFluidVM = FluidsVM.Fluids
                        .Where(f => !f.Model.IsCustomFluid && f.Model.AllowValveSizingAsGas && f.Model.AllowValveSizingAsLiquid)
                        .FirstOrDefault();
                }

                return _dynamicFluidVM;
            }
        }

        /// <summary>
        /// Gets the CustomGasVM property.
        /// </summary>
        public FluidViewModel CustomGasVM {
            get {
                if (!ViewModelBase.IsInDesignModeStatic)
                    throw new Exception("Attempt to get fluid view model at runtime!");

                if (_customGasVM == null) {
                    // This picks the first custom fluid that allows gas sizing. A fluid that
                    // allows both gas and liquid sizing can be returned here and by CustomLiquidVM
                    // alike.
                    _customGasVM = FluidsVM.Fluids
                        .Where(f => f.Model.IsCustomFluid && f.Model.AllowValveSizingAsGas)
                        .FirstOrDefault();
                }

                return _customGasVM;
            }
        }

        /// <summary>
        /// Gets the CustomLiquidVM property.
        /// </summary>
        public FluidViewModel CustomLiquidVM {
            get {
                if (!ViewModelBase.IsInDesignModeStatic)
                    throw new Exception("Attempt to get fluid view model at runtime!");

                if (_customLiquidVM == null) {
                    // This picks the first custom fluid that allows liquid sizing.
                    _customLiquidVM = FluidsVM.Fluids
                        .Where(f => f.Model.IsCustomFluid && f.Model.AllowValveSizingAsLiquid)
                        .FirstOrDefault();
                }

                return _customLiquidVM;
            }
        }

        /// <summary>
        /// Gets the CvChartVM property.
        /// </summary>
        public CvChartViewModel CvChartVM {
            get {
                // Like MainWindowVM, this calls InitEnvironment on every read, cached or not.
                InitEnvironment();

                if (_cvChartVM == null) {
                    // Get context to use
                    var context = Database.NewDefaultContext();
                    // Fetch a valve trim style cv
                    var trimRecords = from s in context.ValveSizings
                                      where s.ValveTrimStyleID != null && s.TrimSize != null
                                      select s;
                    var result = from s in trimRecords 
                                 where context.CvInfo.Any(
                                     r =>
                                     r.ValveModel == s.ValveModel &&
                                     r.ValveNominalSize == s.ValveNominalSize &&
                                     r.ValveTrimStyle == s.TrimStyle &&
                                     r.TrimSize == s.TrimSize)
                                 select s;

                    // First throws InvalidOperationException when no sizing has matching CvInfo.
                    // The constructor below receives null as its second argument.
                    var value = result.First<ValveSizing>();

                    _cvChartVM = new CvChartViewModel(value, null, context);
                }

                return _cvChartVM;
            }
        }

        /// <summary>
        /// Gets the SizingReportVM property.
        /// </summary>
        public SizingReportViewModel SizingReportVM {
            get {
                if (_sizingReportVM == null) {
                    // Both arguments come from the same cached MainWindowVM, so this getter also
                    // fails at runtime. Unlike ValveSizingVM, Workspaces.First() here does not
                    // skip null entries.
                    _sizingReportVM = new SizingReportViewModel(MainWindowVM.Project, MainWindowVM.Project.Workspaces.First());
                    // Schedules a recalculation, so the report shows computed values.
                    _sizingReportVM.Sizing.Calculate(calcPrelimCv: false, forReal: true);
                }

                return _sizingReportVM;
            }
        }

        /// <summary>
        /// Cleans up all the resources.
        /// </summary>
        public static void Cleanup() {
            
        }
    }
}
