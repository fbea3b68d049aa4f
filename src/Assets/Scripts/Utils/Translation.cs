/*
 * Maps localization keys to texts built from a block of lines and answers lookups, returning the
 * key itself when nothing matches.
 */
using System.Collections.Generic;
using System.IO;
using System;

namespace VCLocalization
{
	public class Translation
	{
		private string _translationText;
		
		private readonly Dictionary<string, string> _mapping = new Dictionary<string, string>();

		public string GetTranslation(string ids)
		{
            String result;
            if (_mapping.TryGetValue(ids, out result))
            {
                // A literal backslash-n in the stored text becomes a real line break.
                return result.Replace("\\n", "\n");
            }

            return ids;
		}
        
		/// <summary>
		/// Lines starting with "#" are comments and lines without "=" are skipped. The key is
		/// everything before the first "=" and the value everything after, so "title=A=B" maps
		/// "title" to "A=B". Keys are not trimmed, and for a duplicate key the first line wins.
		/// </summary>
		public void Parse(string translation)
		{
			_mapping.Clear();
            using (StringReader stringReader = new StringReader(translation))
            {
                var line = stringReader.ReadLine();
                while (line != null)
                {
                    if (!line.StartsWith("#"))
                    {
                        int startIndex = line.IndexOf("=", StringComparison.OrdinalIgnoreCase);
                        if (startIndex < 0)
                        {
                            line = stringReader.ReadLine();
                            continue;
                        }

                        string key = line.Substring(0, startIndex);
                        string value = line.Substring(startIndex + 1);

                        if (!_mapping.ContainsKey(key)) {
                            _mapping.Add(key, value);
                        }
                    }

                    line = stringReader.ReadLine();
                }
            }
		}
	}
}
