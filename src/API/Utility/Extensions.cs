/*
 * Declares an attribute that can mark properties and fields. Adds an extension method that copies
 * values between two objects, matching their properties by name.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;

namespace API.Utility {
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class Export : Attribute { }

    public static class Extensions {
        /// <summary>
        /// Properties come from the compile-time types T and TU, not the runtime types. A
        /// same-named property with an incompatible type makes SetValue throw partway through the
        /// copy.
        /// </summary>
        public static void CopyPropertiesTo<T, TU>(this T source, TU dest) {
            var sourceProps = typeof(T).GetProperties().Where(x => x.CanRead).ToList();
            var destProps = typeof(TU).GetProperties().Where(x => x.CanWrite).ToList();
            foreach (var sourceProp in sourceProps) {
                if (destProps.Any(x => x.Name == sourceProp.Name)) {
                    var p = destProps.First(x => x.Name == sourceProp.Name);
                    if (p.CanWrite) {
                        p.SetValue(dest, sourceProp.GetValue(source, null), null);
                    }
                }
            }
        }

    }
}
