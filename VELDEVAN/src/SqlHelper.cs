/*
 * Maps a .NET type to a SqlDbType through a table that the static constructor fills once.
 * GetDbType unwraps Nullable<T> first and throws for any type not in the table.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace VELDEVAN
{
    public static class SqlHelper
    {
        private static Dictionary<Type, SqlDbType> typeMap;

        // Create and populate the dictionary.
        static SqlHelper()
        {
            typeMap = new Dictionary<Type, SqlDbType>();
            // Strings map to VarChar, not NVarChar, and byte arrays map to Image.
            typeMap[typeof(string)] = SqlDbType.VarChar;
            typeMap[typeof(char[])] = SqlDbType.VarChar;
            typeMap[typeof(Byte)] = SqlDbType.TinyInt;
            typeMap[typeof(Int16)] = SqlDbType.SmallInt;
            typeMap[typeof(Int32)] = SqlDbType.Int;
            typeMap[typeof(Int64)] = SqlDbType.BigInt;
            typeMap[typeof(Byte[])] = SqlDbType.Image;
            typeMap[typeof(Boolean)] = SqlDbType.Bit;
            typeMap[typeof(DateTime)] = SqlDbType.DateTime;
            typeMap[typeof(DateTimeOffset)] = SqlDbType.DateTimeOffset;
            // Decimal maps to Money, which keeps four decimal places.
            typeMap[typeof(Decimal)] = SqlDbType.Money;
            typeMap[typeof(Single)] = SqlDbType.Real;
            typeMap[typeof(Double)] = SqlDbType.Float;
            typeMap[typeof(TimeSpan)] = SqlDbType.Time;
            typeMap[typeof(Guid)] = SqlDbType.UniqueIdentifier;
        }

        public static SqlDbType GetDbType(Type giveType)
        {
            // int? becomes Int32 and maps to Int; a non-nullable type passes through unchanged.
            giveType = Nullable.GetUnderlyingType(giveType) ?? giveType;
            if (typeMap.ContainsKey(giveType))
            {
                return typeMap[giveType];
            }
            // Types not in the table, such as object or any enum type, throw ArgumentException.
            throw new ArgumentException(giveType.FullName + " is not a supported .NET class");
        }

        public static SqlDbType GetDbType<T>()
        {
            return GetDbType(typeof(T));
        }

    }
}
