/*
 * Re-encodes every .qfl file in the executable's own folder as UTF-8, then rewrites each
 * LastUpdateTime element in ngq.xml to one fixed timestamp and re-encodes that file too.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace gitPreCommit {
    class Program {
        static void Main(string[] args) {
            string strExeFilePath = Assembly.GetExecutingAssembly().Location;
            string strWorkPath = Path.GetDirectoryName(strExeFilePath);
            DirectoryInfo dirInfo = new DirectoryInfo(strWorkPath);
            FileInfo[] files = dirInfo.GetFiles("*.qfl");

            foreach (var item in files) {
                // ReadAllText still honours a byte order mark, so UTF-16 files with one decode
                // correctly; the rewrite is UTF-8 with a BOM.
                File.WriteAllText(item.FullName, File.ReadAllText(item.FullName, Encoding.UTF8), Encoding.UTF8);
                Console.Write("Converting " + item.ToString() + " from UTF16 to UTF8\n");
            }

            // ngq.xml must sit beside the executable, or ngq[0] throws.
            FileInfo[] ngq = dirInfo.GetFiles("ngq.xml");
            // Multiline with the lookahead makes the match run to the last '>' before each line
            // end, replacing the whole element on that line.
            File.WriteAllText(ngq[0].FullName, Regex.Replace(File.ReadAllText(ngq[0].FullName), "<qtpRep:LastUpdateTime.*?>(?=\r?$)", "<qtpRep:LastUpdateTime>Friday, August 19, 2016 9:07:09 AM</qtpRep:LastUpdateTime>", RegexOptions.Multiline));
            // Second pass adds the UTF-8 BOM that the previous plain write omitted.
            File.WriteAllText(ngq[0].FullName, File.ReadAllText(ngq[0].FullName, Encoding.UTF8), Encoding.UTF8);
            Console.Write("Converting " + ngq[0].ToString() + " from UTF16 to UTF8 and replacing datetime\n");
            System.Threading.Thread.Sleep(1000);
        }
    }
}
