// Stand-in for Syncfusion.XlsIO over NPOI: filling objects from sheet rows (ExportData).

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;
using NPOI.SS.UserModel;

namespace Syncfusion.XlsIO
{
    /// <summary>
    /// Fills a list of new T objects from a block of sheet rows. The first row of the block is read
    /// as headers. Each non-blank header is mapped to a dotted property path: first by an exact key
    /// in the mapping, then by a trimmed, case-insensitive key, and otherwise by the trimmed header
    /// itself. Columns whose path does not resolve to a writable property are dropped. Every later
    /// row up to lastRow yields one object, even a blank row. A cell that is empty or does not
    /// convert to the property's type leaves that property at its default. Null intermediate
    /// objects are created on the way down, and exceptions from property setters surface unwrapped.
    /// </summary>
    internal static class ObjectMapper
    {
        internal static List<T> Export<T>(Worksheet worksheet, int firstRow, int firstColumn, int lastRow, int lastColumn, Dictionary<string, string> mapping) where T : new()
        {
            List<KeyValuePair<int, PropertyInfo[]>> targets = new List<KeyValuePair<int, PropertyInfo[]>>();
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                string header = CellValues.GetValue(worksheet.GetCell(firstRow, column));
                if (string.IsNullOrWhiteSpace(header))
                {
                    continue;
                }
                string path = FindMappedPath(mapping, header) ?? header.Trim();
                PropertyInfo[] chain = ResolvePath(typeof(T), path);
                if (chain != null)
                {
                    targets.Add(new KeyValuePair<int, PropertyInfo[]>(column, chain));
                }
            }

            List<T> result = new List<T>();
            for (int row = firstRow + 1; row <= lastRow; row++)
            {
                object item = new T();
                foreach (KeyValuePair<int, PropertyInfo[]> target in targets)
                {
                    ICell cell = worksheet.GetCell(row, target.Key);
                    PropertyInfo[] chain = target.Value;
                    PropertyInfo last = chain[chain.Length - 1];
                    object value;
                    if (CellValues.GetKind(cell) == CellKind.Empty || !TryConvert(cell, last.PropertyType, out value))
                    {
                        continue;
                    }
                    object owner = WalkTo(item, chain);
                    if (owner != null)
                    {
                        Invoke(last, owner, value);
                    }
                }
                result.Add((T)item);
            }
            return result;
        }

        private static string FindMappedPath(Dictionary<string, string> mapping, string header)
        {
            if (mapping == null)
            {
                return null;
            }
            string path;
            if (mapping.TryGetValue(header, out path))
            {
                return path;
            }
            string trimmed = header.Trim();
            foreach (KeyValuePair<string, string> pair in mapping)
            {
                if (string.Equals(pair.Key.Trim(), trimmed, StringComparison.OrdinalIgnoreCase))
                {
                    return pair.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// The properties along a dotted path, or null when one is missing, an intermediate one
        /// cannot be read or the last one cannot be written.
        /// </summary>
        private static PropertyInfo[] ResolvePath(Type type, string path)
        {
            string[] names = path.Split('.');
            PropertyInfo[] chain = new PropertyInfo[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                PropertyInfo property = FindProperty(type, names[i].Trim());
                bool isLast = i == names.Length - 1;
                if (property == null || (isLast ? property.GetSetMethod() == null : property.GetGetMethod() == null))
                {
                    return null;
                }
                chain[i] = property;
                type = property.PropertyType;
            }
            return chain;
        }

        /// <summary>
        /// The most derived public instance property of that name: an exact match first, then one
        /// that differs only in case.
        /// </summary>
        private static PropertyInfo FindProperty(Type type, string name)
        {
            foreach (StringComparison comparison in new[] { StringComparison.Ordinal, StringComparison.OrdinalIgnoreCase })
            {
                for (Type current = type; current != null; current = current.BaseType)
                {
                    foreach (PropertyInfo property in current.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    {
                        if (property.GetIndexParameters().Length == 0 && string.Equals(property.Name, name, comparison))
                        {
                            return property;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The object that owns the last property of the chain, creating null intermediate objects
        /// with their parameterless constructor; null when one cannot be created.
        /// </summary>
        private static object WalkTo(object item, PropertyInfo[] chain)
        {
            object current = item;
            for (int i = 0; i < chain.Length - 1; i++)
            {
                PropertyInfo property = chain[i];
                object next = property.GetValue(current);
                if (next == null)
                {
                    if (property.GetSetMethod() == null || property.PropertyType.GetConstructor(Type.EmptyTypes) == null)
                    {
                        return null;
                    }
                    next = Activator.CreateInstance(property.PropertyType);
                    Invoke(property, current, next);
                }
                current = next;
            }
            return current;
        }

        private static void Invoke(PropertyInfo property, object owner, object value)
        {
            try
            {
                property.SetValue(owner, value);
            }
            catch (TargetInvocationException exception) when (exception.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
            }
        }

        /// <summary>
        /// Converts a non-empty cell to string, numbers, DateTime, bool, enums or object (and
        /// their nullable forms); false when the cell does not fit the type.
        /// </summary>
        private static bool TryConvert(ICell cell, Type targetType, out object value)
        {
            Type type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            CellKind kind = CellValues.GetKind(cell);
            bool holdsNumber = kind == CellKind.Number || kind == CellKind.Date;
            value = null;
            if (type == typeof(string))
            {
                value = CellValues.GetValue(cell);
                return true;
            }
            if (type == typeof(object))
            {
                value = kind == CellKind.Number ? cell.NumericCellValue
                    : kind == CellKind.Date ? CellValues.GetDate(cell)
                    : kind == CellKind.Boolean ? cell.BooleanCellValue
                    : (object)CellValues.GetValue(cell);
                return true;
            }
            if (type == typeof(DateTime))
            {
                DateTime date;
                if (holdsNumber)
                {
                    value = CellValues.GetDate(cell);
                    return true;
                }
                if (kind == CellKind.Text && CellValues.TryParseDate(cell.StringCellValue, out date))
                {
                    value = date;
                    return true;
                }
                return false;
            }
            if (type == typeof(bool))
            {
                bool flag;
                if (kind == CellKind.Boolean)
                {
                    value = cell.BooleanCellValue;
                    return true;
                }
                if (kind == CellKind.Number)
                {
                    value = cell.NumericCellValue != 0;
                    return true;
                }
                if (kind == CellKind.Text && bool.TryParse(cell.StringCellValue.Trim(), out flag))
                {
                    value = flag;
                    return true;
                }
                return false;
            }
            if (type.IsEnum)
            {
                object parsed;
                string text = CellValues.GetValue(cell);
                if (text != null && Enum.TryParse(type, text.Trim(), true, out parsed) && Enum.IsDefined(type, parsed))
                {
                    value = parsed;
                    return true;
                }
                return false;
            }
            if (IsNumeric(type))
            {
                decimal parsedNumber;
                try
                {
                    if (holdsNumber)
                    {
                        double number = cell.NumericCellValue;
                        value = type == typeof(decimal)
                            ? (decimal)number
                            : Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
                        return true;
                    }
                    if (kind == CellKind.Text && CellValues.TryParseNumber(cell.StringCellValue, out parsedNumber))
                    {
                        value = Convert.ChangeType(parsedNumber, type, CultureInfo.InvariantCulture);
                        return true;
                    }
                }
                catch (OverflowException)
                {
                }
                value = null;
                return false;
            }
            return false;
        }

        private static bool IsNumeric(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }
    }
}
