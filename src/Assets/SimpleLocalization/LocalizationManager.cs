using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Assets.SimpleLocalization
{
    /// <summary>
    /// Holds the localization table and the current language. The table is read from the CSV
    /// sheets saved in a resources folder: a header row "Key,Language1,Language2..." and one key a
    /// row.
    /// </summary>
    public static class LocalizationManager
    {
        public static event Action LocalizationChanged = () => { };

        private static readonly Dictionary<string, Dictionary<string, string>> Dictionary = new Dictionary<string, Dictionary<string, string>>();
        private static string _language;

        /// <summary>
        /// Setting the language tells every localized text to refresh.
        /// </summary>
        public static string Language
        {
            get { return _language; }
            set
            {
                _language = value;
                LocalizationChanged();
            }
        }

        /// <summary>
        /// Reads every sheet in the resources folder at path. Each sheet adds its keys to the
        /// language columns named in its header.
        /// </summary>
        public static void Read(string path)
        {
            Dictionary.Clear();

            TextAsset[] sheets = Resources.LoadAll<TextAsset>(path);

            for (int i = 0; i < sheets.Length; i++)
            {
                string[] lines = sheets[i].text.Replace("\r", string.Empty).Split('\n');
                List<string> languages = ReadRow(lines[0]);

                for (int j = 1; j < languages.Count; j++)
                {
                    if (!Dictionary.ContainsKey(languages[j]))
                    {
                        Dictionary.Add(languages[j], new Dictionary<string, string>());
                    }
                }

                for (int k = 1; k < lines.Length; k++)
                {
                    if (lines[k].Length == 0)
                    {
                        continue;
                    }

                    List<string> row = ReadRow(lines[k]);

                    for (int j = 1; j < languages.Count && j < row.Count; j++)
                    {
                        Dictionary[languages[j]][row[0]] = row[j];
                    }
                }
            }
        }

        /// <summary>
        /// Returns the key's text in the current language with {0}, {1}... filled from args. Until a
        /// language is chosen (a first launch), the table's first language is used. A key that the
        /// table lacks comes back as it is.
        /// </summary>
        public static string Localize(string localizationKey, params object[] args)
        {
            Dictionary<string, string> texts = null;

            if (_language != null && Dictionary.ContainsKey(_language))
            {
                texts = Dictionary[_language];
            }
            else
            {
                foreach (Dictionary<string, string> first in Dictionary.Values)
                {
                    texts = first;
                    break;
                }
            }

            if (texts == null || localizationKey == null || !texts.ContainsKey(localizationKey))
            {
                return localizationKey;
            }

            if (args.Length == 0)
            {
                return texts[localizationKey];
            }

            return string.Format(texts[localizationKey], args);
        }

        /// <summary>
        /// Splits one CSV row: a quoted field may hold commas, and "" in it stands for a quote.
        /// </summary>
        private static List<string> ReadRow(string line)
        {
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;

            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];

                if (quoted)
                {
                    if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        field.Append(c);
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                {
                    field.Append(c);
                }
            }

            fields.Add(field.ToString());
            return fields;
        }
    }
}
