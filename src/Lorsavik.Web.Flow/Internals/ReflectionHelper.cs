/*
 * Extracts the MethodInfo called in a lambda's body, optionally as its generic method definition.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Lorsavik.Web.Flow.Internals
{
    class ReflectionHelper
    {
        public static MethodInfo GetMethod<TClass, TResult>(Expression<Func<TClass, TResult>> method)
        {
            // Any other lambda body makes this cast throw.
            return ((MethodCallExpression)method.Body).Method;
        }

        public static MethodInfo GetGenericMethod<TClass, TResult>(Expression<Func<TClass, TResult>> method)
        {
            return GetMethod(method).GetGenericMethodDefinition();
        }
    }
}
