using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using Terminal.Properties;
using Xunit;

namespace Terminal.Tests
{
    public class AssemblyResourcesTests
    {
        /// <summary>
        /// The assembly's ThemeInfo attribute names WPF, which can't be loaded here, and a
        /// ResourceManager made for the assembly reads its attributes. This one reads the same
        /// manifest resource without them, under the names that Resources passes to GetString.
        /// </summary>
        private class ManifestResourceManager : ResourceManager
        {
            private readonly ResourceSet set = new ResourceSet(
                typeof(Resources).Assembly.GetManifestResourceStream("Terminal.Properties.Resources.resources"));

            public override string GetString(string name, CultureInfo culture)
            {
                return set.GetString(name);
            }
        }

        public AssemblyResourcesTests()
        {
            typeof(Resources).GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new ManifestResourceManager());
        }

        [Fact]
        public void EveryResourceStringIsPresent()
        {
            var strings = typeof(Resources).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Where(p => p.PropertyType == typeof(string)).ToList();

            Assert.NotEmpty(strings);
            foreach (PropertyInfo property in strings)
            {
                Assert.False(string.IsNullOrEmpty((string)property.GetValue(null)), property.Name);
            }
        }

        [Fact]
        public void ResourceStringsFitHowTheCodeUsesThem()
        {
            // Btn_capture_Click compares the running captions with the literal "Stop".
            Assert.Equal("Stop", Resources.Stop);
            // These are appended straight after a key name or "Repeat,Delay".
            Assert.StartsWith(" ", Resources.Is_Already_Add_Shortcut_Error);
            Assert.StartsWith(" ", Resources.Is_Can_Not_Use);
            Assert.StartsWith(" ", Resources.Is_Invalid_Data_Type_Error);
        }

        [Fact]
        public void CustomTextBoxStyleIsCompiledIn()
        {
            var names = new List<string>();
            using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("Terminal.g.resources"))
            using (var reader = new ResourceReader(stream))
            {
                IDictionaryEnumerator entry = reader.GetEnumerator();
                while (entry.MoveNext())
                {
                    names.Add((string)entry.Key);
                }
            }

            Assert.Contains("themes/generic.baml", names);
        }
    }
}
