using System.Collections.Generic;
using System.IO;
using System.Text;

namespace oblaria
{
    /// <summary>
    /// Reads and writes one .ini file: [Section] lines followed by key=value lines.
    /// </summary>
    public class IniFileWorker
    {
        public string path;

        public IniFileWorker(string INIPath)
        {
            path = INIPath;
        }

        private List<string> ReadLines()
        {
            List<string> lines = new List<string>();
            if (File.Exists(path))
            {
                lines.AddRange(File.ReadAllLines(path, Encoding.UTF8));
            }
            return lines;
        }

        private static bool IsSection(string line, out string name)
        {
            string t = line.Trim();
            name = (t.StartsWith("[") && t.EndsWith("]")) ? t.Substring(1, t.Length - 2).Trim() : null;
            return name != null;
        }

        /// <summary>
        /// Sections and keys match without regard to case. An absent file, section or key reads as "".
        /// </summary>
        public string ReadValue(string Section, string Key)
        {
            string current = null;
            foreach (string line in ReadLines())
            {
                string name;
                if (IsSection(line, out name)) { current = name; continue; }
                int eq = line.IndexOf('=');
                if (current != null && eq > 0 && string.Equals(current, Section, System.StringComparison.OrdinalIgnoreCase)
                    && string.Equals(line.Substring(0, eq).Trim(), Key, System.StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(eq + 1).Trim();
                }
            }
            return "";
        }

        /// <summary>
        /// Replaces the key's value, or adds the key (and its section) where it is missing.
        /// </summary>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            lock (this)
            {
                List<string> lines = ReadLines();
                string current = null;
                int sectionEnd = -1;
                for (int i = 0; i < lines.Count; i++)
                {
                    string name;
                    bool isSection = IsSection(lines[i], out name);
                    if (isSection) current = name;
                    if (!string.Equals(current, Section, System.StringComparison.OrdinalIgnoreCase)) continue;
                    // A new key goes after the last line of the section that is not blank.
                    if (lines[i].Trim().Length > 0) sectionEnd = i + 1;
                    if (isSection) continue;
                    int eq = lines[i].IndexOf('=');
                    if (eq > 0 && string.Equals(lines[i].Substring(0, eq).Trim(), Key, System.StringComparison.OrdinalIgnoreCase))
                    {
                        lines[i] = Key + "=" + Value;
                        File.WriteAllLines(path, lines, Encoding.UTF8);
                        return;
                    }
                }
                if (sectionEnd < 0)
                {
                    lines.Add("[" + Section + "]");
                    sectionEnd = lines.Count;
                }
                lines.Insert(sectionEnd, Key + "=" + Value);
                File.WriteAllLines(path, lines, Encoding.UTF8);
            }
        }
    }
}
