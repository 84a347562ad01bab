using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Documents;
using GalaSoft.MvvmLight.Threading;
using wyDay.Controls;
using System.Windows.Controls;

namespace MelveVo.View {
    /// <summary>
    /// Interaction logic for UpdateView.xaml
    /// </summary>
    public partial class UpdateView : Window {
        /// <summary>
        /// Receives information about a stock Shell icon.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHSTOCKICONINFO {
            /// <summary>
            /// Must be set to the marshalled size of this struct before the call.
            /// </summary>
            public uint cbSize;
            public IntPtr hIcon;
            public int iSysIconIndex;
            public int iIcon;
            /// <summary>
            /// A fixed inline buffer of MAX_PATH characters, so the struct size matches what the
            /// shell expects.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string szPath;
        }

        /// <summary>
        /// Identifies a system icon.
        /// </summary>
        public enum SHSTOCKICONID : uint {
            //
            // Summary:
            //     Document
            SIID_DOCNOASSOC = 0,
            //
            // Summary:
            //     Document with an association
            SIID_DOCASSOC = 1,
            //
            // Summary:
            //     Generic application with no custom icon
            SIID_APPLICATION = 2,
            //
            // Summary:
            //     Folder (generic, unspecified state)
            SIID_FOLDER = 3,
            //
            // Summary:
            //     Folder (open)
            SIID_FOLDEROPEN = 4,
            //
            // Summary:
            //     5.25-inch floppy disk drive
            SIID_DRIVE525 = 5,
            //
            // Summary:
            //     3.5-inch floppy disk drive
            SIID_DRIVE35 = 6,
            //
            // Summary:
            //     Removable drive
            SIID_DRIVEREMOVE = 7,
            //
            // Summary:
            //     Fixed drive (hard disk)
            SIID_DRIVEFIXED = 8,
            //
            // Summary:
            //     Network drive (connected)
            SIID_DRIVENET = 9,
            //
            // Summary:
            //     Network drive (disconnected)
            SIID_DRIVENETDISABLED = 10,
            //
            // Summary:
            //     CD drive
            SIID_DRIVECD = 11,
            //
            //    RAM disk drive
            SIID_DRIVERAM = 12,
            //
            // Summary:
            //     _World (Desktop icon)
            SIID_WORLD = 13,
            //
            // Summary:
            //     Computer or server
            SIID_SERVER = 15,
            //
            // Summary:
            //     Printer
            SIID_PRINTER = 16,
            //
            // Summary:
            //     My Network Places
            SIID_MYNETWORK = 17,
            //
            // Summary:
            //     Window used to find something on a network
            SIID_FIND = 22,
            //
            // Summary:
            //     Help window or documentation
            SIID_HELP = 23,
            //
            // Summary:
            //     Overlay indicating that a shared icon
            SIID_SHARE = 28,
            //
            // Summary:
            //     Shortcut icon
            SIID_LINK = 29,
            //
            // Summary:
            //     Slow file
            SIID_SLOWFILE = 30,
            //
            // Summary:
            //     Recycle Bin (empty)
            SIID_RECYCLER = 31,
            //
            // Summary:
            //     Recycle Bin (not empty)
            SIID_RECYCLERFULL = 32,
            //
            // Summary:
            //     CD media (this icon applies to media, not the drive generally)
            SIID_MEDIACDAUDIO = 40,
            //
            // Summary:
            //     Security lock
            SIID_LOCK = 47,
            //
            // Summary:
            //     Auto playlist
            SIID_AUTOLIST = 49,
            //
            // Summary:
            //     Printer cable network
            SIID_PRINTERNET = 50,
            //
            // Summary:
            //     Server share
            SIID_SERVERSHARE = 51,
            //
            // Summary:
            //     Fax printer
            SIID_PRINTERFAX = 52,
            //
            // Summary:
            //     Networked Fax printer
            SIID_PRINTERFAXNET = 53,
            //
            // Summary:
            //     Printer file
            SIID_PRINTERFILE = 54,
            //
            // Summary:
            //     A stack of documents
            SIID_STACK = 55,
            //
            // Summary:
            //     Super Video CD (SVCD) media
            SIID_MEDIASVCD = 56,
            //
            // Summary:
            //     Folder that contains only subfolders as child items
            SIID_STUFFEDFOLDER = 57,
            //
            // Summary:
            //     Unknown drive type
            SIID_DRIVEUNKNOWN = 58,
            //
            // Summary:
            //     DVD drive
            SIID_DRIVEDVD = 59,
            //
            // Summary:
            //     DVD media
            SIID_MEDIADVD = 60,
            //
            // Summary:
            //     Random Access Memory (RAM) media
            SIID_MEDIADVDRAM = 61,
            //
            // Summary:
            //     Writable DVD media
            SIID_MEDIADVDRW = 62,
            //
            // Summary:
            //     Recordable DVD media
            SIID_MEDIADVDR = 63,
            //
            // Summary:
            //     Read-only DVD media (DVD-ROM)
            SIID_MEDIADVDROM = 64,
            //
            // Summary:
            //     Compact disc (CD) media with multiple file formats
            SIID_MEDIACDAUDIOPLUS = 65,
            //
            // Summary:
            //     Writable CD media
            SIID_MEDIACDRW = 66,
            //
            // Summary:
            //     Recordable CD media
            SIID_MEDIACDR = 67,
            //
            // Summary:
            //     Hybrid CD or DVD media
            SIID_MEDIACDBURN = 68,
            //
            // Summary:
            //     Blank writable CD or DVD media
            SIID_MEDIABLANKCD = 69,
            //
            // Summary:
            //     Read-only CD media (CD-ROM)
            SIID_MEDIACDROM = 70,
            //
            // Summary:
            //     Audio files
            SIID_AUDIOFILES = 71,
            //
            // Summary:
            //     Image files
            SIID_IMAGEFILES = 72,
            //
            // Summary:
            //     Video files
            SIID_VIDEOFILES = 73,
            //
            // Summary:
            //     Mixed files
            SIID_MIXEDFILES = 74,
            //
            // Summary:
            //     Folder back
            SIID_FOLDERBACK = 75,
            //
            // Summary:
            //     Folder front
            SIID_FOLDERFRONT = 76,
            //
            // Summary:
            //     A security shield. Use for UAC prompts only.
            SIID_SHIELD = 77,
            //
            // Summary:
            //     Warning
            SIID_WARNING = 78,
            //
            // Summary:
            //     Informational
            SIID_INFO = 79,
            //
            // Summary:
            //     Error
            SIID_ERROR = 80,
            //
            // Summary:
            //     Key
            SIID_KEY = 81,
            //
            // Summary:
            //     Software
            SIID_SOFTWARE = 82,
            //
            // Summary:
            //     Rename
            SIID_RENAME = 83,
            //
            // Summary:
            //     Delete
            SIID_DELETE = 84,
            //
            // Summary:
            //     Audio DVD media
            SIID_MEDIAAUDIODVD = 85,
            //
            // Summary:
            //     Movie DVD media
            SIID_MEDIAMOVIEDVD = 86,
            //
            // Summary:
            //     Enhanced CD media
            SIID_MEDIAENHANCEDCD = 87,
            //
            // Summary:
            //     Enhanced DVD media
            SIID_MEDIAENHANCEDDVD = 88,
            //
            // Summary:
            //     High definition DVD media
            SIID_MEDIAHDDVD = 89,
            //
            // Summary:
            //     Blu-ray DVD media
            SIID_MEDIABLURAY = 90,
            //
            // Summary:
            //     Video CD media (vcd)
            SIID_MEDIAVCD = 91,
            //
            // Summary:
            //     DVD+R media
            SIID_MEDIADVDPLUSR = 92,
            //
            // Summary:
            //     DVD+RW media
            SIID_MEDIADVDPLUSRW = 93,
            //
            // Summary:
            //     Desktop personal computer
            SIID_DESKTOPPC = 94,
            //
            // Summary:
            //     Mobile personal computer
            SIID_MOBILEPC = 95,
            //
            // Summary:
            //     Users
            SIID_USERS = 96,
            //
            // Summary:
            //     SmartMedia
            SIID_MEDIASMARTMEDIA = 97,
            //
            // Summary:
            //     CompactFlash
            SIID_MEDIACOMPACTFLASH = 98,
            //
            // Summary:
            //     Cell phone
            SIID_DEVICECELLPHONE = 99,
            //
            // Summary:
            //     Digital camera
            SIID_DEVICECAMERA = 100,
            //
            // Summary:
            //     Digital video camera
            SIID_DEVICEVIDEOCAMERA = 101,
            //
            // Summary:
            //     Audio player
            SIID_DEVICEAUDIOPLAYER = 102,
            //
            // Summary:
            //     Connect to network
            SIID_NETWORKCONNECT = 103,
            //
            // Summary:
            //     Internet
            SIID_INTERNET = 104,
            //
            // Summary:
            //     ZIP file
            SIID_ZIPFILE = 105,
            //
            // Summary:
            //     Settings
            SIID_SETTINGS = 106,
            //
            // Summary:
            //     HD-DVD drive
            SIID_DRIVEHDDVD = 132,
            //
            // Summary:
            //     BluRay Disc drive
            SIID_DRIVEBD = 133,
            //
            // Summary:
            //     HD-DVD-ROM media
            SIID_MEDIAHDDVDROM = 134,
            //
            // Summary:
            //     HD-DVD-R media
            SIID_MEDIAHDDVDR = 135,
            //
            // Summary:
            //     HD-DVD-RAM media
            SIID_MEDIAHDDVDRAM = 136,
            //
            // Summary:
            //     BluRay Disc-ROM media
            SIID_MEDIABDROM = 137,
            //
            // Summary:
            //     BluRay Disc-R media
            SIID_MEDIABDR = 138,
            //
            // Summary:
            //     BluRay Disc-RE media
            SIID_MEDIABDRE = 139,
            //
            // Summary:
            //     Clustered disk
            SIID_CLUSTEREDDRIVE = 140,
            /// <summary>
            /// Marks the count of stock icons and is not an icon itself.
            /// </summary>
            SIID_MAX_ICONS = 175,
        }

