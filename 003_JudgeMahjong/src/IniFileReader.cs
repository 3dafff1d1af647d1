using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Reads an INI text: [section] lines, key=value lines, ';' or '#' comments.
/// </summary>
public class IniFileReader
{
    Dictionary<string, Dictionary<string, string>> m_dicSections = new Dictionary<string, Dictionary<string, string>>();

    public bool OpenString(string text)
    {
        m_dicSections.Clear();
        if (text == null) return false;

        Dictionary<string, string> section = null;
        StringReader reader = new StringReader(text);
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line[0] == ';' || line[0] == '#') continue;
            if (line[0] == '[' && line.EndsWith("]"))
            {
                string name = line.Substring(1, line.Length - 2).Trim();
                if (!m_dicSections.TryGetValue(name, out section))
                {
                    section = new Dictionary<string, string>();
                    m_dicSections[name] = section;
                }
                continue;
            }
            int eq = line.IndexOf('=');
            if (eq <= 0 || section == null) continue;
            section[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
        }
        return true;
    }

    public string GetValueString(string section, string key, string def)
    {
        Dictionary<string, string> keys;
        string value;
        if (m_dicSections.TryGetValue(section, out keys) && keys.TryGetValue(key, out value)) return value;
        return def;
    }

    public int GetValueInt(string section, string key, int def)
    {
        int value;
        return int.TryParse(GetValueString(section, key, null), out value) ? value : def;
    }
}
