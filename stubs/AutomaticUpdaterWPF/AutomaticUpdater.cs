// Stand-in for wyDay's AutomaticUpdater control (AutomaticUpdaterWPF, namespace wyDay.Controls), whose
// checks, downloads and installs go through the wyUpdate service. That service is not part of this
// build, so a check reports that no update service is reachable (CheckingFailed); nothing is ever
// found, downloaded or installed.
using System;
using System.Windows.Controls;
using System.Windows.Threading;

namespace wyDay.Controls
{
    public enum UpdateStepOn
    {
        Nothing,
        Checking,
        UpdateAvailable,
        DownloadingUpdate,
        ExtractingUpdate,
        UpdateReadyToInstall
    }

    public class FailArgs : EventArgs
    {
        public string ErrorTitle { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class BeforeArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    public class SuccessArgs : EventArgs
    {
    }

    public delegate void FailHandler(object sender, FailArgs e);
    public delegate void BeforeHandler(object sender, BeforeArgs e);
    public delegate void SuccessHandler(object sender, SuccessArgs e);
    public delegate void UpdateProgressChanged(object sender, int progress);

    public class AutomaticUpdater : Control
    {
        // Those that only a found update would raise are never raised here.
#pragma warning disable CS0067
        public event EventHandler UpdateAvailable;
        public event EventHandler ReadyToBeInstalled;
        public event EventHandler CloseAppNow;
        public event FailHandler CheckingFailed;
        public event FailHandler UpdateFailed;
        public event FailHandler DownloadingOrExtractingFailed;
        public event UpdateProgressChanged ProgressChanged;
        public event BeforeHandler BeforeChecking;
        public event BeforeHandler BeforeDownloading;
        public event BeforeHandler BeforeInstalling;
        public event SuccessHandler UpToDate;
#pragma warning restore CS0067

        public bool KeepHidden { get; set; }

        /// <summary>Version of the update found; none is ever found here.</summary>
        public string Version { get; }

        /// <summary>Change notes of the update found.</summary>
        public string Changes { get; }

        public UpdateStepOn UpdateStepOn { get; private set; }

        /// <summary>
        /// Starts a check (after BeforeChecking, unless cancelled); it ends, as the service would,
        /// from the dispatcher: with CheckingFailed, since no update service is reachable.
        /// </summary>
        public void ForceCheckForUpdate(bool recheck)
        {
            var before = new BeforeArgs();
            BeforeChecking?.Invoke(this, before);
            if (before.Cancel)
                return;
            UpdateStepOn = UpdateStepOn.Checking;
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                if (UpdateStepOn != UpdateStepOn.Checking)
                    return; // cancelled meanwhile
                UpdateStepOn = UpdateStepOn.Nothing;
                CheckingFailed?.Invoke(this, NoService("Checking for updates failed"));
            }));
        }

        /// <summary>There is never an update to install here, so this reports UpdateFailed.</summary>
        public void InstallNow()
        {
            UpdateStepOn = UpdateStepOn.Nothing;
            UpdateFailed?.Invoke(this, NoService("The update could not be installed"));
        }

        /// <summary>Stops a running check.</summary>
        public void Cancel()
        {
            UpdateStepOn = UpdateStepOn.Nothing;
        }

        private static FailArgs NoService(string title)
        {
            return new FailArgs
            {
                ErrorTitle = title,
                ErrorMessage = "No update service is reachable: this build has no wyUpdate service."
            };
        }
    }
}
