/*
 * Loads the gitPreCommit assembly by reflection, runs its non-public static Main with an empty
 * argument array, and checks the bytes of files Main rewrites in the assembly's own directory.
 * Both tests write into that shared directory.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Xunit;

namespace gitPreCommit.Tests {
    // Main looks next to gitPreCommit.dll, so the files are written there.
    public class ProgramTests {
        static readonly Assembly program = Assembly.Load("gitPreCommit");
        static readonly string dir = Path.GetDirectoryName(program.Location);

        static void RunMain() {
            // MethodInfo.Invoke wraps anything Main throws in a TargetInvocationException, so
            // callers must inspect InnerException.
            program.GetType("gitPreCommit.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });
        }

        [Fact]
        public void QflIsResavedAsUtf8WithBomThenMissingNgqThrows() {
            string text = "Function Grüße()\r\nEnd Function\r\n";
            string qfl = Path.Combine(dir, "lib.qfl");
            File.Delete(Path.Combine(dir, "ngq.xml"));
            File.WriteAllText(qfl, text, Encoding.Unicode);
            // With ngq.xml deleted, Main is expected to fail with IndexOutOfRangeException.
            var e = Assert.Throws<TargetInvocationException>(RunMain);
            Assert.IsType<IndexOutOfRangeException>(e.InnerException);
            // The UTF-16 qfl has already been rewritten as UTF-8 with a BOM by the time Main
            // throws.
            Assert.Equal(Encoding.UTF8.GetBytes("\uFEFF" + text), File.ReadAllBytes(qfl));
        }

        [Fact]
        public void NgqDateIsFixedAndResavedAsUtf8WithBom() {
            string ngq = Path.Combine(dir, "ngq.xml");
            File.WriteAllText(ngq, "<a>\r\n<qtpRep:LastUpdateTime>Monday, March 3, 2025 1:00:00 PM</qtpRep:LastUpdateTime>\r\n</a>\r\n", Encoding.Unicode);
            RunMain();
            // Only the LastUpdateTime text is replaced with a fixed value, and the whole file
            // gains a UTF-8 BOM.
            Assert.Equal(Encoding.UTF8.GetBytes("\uFEFF<a>\r\n<qtpRep:LastUpdateTime>Friday, August 19, 2016 9:07:09 AM</qtpRep:LastUpdateTime>\r\n</a>\r\n"), File.ReadAllBytes(ngq));
        }
    }
}
