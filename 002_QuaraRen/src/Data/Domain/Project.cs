using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using FluentValidation;
using System.Collections.ObjectModel;
using QuaraRen.Strings;
using System.Linq.Expressions;

namespace QuaraRen.Data.Domain
{
	public class Project : PropertyChangeErrorNotifierBase<Project>, QuaraRen.Data.Domain.Interfaces.IModificationStamped
	{

		#region Constructor(s)

		public Project()
			: base()
		{
			// The collection is set through the property so the base class registers it for change
			// tracking from the start.
			ValveSizings = new ObservableCollection<ValveSizing>();
		}

		#endregion


		#region Public Methods

		public override IValidator<Project> GetDefaultValidator()
		{
			// The default validator gets a new context, so it includes the name and quote reference
			// uniqueness checks against stored projects.
			return new Validator(new VelbevoEntities());
		}

		#endregion


		#region Properties

		private int _projectID;
		/// <summary>
		/// Gets or sets the <see cref="QuaraRen.Data.Domain.Project"/> ID.
		/// </summary>
		public int ProjectID
		{
			get { return _projectID; }
			set
			{
				SetField(ref _projectID, value, () => ProjectID);
			}
		}


		private string _name;
		/// <summary>
		/// Gets or sets the project name.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set
			{
				SetField(ref _name, value, () => Name);
			}
		}


		private int? _customerID;
		/// <summary>
		/// Gets or sets the Project client <see cref="QuaraRen.Data.Domain.Project.Customer"/> "_customerID".
		/// </summary>
		public int? CustomerID
		{
			get { return _customerID; }
			set
			{
				SetField(ref _customerID, value, () => CustomerID);
			}
		}
		private Company _customer;
		/// <summary>
		/// Gets or sets the Project client <see cref="QuaraRen.Data.Domain.Company"/>.
		/// </summary>
		public Company Customer
		{
			get { return _customer; }
			set
			{
				SetField(ref _customer, value, () => Customer);
			}
		}


		private int? _contactID;
		/// <summary>
		/// Gets or sets the Project <see cref="QuaraRen.Data.Domain.Project.Contact"/> "_contactID".
		/// </summary>
		public int? ContactID
		{
			get { return _contactID; }
			set
			{
				SetField(ref _contactID, value, () => ContactID);
			}
		}
		private Person _contact;
		/// <summary>
		/// Gets or sets the Project <see cref="QuaraRen.Data.Domain.Person"/> contact.
		/// </summary>
		public Person Contact
		{
			get { return _contact; }
			set
			{
				SetField(ref _contact, value, () => Contact);
			}
		}


		private int? _agentID;
		/// <summary>
		/// Gets or sets the Project <see cref="QuaraRen.Data.Domain.Project.Agent"/> "_agentID".
		/// </summary>
		public int? AgentID
		{
			get { return _agentID; }
			set
			{
				SetField(ref _agentID, value, () => AgentID);
			}
		}
		private Person _agent;
		/// <summary>
		/// Gets or sets the Project <see cref="QuaraRen.Data.Domain.Person"/> agent.
		/// </summary>
		public Person Agent
		{
			get { return _agent; }
			set
			{
				SetField(ref _agent, value, () => Agent);
			}
		}


		private string _quoteReference;
		/// <summary>
		/// Gets or sets the Project "quote reference".
		/// </summary>
		public string QuoteReference
		{
			get { return _quoteReference; }
			set
			{
				SetField(ref _quoteReference, value, () => QuoteReference);
			}
		}


		private string _pidNumber;
		/// <summary>
		/// Gets or sets the Project "PID number".
		/// </summary>
		public string PIDNumber
		{
			get { return _pidNumber; }
			set
			{
				SetField(ref _pidNumber, value, () => PIDNumber);
			}
		}


		private string _notes;
		/// <summary>
		/// Gets or sets the Project "notes".
		/// </summary>
		public string Notes
		{
			get { return _notes; }
			set
			{
				SetField(ref _notes, value, () => Notes);
			}
		}


		private DateTime? _createdDate;
		/// <summary>
		/// Gets or sets the Project "created date" audit field.
		/// </summary>
		public DateTime? CreatedDate
		{
			get { return _createdDate; }
			set
			{
				SetField(ref _createdDate, value, () => CreatedDate);
			}
		}

		private string _createdBy;
		/// <summary>
		/// Gets or sets the Project "created by" audit field.
		/// </summary>
		public string CreatedBy
		{
			get { return _createdBy; }
			set
			{
				SetField(ref _createdBy, value, () => CreatedBy);
			}
		}

		private DateTime? _modifiedDate;
		/// <summary>
		/// Gets or sets the Project "modified date" audit field.
		/// </summary>
		public DateTime? ModifiedDate
		{
			get { return _modifiedDate; }
			set
			{
				SetField(ref _modifiedDate, value, () => ModifiedDate);
			}
		}

		private string _modifiedBy;
		/// <summary>
		/// Gets or sets the Project "modified by" audit field.
		/// </summary>
		public string ModifiedBy
		{
			get { return _modifiedBy; }
			set
			{
				SetField(ref _modifiedBy, value, () => ModifiedBy);
			}
		}
		#region Collections

		private ObservableCollection<ValveSizing> _valveSizings;
		/// <summary>
		/// Gets or sets the <see cref="QuaraRen.Data.Domain.ValveSizing"/> collection.
		/// </summary>
		public virtual ObservableCollection<ValveSizing> ValveSizings
		{
			get { return _valveSizings; }
			set
			{
				// The equality check guards the register and unregister pair, so assigning the
				// same collection again neither re-registers it nor detaches it.
				if (_valveSizings != value)
				{
					var old = _valveSizings;
					// The old reference is captured before the assignment so it can still be
					// unregistered after the field holds the new collection; without it the
					// replaced collection would keep raising notifications into this project.
					SetFieldNoComp(ref _valveSizings, value, () => ValveSizings);
					if (old != null)
					{
						UnregisterObservableCollection(old); // unregister old collection
					}
					if (_valveSizings != null)
					{
						RegisterObservableCollection(_valveSizings, () => ValveSizings); // register new collection
					}
				}
			}
		}