        /// <summary>
        /// Flags that specify the information to return.
        /// </summary>
        [Flags]
        public enum SHGSI : uint {
            //
            // Summary:
            //     The szPath member of the SHSTOCKICONINFO is filled with the location and the
            //     iIcon member with the index of the icon.
            SHGSI_ICONLOCATION = 0x0,
            //
            // Summary:
            //     The hIcon member of the SHSTOCKICONINFO structure is filled with the handle to
            //     the icon.
            SHGSI_ICON = 0x100,
            /// <summary>
            /// These flags combine with SHGSI_ICON and size flags by bitwise OR.
            /// </summary>
            SHGSI_SYSICONINDEX = 0x4000,
            SHGSI_LINKOVERLAY = 0x8000,
            SHGSI_SELECTED = 0x10000,
            //
            // Summary:
            //     Retrieve the shell-sized icon. If this flag is not specified, the function sizes
            //     the icon according to the system metric values.
            SHGSI_LARGEICON = 0x0,
            //
            // Summary:
            //     Retrieve the small icon. The dimensions of the icon correspond to the value of
            //     SM_CXSMICON and SM_CYSMICON.
            SHGSI_SMALLICON = 0x1,
            //
            // Summary:
            //     Retrieve the shell icon size. This corresponds to SHGSI_LARGEICON.
            SHGSI_SHELLICONSIZE = 0x4,
        }

