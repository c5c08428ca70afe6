/*
 * Tests FileControl.GetFileList against a throwaway temp folder of files that differ in extension
 * case or suffix, and KeyControl's two-way conversion between digit key names and plain digits.
 */
using System;
using System.IO;
using Terminal.Functions;
using Xunit;

namespace Terminal.Tests
{
    public class FunctionsTests
    {
        [Fact]
        public void GetFileListListsOnlyTheExactExtensionCutOrKept()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                foreach (string name in new[] { "a.macro", "b.MACRO", "c.txt", "d.macro.bak" })
                {
                    File.WriteAllText(Path.Combine(folder, name), "");
                }

                // Only "a.macro" matches: "b.MACRO" fails because matching is case-sensitive, and
                // "d.macro.bak" fails because the extension must end the name; true strips the
                // extension, false keeps it.
                Assert.Equal(new[] { "a" }, FileControl.GetFileList(folder, ".macro", true));
                Assert.Equal(new[] { "a.macro" }, FileControl.GetFileList(folder, ".macro", false));
            }
            finally
            {
                // The recursive delete runs even when an assertion fails, so no files are left
                // behind.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void KeyControlTurnsDigitKeysIntoDigitsAndBack()
        {
            KeyControl keyControl = new KeyControl();
            for (int i = 0; i <= 9; i++)
            {
                Assert.Equal(i.ToString(), keyControl.SystemNumToNum("D" + i));
                Assert.Equal("D" + i, keyControl.NumToSystemNum(i.ToString()));
            }
            // Names other than "D" plus a single digit, such as NumPad7 or Ctrl+5, come back
            // unchanged in both directions.
            foreach (string name in new[] { "NumPad7", "F1", "A", "Ctrl+5" })
            {
                Assert.Equal(name, keyControl.SystemNumToNum(name));
                Assert.Equal(name, keyControl.NumToSystemNum(name));
            }
        }
    }
}
