using System;

namespace Lorsavik.Web.Flow.Internals
{
    static class ObjectExtensions
    {
        // Extension methods must be defined in a static class
        public static TValue Maybe<TObject, TValue>(this TObject obj, Func<TObject, TValue> value, TValue @default = default(TValue))
        {
            return obj != null ? value(obj) : @default;
        }
    }
}
