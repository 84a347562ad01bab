/*
 * Address fields (street, second street line, city, state, country, postal code) held as
 * change-notifying properties. Each setter passes its backing field, the new value and a lambda
 * naming the property to SetField. GetDefaultValidator returns null, so the base class finds no
 * validator. HasError is then false, and Error and the column indexer return null.
 */
using System;
using FluentValidation;
using QuaraRen;


namespace QuaraRen.Data.Domain.ComplexTypes
{

    [Serializable]
    public class Address : PropertyChangeErrorNotifierBase<Address>
    {
        private string _street;
        private string _street2;
        private string _city;
        private string _state;
        private string _country;
        private string _postalCode;
        public Address()
        {
        }

        #region Overrides of PropertyChangeErrorNotifierBase<Address>

        /// <summary>
        /// Returning null means the lazy lookup in ObjectValidator stores null and does not call
        /// this method again.
        /// </summary>
        public override IValidator<Address> GetDefaultValidator()
        {
            return null;
        }

        #endregion
        

        public string Street
        {
            get { return _street; }
            set { SetField(ref _street, value, () => Street); }
        }
        public string Street2
        {
            get { return _street2; }
            set { SetField(ref _street2, value, () => Street2); }
        }

        public string City
        {
            get { return _city; }
            set { SetField(ref _city, value, () => City); }
        }

        public string State
        {
            get { return _state; }
            set { SetField(ref _state, value, () => State); }
        }

        public string Country
        {
            get { return _country; }
            set { SetField(ref _country, value, () => Country); }
        }

        public string PostalCode
        {
            get { return _postalCode; }
            set { SetField(ref _postalCode, value, () => PostalCode); }
        }
        }
}
