// Stand-in for I2 Localization's LocalizationManager (plug-in, not rebuilt). It reads the game's terms from the TextAsset
// Resources/Localization/terms (a CSV): first row `Term,English,German,...`, second row `Code,en,de,...`, then one row
// per term. A missing term or an empty cell translates to null.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static List<string[]> rows;
        static Dictionary<string, string[]> terms;
        static string language = "English", code = "en";

        public static string CurrentLanguage
        {
            get { return language; }
            set
            {
                int i = Array.IndexOf(Rows[0], value);
                if (i < 1) return;
                language = value;
                code = i < Rows[1].Length ? Rows[1][i] : code;
            }
        }

        public static string CurrentLanguageCode => code;

        /// <summary>
        /// Only Term and overrideLanguage are used here: the RTL flags, line length and parameter
        /// arguments are ignored, so there is no right-to-left fixing or parameter filling, both of
        /// which I2 does when asked.
        /// </summary>
        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null, bool allowLocalizedParameters = true)
        {
            int column = Array.IndexOf(Rows[0], overrideLanguage ?? language);
            if (Term == null || column < 1 || !terms.TryGetValue(Term, out string[] row) || column >= row.Length || row[column] == "") return null;
            return row[column];
        }

        static List<string[]> Rows
        {
            get
            {
                if (rows != null) return rows;
                TextAsset asset = Resources.Load<TextAsset>("Localization/terms");
                rows = ParseCsv(asset == null ? "" : asset.text);
                while (rows.Count < 2) rows.Add(new string[0]);
                terms = new Dictionary<string, string[]>();
                for (int i = 2; i < rows.Count; i++) terms[rows[i][0]] = rows[i];
                return rows;
            }
        }

        // RFC 4180 CSV: quoted cells may hold commas, line breaks and doubled quotes. Blank lines are skipped.
        static List<string[]> ParseCsv(string text)
        {
            List<string[]> result = new List<string[]>();
            List<string> row = new List<string>();
            StringBuilder cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i <= text.Length; i++)
            {
                char c = i < text.Length ? text[i] : '\n';
                if (quoted)
                {
                    if (c != '"') cell.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == ',') { row.Add(cell.ToString()); cell.Clear(); }
                else if (c == '\n' || c == '\r')
                {
                    row.Add(cell.ToString());
                    cell.Clear();
                    if (row.Count > 1 || row[0] != "") result.Add(row.ToArray());
                    row.Clear();
                }
                else cell.Append(c);
            }
            return result;
        }
    }
}