        /// <summary>
        /// Returns an HRESULT; zero or more means success.
        /// </summary>
        [DllImport("Shell32.dll", SetLastError = false)]
        public static extern int SHGetStockIconInfo(SHSTOCKICONID siid, SHGSI uFlags,
            ref SHSTOCKICONINFO psii);

        /// <summary>
        /// Must equal the fixed buffer size of szPath that the shell writes into.
        /// </summary>
        private const int MAX_PATH = 260;

        /// <summary>
        /// Only Updater_CloseAppNow sets this to true; the Closing handler reads it.
        /// </summary>
        private bool _closingForUpdate;
        [DllImport("user32.dll", SetLastError=true)]
        private static extern bool DestroyIcon(IntPtr hIcon);

        public UpdateView() {
            InitializeComponent();
            // Hide instead of closing unless the updater asked the app to close. WindowClosed is
            // still called even when the close is cancelled.
            Closing += (sender, args) => {
                if (!ClosingForUpdate) {
                    args.Cancel = true;
                    HideAndCancel();
                }
                ((App) Application.Current).WindowClosed();
			};
            // The updater control is kept out of sight because this window draws its own status,
            // progress and buttons.
            Updater.KeepHidden = true;
            Updater.Visibility = Visibility.Collapsed;
        }
        public bool ClosingForUpdate {
            get { return _closingForUpdate; }
        }

