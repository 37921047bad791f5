/*
 * Looks up a value in an INI-style file by scanning lines and tracking the current [section];
 * returns "" if the file, section or key is missing.
 */
using System.IO;

namespace inicls {
   public class IniControl {
      //[section] 아래 key=value 의 value, 없으면 ""
      public static string getIni(string path, string section, string key) {
         path = path.Replace('\\', Path.DirectorySeparatorChar);
         if (!File.Exists(path))
            return "";

         string cur = "";
         foreach (string line in File.ReadAllLines(path)) {
            string s = line.Trim();
            int eq = s.IndexOf('=');
            if (s.StartsWith("[") && s.EndsWith("]"))
               cur = s.Substring(1, s.Length - 2).Trim();
            else if (cur == section && eq > 0 && s.Substring(0, eq).Trim() == key)
               return s.Substring(eq + 1).Trim();
         }
         return "";
      }
   }
}
