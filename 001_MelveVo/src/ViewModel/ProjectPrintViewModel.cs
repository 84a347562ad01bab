/*
 * Lets the user choose which sizing workspaces of a project to print, optionally adding a Cv chart
 * for each one, and sends them to a printer, a PDF file or an XPS file. Printables mirrors the
 * project's Workspaces: it is built in the constructor, kept in sync by weak collection-change
 * handlers, and sorted by display name. PageCount is announced again whenever a checkbox, the
 * chart option, the workspace list or a workspace's sizing cases change. The nested paginator
 * flattens the checked items into a page list and renders each page on demand as a laid-out
 * canvas.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Microsoft.Win32;
using MelveVo.View;
using QuaraRen;
using QuaraRen.Data.Domain;

namespace MelveVo.ViewModel
{
    public class ProjectPrintViewModel : ViewModelBase
    {
        private const bool DefChecked = true;

        private readonly ProjectViewModel _project;
        /// <summary>
        /// Passed on to the paginator, where it is required for Cv chart pages.
        /// </summary>
        private readonly VelbevoEntities _context;

        private bool _printCvCharts;

        private ObservableCollection<CheckedWorkspaceViewModel> _printables;

        private RelayCommand _selectAllCommand;
        private RelayCommand _selectNoneCommand;
        private RelayCommand _printCommand;
        private RelayCommand _printToPDFCommand;
        private RelayCommand _printToXPSCommand;

        public ProjectPrintViewModel(ProjectViewModel project, VelbevoEntities context)
        {
            if (project == null) throw new ArgumentNullException("project");
            if (context == null) throw new ArgumentNullException("context");

            _project = project;
            _context = context;

            try
            {
                // The call is made only for its exception. Any failure from Entry is rethrown with
                // the original as the inner exception, and construction stops.
                _context.Entry(_project.Model);
            }
            catch (Exception ex)
            {
                throw new Exception("Project must be tracked by DBContext!", ex);
            }
        
            // The weak event manager keeps the project's collection from holding this view model
            // alive.
            CollectionChangedEventManager.AddHandler(_project.Workspaces, WorkspacesOnCollectionChanged);

            _printables = new ObservableCollection<CheckedWorkspaceViewModel>();
            // Each workspace is cast to ValveSizingViewModel. An element of another type throws
            // InvalidCastException here.
            foreach (ValveSizingViewModel workspace in _project.Workspaces) AddPrintable(workspace);
            // Sorts the initial items by name before the view first binds to them.
            ResortList();
        }

        /// <summary>
        /// The project's events reach this object through a weak event manager, so the project
        /// does not keep this object alive.
        /// </summary>
        ~ProjectPrintViewModel()
        {
            _project.Workspaces.CollectionChanged -= WorkspacesOnCollectionChanged;
        }

        public ProjectViewModel Project { get { return _project; } }

        /// <summary>
        /// Setting this also raises PageCount, because each checked workspace gains or loses one
        /// chart page.
        /// </summary>
        public bool PrintCvCharts
        {
            get { return _printCvCharts; }
            set
            {
                if (_printCvCharts != value)
                {
                    _printCvCharts = value;
                    RaisePropertyChanged(() => PrintCvCharts);
                    RaisePropertyChanged(() => PageCount);
                }
            }
        }

        public ObservableCollection<CheckedWorkspaceViewModel> Printables
        {
            get { return _printables; }
        }


        /// <summary>
        /// New entries start checked. Only valve sizing workspaces have their sizing-case changes
        /// watched, and that subscription is weak. The IsChecked subscription is a normal one and
        /// is removed again when the workspace leaves the project.
        /// </summary>
        private void AddPrintable(WorkspaceViewModel workspace)
        {
            CheckedWorkspaceViewModel viewModel = new CheckedWorkspaceViewModel(workspace) {IsChecked = true};
            ValveSizingViewModel vm = workspace as ValveSizingViewModel;
            if (vm != null) CollectionChangedEventManager.AddHandler(vm.SizingCases, this.SizingCasesOnCollectionChanged);
            Printables.Add(viewModel);
            viewModel.PropertyChanged += this.PrintablesPropertyChanged;
        }

        /// <summary>
        /// Both loops run for a Replace, removing the old wrapper and adding a new one. A Reset has
        /// neither list, so it changes nothing here.
        /// </summary>
        private void WorkspacesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems!=null && e.NewItems.Count>0)
            {
                foreach (WorkspaceViewModel workspace in e.NewItems) AddPrintable(workspace);
            }
            if (e.OldItems!=null && e.OldItems.Count>0)
            {
                foreach (var workspace in e.OldItems.Cast<WorkspaceViewModel>())
                {
                    
                    // Relies on exactly one wrapper per workspace. Single throws if there is none
                    // or more than one.
                    CheckedWorkspaceViewModel checkedWorkspaceViewModel = Printables.Single(p => p.Item == workspace);
                    ValveSizingViewModel vm = checkedWorkspaceViewModel.Item as ValveSizingViewModel;
                    if (vm != null) CollectionChangedEventManager.RemoveHandler(vm.SizingCases, this.SizingCasesOnCollectionChanged);
                    checkedWorkspaceViewModel.PropertyChanged -= this.PrintablesPropertyChanged;
                    Printables.Remove(checkedWorkspaceViewModel);
                }
            }
            // A newly added item sits at the end, so the list is sorted again, and the page count
            // is announced because the checked set may have changed.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                    ResortList();
                    RaisePropertyChanged(() => PageCount);
                    break;
            }
        }

        /// <summary>
        /// Adding or removing sizing cases can change how many report pages a workspace needs.
        /// </summary>
        private void SizingCasesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(() => PageCount);
        }

        private void PrintablesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsChecked changes affect the page count, so all other property changes are
            // ignored.
            if (e.PropertyName == MembersOf<CheckedWorkspaceViewModel>.GetName(x => x.IsChecked))
            {
                RaisePropertyChanged(() => PageCount);
            }
        }

        /// <summary>
        /// ToList fixes the full target order before the first Move runs. Each item is then moved
        /// to its sorted index, left to right. Example: C, A, B becomes A, C, B after A moves to 0,
        /// then A, B, C after B moves to 1, and C is already at 2. Move keeps the existing items
        /// instead of rebuilding the collection.
        /// </summary>
        private void ResortList()
        {
            _printables.OrderBy(vm => vm.Item.DisplayName, StringComparer.CurrentCultureIgnoreCase)
                .Select((vm, index) => new { vm, index })
                .ToList().ForEach(y => _printables.Move(_printables.IndexOf(y.vm), y.index));
        }

        /// <summary>
        /// Each command is created on first access and cached.
        /// </summary>
        public RelayCommand SelectAllCommand
        {
            get { return _selectAllCommand ?? (_selectAllCommand = new RelayCommand(() =>
            {
                // Every change raises IsChecked, so PageCount is announced once per item that
                // actually changes.
                foreach (CheckedWorkspaceViewModel workspace in Printables) workspace.IsChecked = true;
            })); }
        }

        public RelayCommand SelectNoneCommand
        {
            get { return _selectNoneCommand ?? (_selectNoneCommand = new RelayCommand(() =>
            {
                foreach (CheckedWorkspaceViewModel workspace in Printables) workspace.IsChecked = false;
            })); }
        }

        public RelayCommand PrintCommand
        {
            get
            {
                return _printCommand ?? (_printCommand = new RelayCommand(Print));
            }
        }

        public RelayCommand PrintToPDFCommand
        {
            get
            {
                return this._printToPDFCommand ?? (_printToPDFCommand = new RelayCommand(PrintToPDF));
            }
        }

        public RelayCommand PrintToXPSCommand
        {
            get
            {
                return this._printToXPSCommand ?? (_printToXPSCommand = new RelayCommand(PrintToXPS));
            }
        }

        /// <summary>
        /// Report pages of each checked workspace, plus one page each when charts are on. Example:
        /// two checked workspaces with 2 and 3 report pages and charts on give 2+3+2=7. Items that
        /// are not valve sizing workspaces make the cast throw.
        /// </summary>
        public int PageCount
        {
            get
            {
                IEnumerable<CheckedWorkspaceViewModel> selected = Printables.Where(p => p.IsChecked);
                return
                    selected.Sum(w => SizingReportViewModel.GetPageCount((ValveSizingViewModel) w.Item)) +
                    selected.Count()*(PrintCvCharts ? 1 : 0);
            }
        }

        public void Print()
        {
            var printDialog = new PrintDialog();
            // Returns without printing when the dialog is cancelled or closed.
            if (printDialog.ShowDialog() != true) return;

            // Pages are sized to the printer's printable area instead of the fixed 816 by 1056
            // used for file export.
            ProjectPrintPaginator paginator = new ProjectPrintPaginator(this, _context, new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight));

            printDialog.PrintDocument(paginator, String.Format("MelveVo - {0}.pdf", _project.Model.Name ?? Localization.General.UNNAMED_PROJECT));
        }

        public bool PrintToPDF(string fileName)
        {
            // 816 by 1056 device-independent units is 8.5 by 11 inches at WPF's 96 units per inch.
            ProjectPrintPaginator paginator = new ProjectPrintPaginator(this, _context, new Size(816, 1056));

            try
            {
                // The paginator is written to XPS in memory, and PDFsharp converts that into the
                // PDF file.
                using (MemoryStream document = paginator.ToXps())
                {
                    var xpsDocument = PdfSharp.Xps.XpsModel.XpsDocument.Open(document);

                    PdfSharp.Xps.XpsConverter.Convert(xpsDocument, fileName, 0);
                    return true;
                }
            }
            catch (Exception)
            {
                // Any failure is reported only through the false return value; nothing is shown to
                // the user.
                return false;
            }
        }

        public void PrintToPDF()
        {
            SaveFileDialog sfd = new SaveFileDialog();

            // The project name, or the unnamed-project text, is passed through SanitizeFileName
            // before being offered as the default file name.
            sfd.FileName = String.Format("MelveVo - {0}.pdf", _project.Model.Name ?? Localization.General.UNNAMED_PROJECT).SanitizeFileName();

            sfd.Filter = "PDF Document (*.pdf)|*.pdf";

            if (sfd.ShowDialog() == true)
            {

                ProjectPrintPaginator paginator = new ProjectPrintPaginator(this, _context, new Size(816, 1056));

                try
                {
                    using (MemoryStream document = paginator.ToXps())
                    {
                        var xpsDocument = PdfSharp.Xps.XpsModel.XpsDocument.Open(document);
                        PdfSharp.Xps.XpsConverter.Convert(xpsDocument, sfd.FileName, 0);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Got error while exporting!\n\n" + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    // Returns here so a failed export is not opened.
                    return;
                }

                try
                {
                    // Opens the file with the application registered for its extension.
                    System.Diagnostics.Process.Start(sfd.FileName);
                }
                catch (Exception)
                {
                    try
                    {
                        // If no application could open it, Explorer is opened with the file
                        // selected, and any failure of that is ignored as well.
                        System.Diagnostics.Process.Start("explorer.exe", "/select, \"" + sfd.FileName + "\"");
                    }
                    catch
                    {
                    }
                }

            }
        }

        public void PrintToXPS()
        {
            SaveFileDialog sfd = new SaveFileDialog();

            sfd.FileName = String.Format("MelveVo - {0}.xps", _project.Model.Name ?? Localization.General.UNNAMED_PROJECT).SanitizeFileName();

            sfd.Filter = "XPS Document (*.xps)|*.xps";

            if (sfd.ShowDialog() == true)
            {

                ProjectPrintPaginator paginator = new ProjectPrintPaginator(this, _context, new Size(816, 1056));

                try
                {
                    // The file is opened for writing, and the writer pulls every page from the
                    // paginator through GetPage before the document is closed.
                    var xpsd = new System.Windows.Xps.Packaging.XpsDocument(sfd.FileName, System.IO.FileAccess.Write);
                    System.Windows.Xps.XpsDocumentWriter xw = System.Windows.Xps.Packaging.XpsDocument.CreateXpsDocumentWriter(xpsd);
                    xw.Write(paginator);
                    xpsd.Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Got error while exporting!\n\n" + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                try
                {
                    System.Diagnostics.Process.Start(sfd.FileName);
                }
                catch (Exception)
                {
                    try
                    {
                        System.Diagnostics.Process.Start("explorer.exe", "/select, \"" + sfd.FileName + "\"");
                    }
                    catch
                    {
                    }
                }

            }
        }

        /// <summary>
        /// Builds its whole page list in the constructor, so the page count is known before any
        /// page is rendered.
        /// </summary>
        public class ProjectPrintPaginator : DocumentPaginator
        {
            /// <summary>
            /// One entry per output page. PageNumber is 1-based within a workspace's report, and
            /// chart entries always use 1.
            /// </summary>
            private class PrintItem
            {
                public ValveSizingViewModel SizingVM { get; set; }
                public int PageNumber { get; set; }
                public bool PrintCvChart { get; set; }
            }

            private readonly ProjectViewModel _project;
            private readonly bool _printCv;
            private readonly VelbevoEntities _context;

            /// <summary>
            /// 48 units on each side, which is half an inch at 96 units per inch.
            /// </summary>
            private readonly Size _margin = new Size(48, 48);

            private readonly List<PrintItem> _pages = new List<PrintItem>();
            /// <summary>
            /// Counts pages rendered so far and feeds the page numbers shown on them. It assumes
            /// pages are requested in order starting from 0.
            /// </summary>
            private int _pagesPrinted;

            public ProjectPrintPaginator(ProjectPrintViewModel settings, VelbevoEntities context, Size pageSize)
            {
                if (settings == null) throw new ArgumentNullException("settings");
                // A context is needed only when chart pages are included.
                if (settings.PrintCvCharts && context == null) throw new ArgumentNullException("context");

                this._project = settings.Project;

                IEnumerable<CheckedWorkspaceViewModel> selected = settings.Printables.Where(p => p.IsChecked);

                foreach (ValveSizingViewModel sizingVM in selected.Select(w => w.Item).Cast<ValveSizingViewModel>())
                    AddVMToPrint(sizingVM, settings.PrintCvCharts);

                this._context = context;
                PageSize = pageSize;
            }
            /// <summary>
            /// Prints one given workspace instead of the checked set.
            /// </summary>
            public ProjectPrintPaginator(ProjectViewModel project, ValveSizingViewModel sizingVM, VelbevoEntities context, bool printCvChart, Size pageSize)
            {
                if (project == null) throw new ArgumentNullException("project");
                if (sizingVM == null) throw new ArgumentNullException("sizingVM");
                if (printCvChart && context == null) throw new ArgumentNullException("context");

                _project = project;
                AddVMToPrint(sizingVM, printCvChart);
                this._context = context;
                PageSize = pageSize;
            }

            /// <summary>
            /// GetPageCount is evaluated on each loop test. Example: a 3-page report with a chart
            /// adds (1,false), (2,false), (3,false) and then (1,true), so the chart follows its
            /// report.
            /// </summary>
            private void AddVMToPrint(ValveSizingViewModel sizingVM, bool addCvChart)
            {
                for (int i = 0; i < SizingReportViewModel.GetPageCount(sizingVM); i++)
                {
                    _pages.Add(new PrintItem { SizingVM = sizingVM, PageNumber = i + 1, PrintCvChart = false });
                }
                if (addCvChart)
                {
                    _pages.Add(new PrintItem { SizingVM = sizingVM, PageNumber = 1, PrintCvChart = true });
                }
            }

            public override DocumentPage GetPage(int pageNumber)
            {
                // pageNumber is a 0-based index into _pages.
                PrintItem item = _pages[pageNumber];

                // Restarting at page 0 resets the counter, so a second pass over the document
                // numbers its pages from the start again.
                if (pageNumber == 0) _pagesPrinted = 0;

                // The page is inset by the margin on every side. Example: 816 by 1056 gives a 720
                // by 960 area at (48,48).
                Rect printable = new Rect(_margin.Width, _margin.Height, PageSize.Width - _margin.Width * 2, PageSize.Height - _margin.Height * 2);

                Canvas c = new Canvas
                {
                };

                double ratio;

                if (item.PrintCvChart) {
                    // The chart shows the count of pages rendered before it as its offset, and the
                    // total page count.
                    CvChartViewModel vm = new CvChartViewModel(item.SizingVM.Model, item.SizingVM.SizingResults.Select(r => r.Model).ToArray(), _context) {DisplayPageOffset = _pagesPrinted, DisplayPageCount = _pages.Count};
                    _pagesPrinted ++;
                    CvChartView cvChartView = new CvChartView { DataContext = vm, Width = PageSize.Width, Height = PageSize.Height };
                    cvChartView.PrepareItemsForPrint();
                    c.Children.Add(cvChartView);
                    ratio = 0;
                }
                else {
                    // Subtracting PageNumber-1 gives the counter value at the workspace's first
                    // report page, so all pages of one report share one offset. Example: after 3
                    // earlier pages, page 2 of a report is rendered with the counter at 4, giving
                    // an offset of 4-1=3.
                    SizingReportViewModel vm = new SizingReportViewModel(this._project, item.SizingVM) {ThisPageNum = item.PageNumber, DisplayPageOffset = _pagesPrinted - (item.PageNumber-1), DisplayPageCount = _pages.Count};
                    _pagesPrinted++;
                    SizingReportView report = new SizingReportView { DataContext = vm, Width = PageSize.Width, Height = PageSize.Height };
                    c.Children.Add(report);
                    ratio = 0;
                }
    
                Size size;

                if (ratio > 0)
                {
                    size = new Size(printable.Width, printable.Width/ratio);
                    if(size.Height>printable.Height)
                    {
                        size.Height = printable.Height;
                        size.Width = printable.Height*ratio;
                    }
                }
                else
                {
                    size = printable.Size;
                }
                // These values replace the full-page Width and Height set when the child view was
                // created.
                c.Children[0].SetValue(Canvas.WidthProperty, size.Width);
                c.Children[0].SetValue(Canvas.HeightProperty, size.Height);

                c.Width = printable.Width;
                c.Height = printable.Height;

                // The canvas is never shown in a window, so layout must run here before its visual
                // is used as the page. Arranging it at the inset rectangle places the content
                // inside the margins.
                c.Measure(printable.Size);
                c.Arrange(printable);
                c.UpdateLayout();
                // The page, bleed and content boxes all cover the whole page.
                Rect old = new Rect(PageSize);

                return new DocumentPage(c, PageSize, old, old);
            }

            public override bool IsPageCountValid { get { return true; } }

            public override int PageCount { get { return _pages.Count; } }

            public override Size PageSize { get; set; }

            public override IDocumentPaginatorSource Source { get { return null; } }
        }
    }
}
