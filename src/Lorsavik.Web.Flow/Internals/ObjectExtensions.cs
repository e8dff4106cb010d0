/*
 * Returns value(obj) for a non-null obj, otherwise the supplied default.
 */
using System;

namespace Lorsavik.Web.Flow.Internals
{
    static class ObjectExtensions
    {
        public static TValue Maybe<TObject, TValue>(this TObject obj, Func<TObject, TValue> value, TValue @default = default(TValue))
        {
            return obj != null ? value(obj) : @default;
        }
    }
}
