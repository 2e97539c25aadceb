// A small working replacement for the I2 Localization library, written from the game's calls: the languages and terms, read from the game's CSV.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        internal static List<Localize> localizes = new List<Localize>();

        private static string sourcePath = Environment.GetEnvironmentVariable("I2_LANGUAGES_PATH")
            ?? Path.Combine(AppContext.BaseDirectory, "Assets/Resources/I2Languages.csv");
        private static List<string> languages;
        private static Dictionary<string, List<string>> terms;
        private static string currentLanguage;

        /// <summary>
        /// The language data: a CSV with a header "Key,Language1,Language2..." and one term a line.
        /// </summary>
        public static string SourcePath
        {
            get { return sourcePath; }
            set { sourcePath = value; languages = null; }
        }

        public static List<string> GetAllLanguages(bool skipDisabled = true)
        {
            Load();
            return new List<string>(languages);
        }

        /// <summary>
        /// The first language until one is set. Setting it translates every live Localize again.
        /// </summary>
        public static string CurrentLanguage
        {
            get { Load(); return currentLanguage ?? languages[0]; }
            set
            {
                currentLanguage = value;
                localizes.RemoveAll(l => l == null);
                foreach (Localize localize in localizes)
                    localize.OnLocalize();
            }
        }

        internal static string GetTranslation(string term)
        {
            Load();
            int column = languages.IndexOf(CurrentLanguage) + 1;
            List<string> cells;
            if (term != null && column > 0 && terms.TryGetValue(term, out cells) && column < cells.Count && cells[column] != "")
                return cells[column];
            return term;
        }

        private static void Load()
        {
            if (languages != null) return;

            string[] lines = File.ReadAllLines(sourcePath);
            List<string> header = SplitLine(lines[0]);
            terms = new Dictionary<string, List<string>>();
            for (int i = 1; i < lines.Length; i++)
            {
                if (lines[i].Trim() == "") continue;
                List<string> cells = SplitLine(lines[i]);
                terms[cells[0]] = cells;
            }
            languages = header.GetRange(1, header.Count - 1);
        }

        /// <summary>
        /// Cells are split at commas. A cell in double quotes may hold commas, and "" inside it is
        /// one quote.
        /// </summary>
        private static List<string> SplitLine(string line)
        {
            List<string> cells = new List<string>();
            StringBuilder cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"')
                {
                    cell.Append('"');
                    i++;
                }
                else if (c == '"')
                    quoted = !quoted;
                else if (c == ',' && !quoted)
                {
                    cells.Add(cell.ToString());
                    cell.Clear();
                }
                else
                    cell.Append(c);
            }
            cells.Add(cell.ToString());
            return cells;
        }
    }
}
