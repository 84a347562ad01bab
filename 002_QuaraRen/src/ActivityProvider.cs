/*
 * Holds twelve company values (identifier, name, customer flag, address parts, phone, fax and
 * website) in one immutable generic object compared by value. Every setter is private, so the
 * constructor is the only place values are set. ToString, Equals and GetHashCode all visit the
 * fields in declared order. A field added to the class needs a matching step in all three, or
 * equal objects could print, compare or hash differently.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace QuaraRen
{
    /// <summary>
    /// Each property has its own type parameter, so two instances built with different type
    /// arguments are different closed types and never compare equal.
    /// </summary>
    internal sealed class ActivityProvider<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>
    {
        public T1 CompanyID { get; private set; }

        public T2 Name { get; private set; }

        public T3 IsCustomer { get; private set; }

        public T4 Address_Street { get; private set; }

        public T5 Address_Street2 { get; private set; }

        public T6 Address_City { get; private set; }

        public T7 Address_State { get; private set; }

        public T8 Address_Country { get; private set; }

        public T9 Address_PostalCode { get; private set; }

        public T10 Telephone { get; private set; }

        public T11 Fax { get; private set; }

        public T12 Website { get; private set; }

        public ActivityProvider(T1 CompanyID, T2 Name, T3 IsCustomer, T4 Address_Street, T5 Address_Street2, T6 Address_City, T7 Address_State, T8 Address_Country, T9 Address_PostalCode, T10 Telephone, T11 Fax, T12 Website)
        {
            this.CompanyID = CompanyID;
            this.Name = Name;
            this.IsCustomer = IsCustomer;
            this.Address_Street = Address_Street;
            this.Address_Street2 = Address_Street2;
            this.Address_City = Address_City;
            this.Address_State = Address_State;
            this.Address_Country = Address_Country;
            this.Address_PostalCode = Address_PostalCode;
            this.Telephone = Telephone;
            this.Fax = Fax;
            this.Website = Website;
        }

        public override string ToString()
        {
            // Builds label and value pairs: a string fetched from DialogStack.GetString by numeric
            // key goes before each value, and one more fetched string closes the text.
            var sb = new StringBuilder();
            sb.Append(DialogStack.GetString(44482));
            sb.Append(this.CompanyID);
            sb.Append(DialogStack.GetString(44511));
            sb.Append(this.Name);
            sb.Append(DialogStack.GetString(44530));
            sb.Append(this.IsCustomer);
            sb.Append(DialogStack.GetString(44561));
            sb.Append(this.Address_Street);
            sb.Append(DialogStack.GetString(44600));
            sb.Append(this.Address_Street2);
            sb.Append(DialogStack.GetString(44641));
            sb.Append(this.Address_City);
            sb.Append(DialogStack.GetString(44676));
            sb.Append(this.Address_State);
            sb.Append(DialogStack.GetString(44713));
            sb.Append(this.Address_Country);
            sb.Append(DialogStack.GetString(44754));
            sb.Append(this.Address_PostalCode);
            // The Telephone and Fax labels reuse keys 44368 and 44444, which PathConverter also
            // uses for its Telephone and Fax labels, so changing those strings changes both
            // outputs.
            sb.Append(DialogStack.GetString(44368));
            sb.Append(this.Telephone);
            sb.Append(DialogStack.GetString(44444));
            sb.Append(this.Fax);
            sb.Append(DialogStack.GetString(44801));
            sb.Append(this.Website);
            sb.Append(DialogStack.GetString(43794));
            return sb.ToString();
        }

        public override Boolean Equals(Object obj)
        {
            // The as cast yields null both for a null argument and for any object not of this
            // exact closed generic type, so either case returns false before any field is read.
            var IdTag = obj as ActivityProvider<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>;
            // Fields compare left to right and stop at the first mismatch;
            // EqualityComparer<T>.Default copes with null field values, so two null names count as
            // equal.
            return IdTag != null &&
                   EqualityComparer<T1>.Default.Equals(CompanyID, IdTag.CompanyID) &&
                   EqualityComparer<T2>.Default.Equals(Name, IdTag.Name) &&
                   EqualityComparer<T3>.Default.Equals(IsCustomer, IdTag.IsCustomer) &&
                   EqualityComparer<T4>.Default.Equals(Address_Street, IdTag.Address_Street) &&
                   EqualityComparer<T5>.Default.Equals(Address_Street2, IdTag.Address_Street2) &&
                   EqualityComparer<T6>.Default.Equals(Address_City, IdTag.Address_City) &&
                   EqualityComparer<T7>.Default.Equals(Address_State, IdTag.Address_State) &&
                   EqualityComparer<T8>.Default.Equals(Address_Country, IdTag.Address_Country) &&
                   EqualityComparer<T9>.Default.Equals(Address_PostalCode, IdTag.Address_PostalCode) &&
                   EqualityComparer<T10>.Default.Equals(Telephone, IdTag.Telephone) &&
                   EqualityComparer<T11>.Default.Equals(Fax, IdTag.Fax) &&
                   EqualityComparer<T12>.Default.Equals(Website, IdTag.Website);
        }

        public override Int32 GetHashCode()
        {
            // Seeds the hash with a SolutionAttribute.RebuildEditor result, then for each field
            // multiplies the running value by another RebuildEditor result and adds that field's
            // hash. With seed s, multiplier m and CompanyID hash c, the first step gives m*s + c.
            var NodeViewData = SolutionAttribute.RebuildEditor(37500);
            NodeViewData = SolutionAttribute.RebuildEditor(37504) * NodeViewData + EqualityComparer<T1>.Default.GetHashCode(CompanyID);
            NodeViewData = SolutionAttribute.RebuildEditor(37508) * NodeViewData + EqualityComparer<T2>.Default.GetHashCode(Name);
            NodeViewData = SolutionAttribute.RebuildEditor(37512) * NodeViewData + EqualityComparer<T3>.Default.GetHashCode(IsCustomer);
            NodeViewData = SolutionAttribute.RebuildEditor(37516) * NodeViewData + EqualityComparer<T4>.Default.GetHashCode(Address_Street);
            NodeViewData = SolutionAttribute.RebuildEditor(37520) * NodeViewData + EqualityComparer<T5>.Default.GetHashCode(Address_Street2);
            NodeViewData = SolutionAttribute.RebuildEditor(37524) * NodeViewData + EqualityComparer<T6>.Default.GetHashCode(Address_City);
            NodeViewData = SolutionAttribute.RebuildEditor(37528) * NodeViewData + EqualityComparer<T7>.Default.GetHashCode(Address_State);
            NodeViewData = SolutionAttribute.RebuildEditor(37532) * NodeViewData + EqualityComparer<T8>.Default.GetHashCode(Address_Country);
            NodeViewData = SolutionAttribute.RebuildEditor(37536) * NodeViewData + EqualityComparer<T9>.Default.GetHashCode(Address_PostalCode);
            NodeViewData = SolutionAttribute.RebuildEditor(37540) * NodeViewData + EqualityComparer<T10>.Default.GetHashCode(Telephone);
            NodeViewData = SolutionAttribute.RebuildEditor(37544) * NodeViewData + EqualityComparer<T11>.Default.GetHashCode(Fax);
            NodeViewData = SolutionAttribute.RebuildEditor(37548) * NodeViewData + EqualityComparer<T12>.Default.GetHashCode(Website);
            // Every field that Equals compares feeds this result, so equal objects get equal
            // hashes; overflow wraps unless the build enables checked arithmetic.
            return NodeViewData;
        }
    }
}
