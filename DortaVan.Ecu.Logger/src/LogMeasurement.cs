/*
 * Describes one logged value with fixed identity fields and a unit, precision and value that
 * ChangeUnit can replace in place. Equality and hashing go through the nested equality comparer
 * and look only at Order and Code. The nested ordering comparer sorts by Order and then Name.
 */
using System.Collections.Generic;

namespace DortaVan.Ecu.Logger
{
    public struct LogMeasurement : IEqualityComparer<LogMeasurement>
    {
        public string Code { get; }
        public string Name { get; }
        public string A2lMeasurementName { get; }
        public string Group { get; }
        public string Unit { get; private set; }
        public int Precision { get; private set; }
        public double Value { get; private set; }
        public int Order { get; }

        public LogMeasurement(string code, string name, string a2lMeasurementName, string group, string unit,
            double value, int precision, int order)
        {
            Code = code;
            Name = name;
            A2lMeasurementName = a2lMeasurementName;
            Group = group;
            Unit = unit;
            Value = value;
            Precision = precision;
            Order = order;
        }

        /// <summary>
        /// This mutates the struct, and since it is a value type, calling it on a copy, such as one
        /// read from a property or collection, leaves the stored value unchanged.
        /// </summary>
        public void ChangeUnit(double value, int precision, string unit)
        {
            Value = value;
            Precision = precision;
            Unit = unit;
        }

        public override bool Equals(object obj)
        {
            // The unboxing cast throws for null or for an object of another type.
            return Equals(this, (LogMeasurement)obj);
        }

        public bool Equals(LogMeasurement x, LogMeasurement y)
        {
            return LogMeasurementEqualityComparer.Instance.Equals(x, y);
        }

        public int GetHashCode(LogMeasurement obj)
        {
            return LogMeasurementEqualityComparer.Instance.GetHashCode(obj);
        }

        public override int GetHashCode()
        {
            return GetHashCode(this);
        }

        public class LogMeasurementEqualityComparer : IEqualityComparer<LogMeasurement>
        {
            public static readonly LogMeasurementEqualityComparer Instance = new LogMeasurementEqualityComparer();

            public bool Equals(LogMeasurement x, LogMeasurement y)
            {
                // Name, Unit, Value and the other fields are ignored, and a null Code on x throws
                // here.
                return x.Order == y.Order && x.Code.Equals(y.Code);
            }

            public int GetHashCode(LogMeasurement obj)
            {
                // Multiplication binds before XOR, so Order 2 gives 6 XOR seven times the Code
                // hash.
                return obj.Order.GetHashCode() * 3 ^ obj.Code.GetHashCode() * 7;
            }
        }

        public class LogMeasurementComparer : IComparer<LogMeasurement>
        {
            public static readonly LogMeasurementComparer Instance = new LogMeasurementComparer();

            public int Compare(LogMeasurement x, LogMeasurement y)
            {
                var compareResult = x.Order.CompareTo(y.Order);
                if (compareResult == 0)
                {
                    // Equal Order and equal Name yield 0 even when Code differs, so this ordering
                    // can treat as duplicates two measurements that the equality comparer keeps
                    // apart.
                    return x.Name.CompareTo(y.Name);
                }

                return compareResult;
            }
        }
    }
}
