using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using PointsLib.FileTypes.CSV;

namespace PointsLib.FileTypes.FlexibleCSV
{
    /// <summary>
    /// A CSV file of objects, one a line, each column a public read/write property of <typeparamref name="T"/>.
    /// A header line names the columns (in any order, any case; columns naming no property are skipped); a file
    /// without one has the file's own columns in their order (e.g. a target-control file: Name,X,Y,Z).
    /// Every line has as many fields as there are columns. Written files always get the header.
    /// </summary>
    public class FlexibleCSVPointFile<T> where T : new()
    {
        private readonly PropertyInfo[] m_Columns;

        internal FlexibleCSVPointFile(string filePath, IEnumerable<string> columns)
        {
            FilePath = filePath;
            m_Columns = columns.Select(name => typeof(T).GetProperty(name) ?? throw new ArgumentException($"{typeof(T).Name} has no property {name}.", nameof(columns))).ToArray();
        }

        internal FlexibleCSVPointFile(string filePath)
        {
            FilePath = filePath;
            m_Columns = CSVLine.Columns(typeof(T));
        }

        public string FilePath { get; }

        /// <summary>
        /// The objects of the file; a CSV file holds one set (index 0).
        /// </summary>
        /// <param name="hasHeader">Whether the first line may be a header: it is one if a field of it names a property of <typeparamref name="T"/>.</param>
        /// <param name="filter">Which objects to keep; null for all.</param>
        /// <exception cref="FileNotFoundException">There is no such file.</exception>
        /// <exception cref="InvalidDataException">A line does not hold the columns' values.</exception>
        public IReadOnlyList<T> Read(int scan_index, bool hasHeader, Func<T, bool> filter = null)
        {
            if (scan_index != 0)
            {
                throw new ArgumentOutOfRangeException(nameof(scan_index), "A CSV file holds one set of points.");
            }
            var lines = File.ReadAllLines(FilePath).Select((text, i) => new { text, number = i + 1 }).Where(l => l.text.Trim().Length > 0).ToList();
            PropertyInfo[] columns = m_Columns;
            if (hasHeader && lines.Count > 0)
            {
                var named = CSVLine.Split(lines[0].text)
                    .Select(f => CSVLine.Columns(typeof(T)).FirstOrDefault(p => string.Equals(p.Name, f.Trim(), StringComparison.OrdinalIgnoreCase)))
                    .ToArray();
                if (named.Any(p => p != null))
                {
                    columns = named;
                    lines.RemoveAt(0);
                }
            }

            var items = new List<T>();
            foreach (var line in lines)
            {
                string[] fields = CSVLine.Split(line.text);
                if (fields.Length != columns.Length)
                {
                    throw new InvalidDataException($"{FilePath}: line {line.number} has {fields.Length} fields, not {columns.Length}: {line.text}");
                }
                var item = new T();
                for (int i = 0; i < columns.Length; i++)
                {
                    if (columns[i] == null)
                    {
                        continue;
                    }
                    try
                    {
                        columns[i].SetValue(item, CSVLine.Parse(fields[i], columns[i].PropertyType));
                    }
                    catch (FormatException)
                    {
                        throw new InvalidDataException($"{FilePath}: line {line.number}: '{fields[i]}' is not a {columns[i].Name} value.");
                    }
                }
                if (filter == null || filter(item))
                {
                    items.Add(item);
                }
            }
            return items;
        }

        /// <summary>
        /// Writes the objects to a file (replacing it) in this file's columns, with the header.
        /// </summary>
        /// <exception cref="IOException">The file could not be written.</exception>
        public void WriteFile(IEnumerable<T> items, string filePath)
        {
            File.WriteAllLines(filePath, CSVLine.Lines(items, m_Columns, null));
        }
    }

    public static class FlexibleCSVFactory<T> where T : new()
    {
        /// <summary>
        /// A target-control file: the name and the surveyed X, Y, Z of each target (properties Name, X, Y, Z of <typeparamref name="T"/>).
        /// </summary>
        public static FlexibleCSVPointFile<T> NewTargetControlCSVFile(string filePath)
        {
            return new FlexibleCSVPointFile<T>(filePath, new[] { "Name", "X", "Y", "Z" });
        }
    }
}
