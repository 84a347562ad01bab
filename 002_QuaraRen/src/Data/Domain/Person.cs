namespace QuaraRen.Data.Domain
{
    using System;

    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Diagnostics;

    using System.Linq;
    using FluentValidation;
    using System.Text.RegularExpressions;
    using QuaraRen.Strings;

    /// <summary>
    /// Represents a person in the system. This could be a customer's contact person or a worker. 
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{FullName}")]
    public class Person : PropertyChangeErrorNotifierBase<Person>
    {
        #region Constants

        /// <summary>
        /// Pattern used to split a full name into its first and last name parts
        /// </summary>
        public const string FullNameSplitPattern = @"^[ ]*(?:(?<first>\w+)[ ](?<last>[^,]+?)|(?<last>[^,]+),[ ]*(?<first>.+?))[ ]*$";

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public Person()
        { }

        #endregion

		/// <summary>
		/// Primary Key Person ID
		/// </summary>
        public int PersonID {get;set; }
        /// <summary>
        /// Company foreign key
        /// </summary>
        public int? CompanyID {get;set; }
        /// <summary>
        /// Username/Login for the system
        /// </summary>
        public string UserName {get;set; }
        /// <summary>
        /// Gets / Sets First name of the person
        /// </summary>
        public string FirstName {get;set; }
        /// <summary>
        /// Gets / Sets Middle name of the person
        /// </summary>
        public string MiddleName {get;set; }
        /// <summary>
        /// Gets / Sets Last name of the person
        /// </summary>
        public string LastName {get;set; }
        /// <summary>
        /// Gets / Sets the Initials for the person
        /// </summary>
        public string Initials { get; set; }
        /// <summary>
        /// Gets / Sets the Telephone number for the person
        /// </summary>
        public string Telephone {get;set; }
        /// <summary>
        /// Gets / Sets the Telephone extension for the person
        /// </summary>
        public string TelephoneExtension {get;set; }
        /// <summary>
        /// Gets / Sets the Fax number for the person
        /// </summary>
        public string Fax {get;set; }
        /// <summary>
        /// Email address for the person
        /// </summary>
        public string Email {get;set; }

		/// <summary>
		/// Gets / Sets the related Company
		/// </summary>
        public Company Company { get; set; }

        #region Methods

        /// <summary>
        /// Gets the default validator for the entity type
        /// </summary>
        /// <returns></returns>
        public override IValidator<Person> GetDefaultValidator() 
        { 
			 // Each default validator gets its own new data context, so uniqueness is checked
			 // against the database.
			 return new QuaraRen.Data.Domain.Person.Validator( new VelbevoEntities() ); 
        }

        /// <summary>
        /// Gets the full name of a person
        /// </summary>
        /// <param name="firstName">First name</param>
        /// <param name="middleName">Middle name</param>
        /// <param name="lastName">Last name</param>
        /// <returns>String, the composite full name of the person</returns>
        public static string GetFullName(
            string firstName, 
            string middleName, 
            string lastName)
        {
            // Each join is trimmed, so missing parts leave no extra spaces: ("John", null,
            // "Smith") gives "John Smith", and (null, null, "Smith") gives "Smith".
            return (((firstName ?? string.Empty).Trim() + " " + (middleName ?? string.Empty)).Trim() + " " + (lastName ?? string.Empty)).Trim();
        }

        #endregion

        #region NotMapped Properties

        /// <summary>
        /// Gets / Sets the full name of a person
        /// </summary>
		[NotMapped]
        public string FullName
        {
            // Built the same way as GetFullName and used as the uniqueness cache key.
            get { return (((FirstName ?? string.Empty).Trim() + " " + (MiddleName ?? string.Empty)).Trim() + " " + (LastName ?? string.Empty)).Trim(); }
            set
            {
                // Accepts "First Last" or "Last, First". For example, "John van Dyke" gives first
                // "John" and last "van Dyke", and "Smith, John" gives first "John" and last
                // "Smith". Leading and trailing spaces are allowed.
                var match = Regex.Match(value, FullNameSplitPattern);

                if (!match.Success)
                    throw new ArgumentException("Unrecognized format.", "value");

                // The setter never changes MiddleName, so reading FullName back may include a
                // middle name that was not in the value assigned.
                this.FirstName = match.Groups["first"].Value;
                this.LastName = match.Groups["last"].Value;
            }
        }

        #endregion

		#region Validator

		/// <summary>
		/// Represents the validator for business rules and validation of this object.
		/// </summary>
		public class Validator : AbstractValidator<Person>
        {
			#region Fields

			private VelbevoEntities _context;
			private string _lastNameChecked;
			private bool _lastNameResult;

			#endregion //Fields

			#region Constructor

			/// <summary>
			/// Constructor. 
			/// </summary>
			/// <param name="context">VelbevoEntities data context. This parameter can be null, which skips the uniqueness checks.</param>
			public Validator(VelbevoEntities context)
            {
				// A new validator starts with no cached name result.
				InvalidateStoredResults();

				// Passes when either the first or the last name is non-blank. The rule is on both
				// fields so both show the error.
				RuleFor(e => e.FirstName).Must((e, s) => HasName(e)).WithMessage(_ => General.PERSON_NAME_REQUIRED);
				RuleFor(e => e.LastName).Must((e, s) => HasName(e)).WithMessage(_ => General.PERSON_NAME_REQUIRED);
				_context = context;
				// Without a context the uniqueness rules are never added, so only the field rules
				// apply.
				if (_context != null)
				{
					// FirstName, MiddleName and LastName each carry the rule, so a duplicate name
					// flags all three fields with the same message.
					RuleFor(e => e.FirstName).Must((e, s) => NoKeyConflict(e)).WithMessage(f => string.Format(General.RECORD_EXISTS_NAME, f.FullName));
					RuleFor(e => e.MiddleName).Must((e, s) => NoKeyConflict(e)).WithMessage(f => string.Format(General.RECORD_EXISTS_NAME, f.FullName));
					RuleFor(e => e.LastName).Must((e, s) => NoKeyConflict(e)).WithMessage(f => string.Format(General.RECORD_EXISTS_NAME, f.FullName));
				}
                RuleFor(e => e.Company).NotNull().WithMessage(_ => General.PERSON_COMPANY_REQUIRED);
                RuleFor(e => e.Email).EmailAddress().WithName(_ => General.PERSON_EMAIL_FIELD_NAME);
                // At most 15 characters, like the company's numbers. A null value is not checked
                // by the length rule.
                RuleFor(e => e.Telephone).Length(0, 15).WithName(_ => General.TELEPHONE);
                // The extension must be exactly 4 characters.
                RuleFor(e => e.TelephoneExtension).Length(4, 4).WithName(_ => General.TELEPHONE_EXTENSION);
                RuleFor(e => e.Fax).Length(0, 15).WithName(_ => General.FAX);
            }

			#endregion //Constructor

			#region Methods

			/// <summary>
			/// Invalidates all the results for the current custom validator. Should be performed after each edit so stale answers are not returned.
			/// </summary>
			public void InvalidateStoredResults()
			{
				_lastNameChecked = null;
				_lastNameResult = false;
			}

			/// <summary>
			/// Determines whether no other person with the same name exists. The result is cached for the last full name checked.
			/// </summary>
			/// <param name="entity"></param>
			/// <returns>Bool, true if there is no conflicting person</returns>
			private bool NoKeyConflict(Person entity)
			{
				// The query result is reused while the full name is unchanged, so the three
				// uniqueness rules below share one database query per validation. Call
				// InvalidateStoredResults after data changes so an old answer is not returned.
				if (entity.FullName != _lastNameChecked)
				{
					_lastNameChecked = entity.FullName;
					_lastNameResult = !CheckKeyConflict(_context, entity);
				}
				return _lastNameResult;
			}

			/// <summary>
			/// Peforms an edit check for Person name uniqueness. The first, middle and last names together form the unique key.
			/// </summary>
			/// <param name="context"></param>
			/// <param name="entity"></param>
			/// <returns>Bool, true if another person with the same name exists</returns>
			public static bool CheckKeyConflict(VelbevoEntities context, Person entity)
			{
				// A person with no name parts at all never conflicts; the HasName rule reports
				// that case instead.
				if (string.IsNullOrEmpty(entity.FirstName) && string.IsNullOrEmpty(entity.MiddleName) && string.IsNullOrEmpty(entity.LastName)) return false;
				// The record is excluded from its own match by PersonID, so saving an existing
				// person without renaming does not count as a conflict.
				IQueryable<Person> existing = context.People.Where(e => e.PersonID != entity.PersonID);
                // An empty name part matches stored rows where that part is either null or "", so
                // the two are treated as the same value.
                if (!string.IsNullOrEmpty(entity.FirstName)) existing = existing.Where(e => e.FirstName == entity.FirstName);
                else existing = existing.Where(e => e.FirstName == null || e.FirstName == "");
                if (!string.IsNullOrEmpty(entity.MiddleName)) existing = existing.Where(e => e.MiddleName == entity.MiddleName);
                else existing = existing.Where(e => e.MiddleName == null || e.MiddleName == "");
                if (!string.IsNullOrEmpty(entity.LastName)) existing = existing.Where(e => e.LastName == entity.LastName);
                else existing = existing.Where(e => e.LastName == null || e.LastName == "");
                return existing.Any();
			}

			/// <summary>
			/// Determines whether a name has been entered for the person.
			/// </summary>
			/// <param name="entity"></param>
			/// <returns>Bool, true if there is a name</returns>
			private bool HasName(Person entity)
			{
				// Whitespace-only names count as missing. The middle name alone does not count as
				// a name.
				return !(string.IsNullOrWhiteSpace(entity.FirstName) && string.IsNullOrWhiteSpace(entity.LastName));
			}

			#endregion //Methods
		}
		#endregion //Validator
	}
}
