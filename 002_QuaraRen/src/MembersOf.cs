/*
 * Returns member names of T from lambdas. For x => x.Customer.Address.City, GetName returns "City"
 * and GetPath returns "Customer.Address.City".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace QuaraRen
{
    public static class MembersOf<T>
    {
        public static string GetName<R>(Expression<Func<T, R>> expr)
        {
            var me = expr.Body as MemberExpression;
            if (object.ReferenceEquals(null, me))
                throw new InvalidOperationException("Expression must be a member access expression");

            return me.Member.Name;
        }


        public static string GetPath<R>(Expression<Func<T, R>> expr)
        {
            var stack = new Stack<string>();
            MemberExpression me;
            // A lambda typed to return object wraps a value-type member in a Convert node.
            // Unwrapping it lets x => (object)x.Id still give "Id", which GetName would reject.
            switch (expr.Body.NodeType)
            {
                case ExpressionType.Convert:
                case ExpressionType.ConvertChecked:
                    var ue = expr.Body as UnaryExpression;
                    me = (ue != null ? ue.Operand : null) as MemberExpression;
                    break;
                default:
                    me = expr.Body as MemberExpression;
                    break;
            }

            // The walk goes from the last member toward the parameter and stops at any node that
            // is not a member access. A body that is no member access at all gives an empty string
            // here, not an exception.
            while (me != null)
            {
                stack.Push(me.Member.Name);
                me = me.Expression as MemberExpression;
            }

            // The stack holds the names from the outermost member inward, so the path reads in
            // source order.
            return string.Join(".", stack.ToArray());
        }
    }
}
