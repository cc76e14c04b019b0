// Stands in for the host's small utilities: string sorting, file search over the install path
// list, hexadecimal text encoding.
namespace com.quavanex.catjsystem
{
    public class CATUtilities
    {
        /// Sorts a vector of strings in place, ascending, as String.compareTo orders them.
        public static void sort(java.util.Vector ioStrings)
        {
            int n = ioStrings.size();
            string[] items = new string[n];
            for (int i = 0; i < n; i++)
                items[i] = (string)ioStrings.elementAt(i);
            System.Array.Sort(items, System.StringComparer.Ordinal);
            for (int i = 0; i < n; i++)
                ioStrings.setElementAt(items[i], i);
        }

        /// Names (without iExtension) of the files ending with iExtension in iSubDir under each entry
        /// of the path list iPath; each name once, in the order found.
        public static string[] searchFileNames(string iPath, string iSubDir, string iExtension)
        {
            System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
            if (iPath != null)
            {
                foreach (string entry in iPath.Split(System.IO.Path.PathSeparator))
                {
                    if (entry.Length == 0)
                        continue;
                    string dir = System.IO.Path.Combine(entry, iSubDir);
                    if (!System.IO.Directory.Exists(dir))
                        continue;
                    string[] files = System.IO.Directory.GetFiles(dir);
                    System.Array.Sort(files, System.StringComparer.Ordinal);
                    foreach (string file in files)
                    {
                        string name = System.IO.Path.GetFileName(file);
                        if (!name.EndsWith(iExtension, System.StringComparison.Ordinal))
                            continue;
                        name = name.Substring(0, name.Length - iExtension.Length);
                        if (!names.Contains(name))
                            names.Add(name);
                    }
                }
            }
            return names.ToArray();
        }

        /// The UTF-8 bytes of iText as two lower-case hexadecimal digits each.
        public static string encodeToHexString(string iText)
        {
            if (iText == null)
                return null;
            return System.Convert.ToHexString(System.Text.Encoding.UTF8.GetBytes(iText)).ToLowerInvariant();
        }

        /// Reverse of encodeToHexString; null for null, empty or non-hexadecimal text.
        public static string decodeFromHexString(string iHex)
        {
            if (iHex == null || iHex.Length == 0)
                return null;
            try { return System.Text.Encoding.UTF8.GetString(System.Convert.FromHexString(iHex)); }
            catch (System.FormatException) { return null; }
        }
    }
}
