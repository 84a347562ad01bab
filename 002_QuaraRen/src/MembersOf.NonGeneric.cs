/*
 * Returns a property's name from a parameterless lambda, so () => order.Total gives "Total".
 * Anything other than a direct property access throws ArgumentException, and a null expression
 * throws ArgumentNullException.
 */
using System;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

namespace QuaraRen
{
    public static class MembersOf
    {
        /// <summary>Gets property name from lambda expression.</summary>
        public static string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }

            var memberExpression = propertyExpression.Body as MemberExpression;

            if (memberExpression == null)
            {
                throw new ArgumentException("Propety Expression must be a member expression.", "propertyExpression");
            }

            // A field access is also a MemberExpression, so only this cast keeps fields out: () =>
            // obj.count, where count is a field, fails here.
            var property = memberExpression.Member as PropertyInfo;

            if (property == null)
            {
                throw new ArgumentException("Member Expression must be a property.", "propertyExpression");
            }

            return property.Name;
        }
    }
}