        private void Updater_UpdateAvailable(object sender, EventArgs e) {
            var version = Updater.Version;
            // With no version reported, nothing is shown and the window keeps its current state.
            if (version == null) {
                return;
            }
            RemindMeLaterButton.Visibility = Visibility.Visible;
            InstallButtonTextBlock.Text = "Install and Relaunch";
            SetButtonShield(InstallButtonImage, true);

            ReleaseNotesTextBlock.Visibility = Visibility.Visible;
            ReleaseNotesRichTextBox.Visibility = Visibility.Visible;
            // Give the spare height to the release notes and shrink the filler row.
            // CheckForUpdates reverses this when the notes are hidden.
            ReleaseNotesGridRow.Height = new GridLength(1, GridUnitType.Star);
            FillerGridRow.Height = GridLength.Auto;

            var currentVersion = Assembly.GetExecutingAssembly().GetName().Version;
            // System.Version throws on a string it cannot parse, so Updater.Version must be a
            // dotted numeric version.
            VersionTextBlock.Text = string.Format("MelveVo {0} is now available (you have {1}). Would you like to download it now?",new System.Version(version).TranslateToText(), currentVersion.TranslateToText());
            SetStatusChecking(false);
            StatusText.Text = "Update available";
            // The TextRange is used only to replace the whole document with the change notes as
            // plain text.
            var textRange = new TextRange(ReleaseNotesRichTextBox.Document.ContentStart, ReleaseNotesRichTextBox.Document.ContentEnd) {
                Text = Updater.Changes
            };

            Show();
            Activate();
        }

        void Updater_CheckingFailed(object sender, FailArgs e) {
            UpdateStatusLabel(e.ErrorTitle + Environment.NewLine + e.ErrorMessage, true);
        }

        private void Updater_UpdateFailed(object sender, FailArgs e) {
            UpdateStatusLabel(e.ErrorTitle + Environment.NewLine + e.ErrorMessage, true);
        }

        void Updater_DownloadingOrExtractingFailed(object sender, FailArgs e) {
            UpdateStatusLabel(e.ErrorTitle + Environment.NewLine + e.ErrorMessage, true);
        }

        void Updater_ProgressChanged(object sender, int progress) {
            UpdaterProgressBar.Value = progress;
        }

