using DRALETO.Mobile.Models;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xamarin.Essentials;

namespace DRALETO.Mobile.Utilities
{
    public class CsvUtility
    {
        public IList<string> GenerateCsvFiles(CsvDocumentData data)
        {
            var baseDir = FileSystem.CacheDirectory;

            List<string> files = new List<string>();

            foreach (var item in data.Sheets)
            {
                // Each sheet title prefixes the shared file name, so two sheets with the same
                // title overwrite one file.
                var fileName = $"{item.SheetTitle}_{data.FileName}";
                var path = Path.Combine(baseDir, fileName);
                StringBuilder sb = new StringBuilder();

                // Aggregate throws on an empty header list; values are joined with commas, each
                // quoted where it holds a comma, quote or line break.
                sb.AppendLine(item.SheetHeaders.Select(Quote).Aggregate((p,n) => $"{p},{n}"));

                foreach (var sheetRow in item.SheetRows)
                {
                    sb.AppendLine(sheetRow.Select(Quote).Aggregate((p, n) => $"{p},{n}"));
                }

                // Overwrites any existing file of the same name in the cache folder.
                File.WriteAllText(path, sb.ToString());

                files.Add(path);
            }

            return files;
        }

        /// <summary>
        /// A value holding a comma, quote or line break is written in quotes, with each of its
        /// quotes doubled.
        /// </summary>
        private static string Quote(string value)
        {
            if (value == null || value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
            {
                return value;
            }

            return $"\"{value.Replace("\"", "\"\"")}\"";
        }
    }
}
