/*
 * Parses semicolon-separated localization rows for one language into per-type tables keyed by
 * string id. Row 0 names the languages, row 1 gives the count of value types and their names, and
 * every later row holds an id followed by one block of values per language. Font and Sprite values
 * are loaded from Resources; anything else stays a string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrivaRex.Localization.CSV
{
    public class LocalizationData
    {
        public readonly Dictionary<string, Dictionary<string, object>> data;

        public LocalizationData(string[] textLines, string language)
        {
            data = new Dictionary<string, Dictionary<string, object>>();

            // IndexOf counts the first cell, over the id column, empty or not, so the minus one lines
            // up. An unknown language gives -1 and falls back to the first block.
            int index = IndexOf(textLines[0].Split(new char[] { ';' }), language);
            
            index = index - 1; // start from 0
            index = index < 0 ? 0 : index;

            var srcParameters = textLines[1].Split(new char[] { ';' });
            int numTypes = int.Parse( srcParameters[0] );
            // Row 1 starts with the type count, e.g. "2;Text;Font" gives parameters Text and Font.
            string[] parameters = new string[numTypes];
            Array.Copy(srcParameters, 1, parameters, 0, numTypes);

            for( int i = 0; i < numTypes; i++)
            {
                data.Add(parameters[i], new Dictionary<string, object>());
            }

            for (int line = 2; line < textLines.Length; line++)
            {
                srcParameters = textLines[line].Split(new char[] { ';' });
                string id = srcParameters[0].Trim();

                if (string.IsNullOrEmpty(id))
                    continue;

                string[] types = new string[numTypes];
                // Each language block is numTypes cells wide after the id cell, so with two types
                // block 1 reads cells 3 and 4.
                Array.Copy(srcParameters, (index * numTypes) + 1 , types, 0, numTypes);

                for (int i = 0; i < types.Length; i++)
                {
                    // Empty cells add no entry, which lets lookups fall back to another language
                    // or to the caller's default.
                    if (string.IsNullOrEmpty(types[i]))
                        types[i] = null;

                    object val = types[i];

                    if (val == null)
                        continue;

                    switch (parameters[i])
                    {
                        case "Font":
                            val = Resources.Load<Font>(types[i]);
                            break;
                        case "Sprite":
                            val = Resources.Load<Sprite>(types[i]);
                            break;
                    }

                    // Dictionary.Add throws if an id repeats within one type.
                    data[parameters[i]].Add(id, val);
                }
            }
        }

        int IndexOf(string[] arr, string lang)
        {
            int it = 0;
            foreach (var e in arr)
            {
                // Empty cells still advance the position so it matches the split index; names
                // compare case-insensitively.
                if (string.IsNullOrEmpty(e))
                {
                    it++;
                    continue;
                }

                string s = e.ToLower();
                string l = lang.ToLower();

                if (s == l)
                    return it;

                it++;
            }

            return -1;
        }
    }
}