        void Updater_BeforeDownloading(object sender, BeforeArgs e) {
            UpdateStatusLabel("Downloading update...", false);

            // Download progress is reported as a value, so switch back to a determinate bar
            // starting at zero.
            UpdaterProgressBar.IsIndeterminate = false;
            UpdaterProgressBar.Value = 0;
            UpdaterProgressBar.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Nothing to install, so the progress bar is hidden and only the message stays.
        /// </summary>
        void Updater_UpToDate(object sender, SuccessArgs e) {
            UpdaterProgressBar.Visibility = Visibility.Collapsed;
            UpdateStatusLabel("You're up to date!", false);
        }

        /// <summary>
        /// Set by Updater_BeforeInstalling when an install starts from any step other than
        /// UpdateReadyToInstall. The next ReadyToBeInstalled then shows the update prompt instead
        /// of installing, so the user confirms first.
        /// </summary>
        private bool _skipNextReadyToBeInstalled;
        void Updater_ReadyToBeInstalled(object sender, EventArgs e) {
            // Clear the flag before re-showing the prompt so the following ReadyToBeInstalled,
            // from the user's click, really installs.
            if (_skipNextReadyToBeInstalled) {
                _skipNextReadyToBeInstalled = false;
                Updater_UpdateAvailable(sender, e);
            } else {
                UpdaterProgressBar.Visibility = Visibility.Collapsed;
                // Set the text directly instead of through UpdateStatusLabel, so an earlier error
                // colour is not reset.
                StatusText.Text = "Installing update...";
                Updater.InstallNow();
            }
        }

        /// <summary>
        /// While checking, the dialog offers only OK, and no admin shield is shown.
        /// </summary>
        void Updater_BeforeChecking(object sender, BeforeArgs e) {
            SetButtonShield(InstallButtonImage, false);
            RemindMeLaterButton.Visibility = Visibility.Collapsed;
            InstallButtonTextBlock.Text = "OK";
            // A check has no measurable progress, so the bar is indeterminate until downloading
            // starts.
            UpdaterProgressBar.IsIndeterminate = true;
            UpdaterProgressBar.Visibility = Visibility.Visible;
        }

        public void CheckForUpdates(bool background) {
            if (!background) {
                // Standard Text
                UpdateStatusLabel("Looking for newer versions of MelveVo.", false);

                ReleaseNotesTextBlock.Visibility = Visibility.Collapsed;
                ReleaseNotesRichTextBox.Visibility = Visibility.Collapsed;
                // Notes hidden: the filler row takes the spare height so the status and buttons
                // stay at the bottom.
                ReleaseNotesGridRow.Height = GridLength.Auto;
                FillerGridRow.Height = new GridLength(1, GridUnitType.Star);
                RemindMeLaterButton.IsEnabled = true;
                InstallUpdateButton.IsEnabled = true;
                SetStatusChecking(true);

                // If an update is already ready to install, show it straight away without checking
                // again.
                if (Updater.UpdateStepOn == UpdateStepOn.UpdateReadyToInstall)
                    // somehow, it's already in place
                    Updater_UpdateAvailable(null, EventArgs.Empty);
                else
                    Updater.ForceCheckForUpdate(true);

                Show();
                Activate();
            } else {
                // A background check never shows the window. It appears only when
                // Updater_UpdateAvailable runs.
                Updater.ForceCheckForUpdate(true);
            }
        }

        private void UpdateStatusLabel(string status, bool error) {
            if (error) {
                // On error only a Cancel button is left, so the user can just dismiss the dialog.
                UpdaterProgressBar.Visibility = Visibility.Collapsed;
                RemindMeLaterButton.Visibility = Visibility.Collapsed;
                InstallButtonTextBlock.Text = "Cancel";
            }

            StatusText.Visibility = Visibility.Visible;
            StatusText.Foreground = error ? Brushes.Red : SystemColors.ControlTextBrush;
            // Errors keep the generic prefix, and the updater's title and message follow it.
            StatusText.Text = error
                ? "An error occurred during installation. Please try again later. " + status
                : status;
        }

        public void SetStatusChecking(bool checking) {
            // Chained assignment: the status text and progress bar share one visibility, and the
            // version and notes elements take the opposite one.
            StatusText.Visibility = UpdaterProgressBar.Visibility = checking ? Visibility.Visible : Visibility.Collapsed;
            NewVersionAvailableTextBlock.Visibility = VersionTextBlock.Visibility = ReleaseNotesTextBlock.Visibility = ReleaseNotesRichTextBox.Visibility = checking ? Visibility.Collapsed : Visibility.Visible;
        }

        private void InstallUpdateButton_Click(object sender, RoutedEventArgs e) {
            // The first click starts the download. Both buttons are disabled so the action cannot
            // be started twice while it runs.
            if (Updater.UpdateStepOn == UpdateStepOn.UpdateAvailable) {
                Updater.InstallNow();
                RemindMeLaterButton.IsEnabled = false;
                InstallUpdateButton.IsEnabled = false;
                return;
            }
            // The update is already downloaded, so go straight to the install path.
            if (Updater.UpdateStepOn == UpdateStepOn.UpdateReadyToInstall) {
                Updater_ReadyToBeInstalled(sender, EventArgs.Empty);
                return;
            }
            // In any other step the button reads OK or Cancel and only dismisses the dialog.
            HideAndCancel();

        }

        private void RemindMeLaterButton_Click(object sender, RoutedEventArgs e) {
            HideAndCancel();
        }

        void Updater_BeforeInstalling(object sender, BeforeArgs e) {
            if (Updater.UpdateStepOn == UpdateStepOn.UpdateReadyToInstall) {
                // Hide first so this dialog does not cover the prompts raised by PromptCloseAll.
                Hide();
                // if the app does NOT close
                if (!((App) Application.Current).PromptCloseAll()) {
                    e.Cancel = true;
                    MessageBox.Show("Update canceled!", "Canceled", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            } else {
                // The install was cancelled, so remember to show the prompt once the update is
                // ready rather than installing at once.
                _skipNextReadyToBeInstalled = true;
                e.Cancel = true;
            }
        }

        private void Updater_CloseAppNow(object sender, EventArgs e) {
            // Must be set before Close, or the Closing handler cancels the close and only hides
            // the window.
            _closingForUpdate = true;
            Close();
            ((App) Application.Current).ShutdownImmediately();
        }

        private void HideAndCancel() {
            // Cancel only while the updater is checking, downloading or extracting. In other steps
            // there is nothing running to stop, and a ready update is kept.
            if (Updater.UpdateStepOn == UpdateStepOn.DownloadingUpdate ||
                Updater.UpdateStepOn == UpdateStepOn.ExtractingUpdate ||
                Updater.UpdateStepOn == UpdateStepOn.Checking) {
                Updater.Cancel();
            }

            Hide();
        }

        private void SetButtonShield(Image theImage, bool showShield) {
            // The shield marks an action that will need elevation.
            if (showShield) {
                BitmapSource imageSource = null;
                // SHGetStockIconInfo exists only from Windows Vista (major version 6) on. Older
                // systems fall back to the System.Drawing shield.
                if (Environment.OSVersion.Version.Major >= 6) {
                    var info = new SHSTOCKICONINFO();
                    // The shell function requires cbSize to hold the struct size, or it rejects
                    // the call.
                    info.cbSize = (uint) Marshal.SizeOf(typeof (SHSTOCKICONINFO));
                    // A failing HRESULT becomes an exception, so the icon handle is used only
                    // after success.
                    Marshal.ThrowExceptionForHR(
                        SHGetStockIconInfo(SHSTOCKICONID.SIID_SHIELD, SHGSI.SHGSI_ICON | SHGSI.SHGSI_SMALLICON, ref info));
                    imageSource = Imaging.CreateBitmapSourceFromHIcon(info.hIcon, Int32Rect.Empty,
                        BitmapSizeOptions.FromEmptyOptions());
                    // The bitmap is copied from the handle, and the handle returned by the shell
                    // must then be freed to avoid leaking an icon.
                    DestroyIcon(info.hIcon);
                } else {
                    imageSource = Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Shield.Handle,
                        Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                }
                theImage.Source = imageSource;
                theImage.Visibility = Visibility.Visible;
            } else {
                // Clearing the source as well as collapsing keeps a stale shield from reappearing.
                theImage.Source = null;
                theImage.Visibility = Visibility.Collapsed;
            }
        }
    }
}
