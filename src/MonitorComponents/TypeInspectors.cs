using System;
using System.Collections.Generic;
using System.Linq;

namespace MonitorComponents
{
    /// <summary>
    /// Helper class for providing readable info about types
    /// </summary>
    public class TypeInspectors
    {
        /// <summary>
        /// Maps bool and the numeric types to their C# keyword names. Any other type falls back to
        /// Type.Name, e.g. typeof(int) gives "int" but typeof(string) gives "String".
        /// </summary>
        static Dictionary<Type, string> valueTypes = new Dictionary<Type, string>()
        {
            {typeof(bool), "bool" },
            {typeof(sbyte), "sbyte" },
            {typeof(byte), "byte" },
            {typeof(char), "char" },
            {typeof(short), "short" },
            {typeof(ushort), "ushort" },
            {typeof(int), "int" },
            {typeof(uint), "uint" },
            {typeof(long), "long" },
            {typeof(ulong), "ulong" },
            {typeof(float), "float" },
            {typeof(double), "double" },
            {typeof(decimal), "decimal" }
        };

        /// <summary>
        /// Gets a readable name for the supplied type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetReadableName(Type type)
        {
            string readableName;

            // If its a known value type, return the
            // value type name
            if (valueTypes.TryGetValue(type, out readableName))
                return readableName;

            // Otherwise return the name from the type
            return type.Name;
        }

        /// <summary>
        /// Gets a readable name from a supplied type name
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public static string GetReadableName(string typeName)
        {
            // Type.GetType returns null for a name it can't resolve. The dictionary lookup then
            // throws ArgumentNullException, because Dictionary rejects null keys.
            Type type = Type.GetType(typeName);
            return GetReadableName(type);
        }
    }
}