		#endregion

		#endregion

		/// <summary>
		/// Instances hold per-validator cached uniqueness results, so one instance should not be
		/// shared across different database states without invalidation.
		/// </summary>
		public class Validator : AbstractValidator<Project>
		{
			private VelbevoEntities _context;
			// Use an internal variable to store whether the last result was valid or not
			string _lastProjNameChecked;
			bool _lastProjNameResult;
			// Use an internal variable to store whether the last result was valid or not
			string _lastQuoteRefChecked;
			bool _lastQuoteRefResult;

			public Validator(VelbevoEntities context)
			{
				InvalidateStoredResults();

				// Length limits, for example 100 for the name and 50 for the quote reference,
				// bound the text stored per field; a 101-character name fails at this rule.
				RuleFor(e => e.Name).Cascade(CascadeMode.StopOnFirstFailure).NotEmpty().Length(0, 100)
					.WithName(_ => QuaraRen.Strings.General.NAME);
				RuleFor(e => e.Customer).Cascade(CascadeMode.StopOnFirstFailure).NotNull()
					.WithName(_ => QuaraRen.Strings.General.PROJECT_CUSTOMER);
				RuleFor(e => e.QuoteReference).Cascade(CascadeMode.StopOnFirstFailure).NotEmpty().Length(0, 50)
					.WithName(_ => QuaraRen.Strings.General.PROJECT_QUOTE_REFERENCE);
				RuleFor(e => e.PIDNumber).Length(0, 50)
					.WithName(_ => QuaraRen.Strings.General.PROJECT_PID_NUMBER);
				RuleFor(e => e.Notes).Length(0, 4000)
					.WithName(_ => QuaraRen.Strings.General.NOTES);
				RuleFor(e => e.CreatedBy).Length(0, 100)
					.WithName(_ => QuaraRen.Strings.General.CREATED_BY);
				RuleFor(e => e.ModifiedBy).Length(0, 100)
					.WithName(_ => QuaraRen.Strings.General.MODIFIED_BY);

				_context = context;
				// Without a context only field rules apply, so uniqueness is not checked and the
				// database is never touched.
				if (_context != null)
				{
					// The uniqueness rules are added after the field rules, and each RuleFor is a
					// separate chain, so they run even when NotEmpty or Length fails for the same
					// property; an empty value is treated as no conflict.
					RuleFor(e => e.Name).Must(
						(e, s) => NoProjectNameConflict(e))
						.WithMessage(e => string.Format(QuaraRen.Strings.General.PROJECT_RECORD_EXISTS_NAME,
						e.Name ?? ""));
					RuleFor(e => e.QuoteReference).Must(
						(e, s) => NoQuoteReferenceConflict(e))
						.WithMessage(e => string.Format(QuaraRen.Strings.General.PROJECT_RECORD_EXISTS_QUOTE_REFERENCE,
						e.QuoteReference ?? ""));
				}
			}

			public void InvalidateStoredResults()
			{
				_lastProjNameChecked = null;
				// Resetting the results to true together with a null key means the next check with
				// any non-null value queries again. A null value matches the null key and returns
				// true, which agrees with the empty-value answer of the conflict checks.
				_lastProjNameResult = true;
				_lastQuoteRefChecked = null;
				_lastQuoteRefResult = true;
			}

			private bool NoProjectNameConflict(Project entity)
			{
				// Only a changed name triggers a database query; validating the same name
				// repeatedly reuses the cached answer. Call InvalidateStoredResults after other
				// projects are saved or deleted, otherwise a stale result is returned.
				if (entity.Name != _lastProjNameChecked)
				{
					_lastProjNameChecked = entity.Name;
					_lastProjNameResult = CheckProjectNameConflict(_context, entity) == false;
				}
				return _lastProjNameResult;
			}

			private bool NoQuoteReferenceConflict(Project entity)
			{
				// Same caching as for the name: the query runs only when the quote reference
				// differs from the last one checked.
				if (entity.QuoteReference != _lastQuoteRefChecked)
				{
					_lastQuoteRefChecked = entity.QuoteReference;
					_lastQuoteRefResult = CheckQuoteReferenceConflict(_context, entity) == false;
				}
				return _lastQuoteRefResult;
			}

			public static bool CheckProjectNameConflict(VelbevoEntities context, Project entity)
			{
				// Empty names return no conflict here because the NotEmpty rule reports them
				// separately.
				if (string.IsNullOrEmpty(entity.Name))
				{
					return false; // valid under all circumstances
				}
				// Excluding the entity's own ProjectID lets an existing project be saved again
				// under its current name; a new project with ID 0 is compared against every stored
				// project.
				var collection = context.Projects.Where(e => e.Name.Equals(entity.Name) &&
					e.ProjectID != entity.ProjectID);
				return collection.Any();
			}

			public static bool CheckQuoteReferenceConflict(VelbevoEntities context, Project entity)
			{
				if (string.IsNullOrEmpty(entity.QuoteReference))
				{
					return false; // valid under all circumstances
				}
				var collection = context.Projects.Where(e => e.QuoteReference.Equals(entity.QuoteReference) &&
					e.ProjectID != entity.ProjectID);
				return collection.Any();
			}
		}
	}
}
