/*
 * Holds eleven person contact values (identifier, company identifier, user name, name parts,
 * initials, phone, extension, fax and email) as one immutable generic object compared by value.
 * Only the constructor sets the properties. The three overrides visit fields in declared order, so
 * a new field must be added to ToString, Equals and GetHashCode together to keep them consistent.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace QuaraRen
{
    /// <summary>
    /// Sealed, so the as cast at the start of Equals limits matches to exactly this closed type and
    /// no derived type needs handling.
    /// </summary>
    internal sealed class PathConverter<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11>
    {
        public T1 PersonID { get; private set; }

        public T2 CompanyID { get; private set; }

        public T3 UserName { get; private set; }

        public T4 FirstName { get; private set; }

        public T5 MiddleName { get; private set; }

        public T6 LastName { get; private set; }

        public T7 Initials { get; private set; }

        public T8 Telephone { get; private set; }

        public T9 TelephoneExtension { get; private set; }

        public T10 Fax { get; private set; }

        public T11 Email { get; private set; }

        /// <summary>
        /// Stores every argument unchanged with no null or range checks, so a null name or email
        /// passes straight through and later adds no text in ToString.
        /// </summary>
        public PathConverter(T1 PersonID, T2 CompanyID, T3 UserName, T4 FirstName, T5 MiddleName, T6 LastName, T7 Initials, T8 Telephone, T9 TelephoneExtension, T10 Fax, T11 Email)
        {
            this.PersonID = PersonID;
            this.CompanyID = CompanyID;
            this.UserName = UserName;
            this.FirstName = FirstName;
            this.MiddleName = MiddleName;
            this.LastName = LastName;
            this.Initials = Initials;
            this.Telephone = Telephone;
            this.TelephoneExtension = TelephoneExtension;
            this.Fax = Fax;
            this.Email = Email;
        }

        public override string ToString()
        {
            // Output alternates fetched label strings with values: eleven labels, each before its
            // value, then a closing string under key 43794, the same closing key ActivityProvider
            // uses.
            var sb = new StringBuilder();
            sb.Append(DialogStack.GetString(44171));
            sb.Append(this.PersonID);
            sb.Append(DialogStack.GetString(44198));
            sb.Append(this.CompanyID);
            sb.Append(DialogStack.GetString(44227));
            sb.Append(this.UserName);
            sb.Append(DialogStack.GetString(44254));
            sb.Append(this.FirstName);
            sb.Append(DialogStack.GetString(44283));
            sb.Append(this.MiddleName);
            sb.Append(DialogStack.GetString(44314));
            sb.Append(this.LastName);
            sb.Append(DialogStack.GetString(44341));
            sb.Append(this.Initials);
            sb.Append(DialogStack.GetString(44368));
            sb.Append(this.Telephone);
            sb.Append(DialogStack.GetString(44397));
            sb.Append(this.TelephoneExtension);
            sb.Append(DialogStack.GetString(44444));
            sb.Append(this.Fax);
            sb.Append(DialogStack.GetString(44461));
            sb.Append(this.Email);
            sb.Append(DialogStack.GetString(43794));
            return sb.ToString();
        }

        public override Boolean Equals(Object obj)
        {
            var IdTag = obj as PathConverter<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11>;
            // Returns false as soon as one field differs, so field order affects only how much
            // work is done, not the result. A null argument or a different closed type fails the
            // first check.
            return IdTag != null &&
                   EqualityComparer<T1>.Default.Equals(PersonID, IdTag.PersonID) &&
                   EqualityComparer<T2>.Default.Equals(CompanyID, IdTag.CompanyID) &&
                   EqualityComparer<T3>.Default.Equals(UserName, IdTag.UserName) &&
                   EqualityComparer<T4>.Default.Equals(FirstName, IdTag.FirstName) &&
                   EqualityComparer<T5>.Default.Equals(MiddleName, IdTag.MiddleName) &&
                   EqualityComparer<T6>.Default.Equals(LastName, IdTag.LastName) &&
                   EqualityComparer<T7>.Default.Equals(Initials, IdTag.Initials) &&
                   EqualityComparer<T8>.Default.Equals(Telephone, IdTag.Telephone) &&
                   EqualityComparer<T9>.Default.Equals(TelephoneExtension, IdTag.TelephoneExtension) &&
                   EqualityComparer<T10>.Default.Equals(Fax, IdTag.Fax) &&
                   EqualityComparer<T11>.Default.Equals(Email, IdTag.Email);
        }

        public override Int32 GetHashCode()
        {
            // The multiply-and-add chain makes position matter, so swapping FirstName and LastName
            // values generally changes the hash. With fields a then b under multipliers m1 and m2,
            // the result is m2*(m1*s + a) + b, where a gets scaled by m2 but b does not.
            var NodeViewData = SolutionAttribute.RebuildEditor(37448);
            NodeViewData = SolutionAttribute.RebuildEditor(37452) * NodeViewData + EqualityComparer<T1>.Default.GetHashCode(PersonID);
            NodeViewData = SolutionAttribute.RebuildEditor(37456) * NodeViewData + EqualityComparer<T2>.Default.GetHashCode(CompanyID);
            NodeViewData = SolutionAttribute.RebuildEditor(37460) * NodeViewData + EqualityComparer<T3>.Default.GetHashCode(UserName);
            NodeViewData = SolutionAttribute.RebuildEditor(37464) * NodeViewData + EqualityComparer<T4>.Default.GetHashCode(FirstName);
            NodeViewData = SolutionAttribute.RebuildEditor(37468) * NodeViewData + EqualityComparer<T5>.Default.GetHashCode(MiddleName);
            NodeViewData = SolutionAttribute.RebuildEditor(37472) * NodeViewData + EqualityComparer<T6>.Default.GetHashCode(LastName);
            NodeViewData = SolutionAttribute.RebuildEditor(37476) * NodeViewData + EqualityComparer<T7>.Default.GetHashCode(Initials);
            NodeViewData = SolutionAttribute.RebuildEditor(37480) * NodeViewData + EqualityComparer<T8>.Default.GetHashCode(Telephone);
            NodeViewData = SolutionAttribute.RebuildEditor(37484) * NodeViewData + EqualityComparer<T9>.Default.GetHashCode(TelephoneExtension);
            NodeViewData = SolutionAttribute.RebuildEditor(37488) * NodeViewData + EqualityComparer<T10>.Default.GetHashCode(Fax);
            NodeViewData = SolutionAttribute.RebuildEditor(37492) * NodeViewData + EqualityComparer<T11>.Default.GetHashCode(Email);
            // Uses the same field set as Equals, which keeps equal instances hashing equal when
            // used as dictionary keys or set members.
            return NodeViewData;
        }
    }
}
