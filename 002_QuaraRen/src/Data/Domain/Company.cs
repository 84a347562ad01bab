/*
 * Holds a company's identity, contact details and address, and supplies a new nested
 * FluentValidation validator from GetDefaultValidator.
 */
using System;

using FluentValidation;

using QuaraRen.Data.Domain.ComplexTypes;
using System.Diagnostics;

namespace QuaraRen.Data.Domain {
	[Serializable]
	[DebuggerDisplay( "{Name}" )]
	public class Company : PropertyChangeErrorNotifierBase<Company> {

		public Company() {
			// Gives a new company a non-null Address.
			Address = new Address();
		}

		public int CompanyID { get; set; }
		public string Name { get; set; }
		public bool IsCustomer { get; set; }
		public Address Address { get; set; }
		public string Telephone { get; set; }
		public string Fax { get; set; }
		public string Website { get; set; }
		public bool IsVelbevo { get; set; }

		public override IValidator<Company> GetDefaultValidator() {
			return new Validator();
		}

		public class Validator : AbstractValidator<Company> {
			public Validator() {
				// With StopOnFirstFailure, a null or empty name reports only the NotEmpty error,
				// while a 51-character name fails Length.
				RuleFor( c => c.Name )
					.Cascade( CascadeMode.StopOnFirstFailure )
					.NotEmpty()
					.Length( 0, 50 )
					.WithName( _ => QuaraRen.Strings.General.NAME );

				// Length(0, 15) lets a null or empty number through and rejects only strings over
				// 15 characters.
				RuleFor( c => c.Telephone )
					.Length( 0, 15 )
					.WithName( _ => QuaraRen.Strings.General.TELEPHONE );

				RuleFor( c => c.Fax )
					.Length( 0, 15 )
					.WithName( _ => QuaraRen.Strings.General.FAX );

				RuleFor( c => c.Website )
					.Length( 0, 50 );

			}
		}

	}
}
