/*
 * Finds or creates the Person record that stands for the user running the program, working against
 * one database context that it holds for its whole life. When the database has no people yet, the
 * constructor builds a person from the current domain account and machine registry and adds it to
 * the context. Otherwise the user picks an existing person through PromptAgent. EditAgent opens an
 * edit dialog on the selected person and rolls the edits back if it is cancelled. SaveSelection
 * stamps the Windows account name on the person and commits every pending change, and Dispose
 * releases the context.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Validation;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Windows;
using FluentValidation.Results;
using GalaSoft.MvvmLight.CommandWpf;
using MelveVo.Localization;
using MelveVo.Properties;
using MelveVo.View;
using QuaraRen;
using QuaraRen.Data.Domain;
using QuaraRen.Data.Domain.ComplexTypes;
using MelveVo.ViewModel;
using System.Security.Principal;

namespace MelveVo.ViewModel
{
    /// <summary>
    /// Every person and company loaded or added here is tracked by _context until SaveSelection
    /// commits it or Dispose releases the context.
    /// </summary>
    public class AgentInfoViewModel : WorkspaceViewModel, IDisposable
    {
        #region Initializers

        public AgentInfoViewModel()
        {
            _context = Database.NewDefaultContext();
            // Select mode is on whenever any person row exists; in that case nothing is added and
            // SelectedPerson stays null until PromptAgent sets it.
            _selectMode = _context.People.Any();

            if (!_selectMode)
            {
                Person p;
                try
                {
                    // Any exception from the lookup lands in the catch below, including Single
                    // failing in the company queries, and the user starts from an empty Person
                    // instead.
                    p = DetectCurrentUserInfo(_context);
                }
                catch (Exception) //just create a blank person and run with that if the AD lookup failed for some reason.
                {
                    p = new Person();
                }
                // The person is added before any save, so a later SaveSelection inserts it, along
                // with any company the lookup added.
                _context.People.Add(p);
                _selectedPerson = new PersonViewModel(p, _context) { PromptingForAgentInfo = true };
            }
        }

        /// <summary>
        /// Returns an unsaved Person built from the domain account; it may also add a new Company
        /// to the given context. It throws if either company query does not match exactly one row.
        /// </summary>
        public static Person DetectCurrentUserInfo(VelbevoEntities context)
        {
            //lookup company info for HOUSTON or BROUSSARD
            Company hou, bou;

            //yes I know this jamming Comparisons in for finding companies is lame but you can't use an expression tree that contains an equals method on it.
            hou = context.Companies.Single(c => c.IsVelbevo && c.Address.City == "Houston");
            // Single throws on zero or on several matches, so each city must have exactly one such
            // company.
            bou = context.Companies.Single(c => c.IsVelbevo && c.Address.City == "Broussard");

            Person p = new Person();
            using (PrincipalContext ctx = new PrincipalContext(ContextType.Domain))
            {
                //set the person information up.
                using (UserPrincipal user = UserPrincipal.Current)
                {
                    // Read up front as a later fallback for the name; the third argument makes it
                    // an empty string when the value is absent.
                    string reg_owner = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Microsoft\Windows NT\CurrentVersion", "RegisteredOwner", "");

                    p.FirstName = user.GivenName;
                    p.MiddleName = user.MiddleName;
                    p.LastName = user.Surname;
                    p.Telephone = user.VoiceTelephoneNumber;
                    p.Email = user.EmailAddress;
                    //full name last resort
                    if (p.FirstName == null && p.LastName == null && user.Name != null)
                    {
                        // If the FullName setter throws, the whole account name goes into
                        // FirstName instead.
                        try { p.FullName = user.Name; }
                        catch (Exception) { p.FirstName = user.Name; }
                    }

                    //resettle for AD troublesome ones
                    if (p.FirstName == null && p.LastName == null)
                    {
                        // The registry owner is used only when neither name part was filled by the
                        // steps above.
                        p.FullName = reg_owner;
                    }

                    //determine if this matches to a HOUSTON or BROUSSARD branch
                    string hyp_addr = user.GetStreetAddress() ?? "";

                    // Dots, spaces and dashes are removed and the result is lowercased, so "500 W.
                    // Example-Road" becomes "500wexampleroad" and matches the second case. An
                    // address that matches no case leaves Company null.
                    switch (hyp_addr.Replace(".", "").Replace(" ", "").Replace("-", "").ToLower())
                    {
                        case "500westexampleroad":
                        case "500wexampleroad":
                            p.Company = hou;
                            break;
                        case "200bsampledrive":
                        case "200sampledrive":
                            p.Company = bou;
                            break;
                    }

                    // No known branch matched, so a company is built from the account's own
                    // address fields.
                    if (p.Company == null)
                    {
                        //programically do one, localizing the same logic as above.
                        string reg_organization = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Microsoft\Windows NT\CurrentVersion", "RegisteredOrganization", "");
                        Company company = new Company();
                        //restrict all within the allowed lengths.
                        company.Name = _ClampLength(user.GetCompany() ?? reg_organization, 200);
                        company.Address.Street = _ClampLength(user.GetStreetAddress(), 200);
                        company.Address.City = _ClampLength(user.GetCity(), 200);
                        company.Address.State = _ClampLength(user.GetState(), 200);
                        company.Address.PostalCode = _ClampLength(user.GetPostalCode(), 200);
                        company.Address.Country = _ClampLength(user.GetCountry(), 200);
                        // The company is attached and added only when it has a non-blank name.
                        // Otherwise the person keeps no company, which keeps CanSave false in
                        // create mode.
                        if (!string.IsNullOrWhiteSpace(company.Name))
                        {
                            p.Company = company;
                            context.Companies.Add(company);
                        }
                    }
                }
            }
            return p;
        }
        /// <summary>
        /// Null or empty values come back unchanged; ("abcdef", 3) gives "abc", and strings no
        /// longer than the limit come back whole.
        /// </summary>
        private static string _ClampLength(string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value)) return value;
            return value.Substring(0, Math.Min(value.Length, maxLength));
        }

        #endregion //Initializers

        #region Members

        private PersonViewModel _selectedPerson;
        private VelbevoEntities _context;
        private bool _selectMode;
        private bool? _dialogResult;
        RelayCommand _promptAgentCommand;
        RelayCommand<Window> _editAgentCommand;
        /// <summary>
        /// Used by CanSave to check the person's company in create mode.
        /// </summary>
        private Company.Validator _companyValidator = new Company.Validator();

        #endregion

        #region Methods

        /// <summary>
        /// Commits everything pending in the shared context, not only the person. On failure it
        /// shows a message and returns false, and the changes stay pending so another attempt is
        /// possible.
        /// </summary>
        public bool SaveSelection()
        {
            string newUserName = WindowsIdentity.GetCurrent().Name;
            _selectedPerson.UserName = newUserName;
            //save for real.
            try
            {
                _context.SaveChanges();
                return true;
            }
            catch (DbEntityValidationException ex)
            {
                MessageBox.Show(string.Format(Localization.General.COULDNT_SAVE_DATA_ERRORS,
                    ex.EntityValidationErrors.SelectMany(x => x.ValidationErrors).Select(x => x.ErrorMessage).Aggregate("", (errorList, error) => (errorList + error + "\n"))));
            }
            catch (Exception)
            {
                MessageBox.Show(Localization.General.COULDNT_SAVE);
            }
            return false;
        }

        #region Commands

        public PersonViewModel SelectedPerson
        {
            get { return _selectedPerson; }
            set
            {
                _selectedPerson = value;
                RaisePropertyChanged(() => SelectedPerson);
                // CanSave depends on the selected person, so bindings on it must refresh too.
                RaisePropertyChanged(() => CanSave);
            }
        }

        public RelayCommand PromptAgentCommand
        {
            get
            {
                // Created once on first access and reused after that.
                if (_promptAgentCommand == null)
                    _promptAgentCommand = new RelayCommand(PromptAgent);
                return _promptAgentCommand;
            }
        }

        public void PromptAgent()
        {
            View.GenericSearchView gsv = new View.GenericSearchView();
            PersonSearchViewModel pvm = new PersonSearchViewModel();
            pvm.SearchType = PersonSearchViewModel.SearchTypes.All;
            pvm.AllowChangeSearchType = false;
            pvm.SelectMode = true;
            pvm.EditMode = true;
            pvm.PromptingForAgentInfo = true;

            //just double check to make sure we don't have multisearching going on with this one.
            if (!QuaraRen.Database.DefaultUseLocal)
            {
                throw new Exception("Unexpected database location!");
            }

            gsv.DataContext = pvm;
            gsv.ShowDialog();
            // DialogResult is nullable, so closing the dialog without a result counts as a cancel,
            // the same as false.
            if (gsv.DialogResult == true)
            {
                //reload the person from the database, update the person information.
                Person person = _context.PeopleInclusive().Single(p => p.PersonID == pvm.SelectedSearchResult.Person.PersonID);
                SelectedPerson = new PersonViewModel(person, _context) { PromptingForAgentInfo = true };
            }
        }

        public RelayCommand<Window> EditAgentCommand
        {
            get
            {
                if (_editAgentCommand == null)
                    _editAgentCommand = new RelayCommand<Window>(EditAgent);
                return _editAgentCommand;
            }
        }

        public void EditAgent(Window parent)
        {
            //keep a copy of the selected person so it can be restored if the edit is cancelled.
            Person toDelete = _selectedPerson.Person.DeepClone();

            //new - support editing ability
            View.PersonEditView pew = new View.PersonEditView();
            pew.Title = General.NEW_ITEM_TITLE;
            pew.Owner = parent;
            pew.DataContext = _selectedPerson;
            pew.ShowDialog();
            if (pew.DialogResult == true)
            {
                // Accepted edits may change the name, errors or company that CanSave checks.
                RaisePropertyChanged(() => CanSave);
            }
            else if (_selectMode)
            {
                //reload the stored person so the cancelled edits are dropped.
                _context.Entry(_selectedPerson.Person).Reload();
                SelectedPerson = new PersonViewModel(_selectedPerson.Person, _context) { PromptingForAgentInfo = true };
            }
            else
            {
                //remove the currnet (swapped out) current user, put the originals back in.
                _context.People.Remove(_selectedPerson.Person);
                SelectedPerson = new PersonViewModel(toDelete, _context) { PromptingForAgentInfo = true };
                _context.People.Add(toDelete);
            }
        }

        /// <summary>
        /// Select mode needs only a chosen person. Create mode also needs no person errors and a
        /// company that passes the validator.
        /// </summary>
        public bool CanSave
        {
            get
            {
                //if we're selecting we only need to have an item to save. if we are editing we need to make sure it doesn't have errors present anymore.
                return (_selectMode && _selectedPerson != null) ||
                    (!_selectMode && _selectedPerson.Error == null && _selectedPerson.Person.Company != null && _companyValidator.Validate(_selectedPerson.Person.Company).IsValid);
            }
        }

        public bool? DialogResult
        {
            get { return _dialogResult; }
            // Only stores the value; nothing in this class reads or sets it.
            set { _dialogResult = value; }
        }
        #endregion

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Suppressing finalization stops the finalizer from running Dispose a second time.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // The context is a managed object, so it is disposed only on an explicit Dispose
                // call and never from the finalizer.
                if (disposing)
                {
                    _context.Dispose();
                }
                // Set even on the finalizer path, so any later call does nothing.
                _disposed = true;
            }
        }
        private bool _disposed;

        ~AgentInfoViewModel()
        {
            // Passes false so the finalizer leaves the context alone.
            Dispose(false);
        }

        #endregion

    }
}
