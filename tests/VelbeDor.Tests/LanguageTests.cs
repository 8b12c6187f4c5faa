/*
 * Checks that each of three language dictionaries holds every resource key the program's C# and
 * XAML name, apart from keys App.xaml defines itself. It climbs from the test output folder to the
 * one holding VelbeDor.slnx, gathers used keys with one regex, then reads each dictionary's x:Key
 * entries. It also requires distinct HandSetting_ values in each dictionary.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace VelbeDor.Tests
{
    /// <summary>
    /// Only the chosen language's dictionary is merged, and FindResource throws on a missing key,
    /// so every dictionary must hold every key the program's code and markup name.
    /// </summary>
    public class LanguageTests
    {
        [Fact]
        public void EveryLanguageHoldsEveryKeyTheProgramUses()
        {
            // TrimEnd drops the trailing slash, without which the first GetDirectoryName would
            // return the same folder.
            var root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "VelbeDor.slnx"))) root = Path.GetDirectoryName(root.TrimEnd('/'))!;
            var src = Path.Combine(root, "src");
            var languageDir = Path.Combine(src, "HandDriverWPF", "Languages");
            var appKeys = Keys(Path.Combine(src, "HandDriverWPF", "App.xaml"));

            var pattern = new Regex(@"FindResource\(""(\w+)""\)|(?:Dynamic|Static)Resource (\w+)|SetResourceReference\([^,]+, ""(\w+)""\)");
            // Group 0 is the whole match, so skipping it and taking the one successful group
            // yields the key, e.g. FirmwareUpdate_Failed from
            // FindResource("FirmwareUpdate_Failed").
            var used = Directory.EnumerateFiles(src, "*", SearchOption.AllDirectories)
                .Where(f => (f.EndsWith(".cs") || f.EndsWith(".xaml")) && !f.StartsWith(languageDir) && !f.Contains($"{Path.DirectorySeparatorChar}obj{Path.DirectorySeparatorChar}"))
                .SelectMany(f => pattern.Matches(File.ReadAllText(f)))
                .Select(m => m.Groups.Cast<Group>().Skip(1).First(g => g.Success).Value)
                .Where(k => !appKeys.Contains(k))
                .ToHashSet();
            // Proves the scan found something; an empty set would pass every dictionary.
            Assert.Contains("Main_Help_Url", used);

            foreach (var file in new[] { "zh-CN.xaml", "en-US.xaml", "ja-JP.xaml" })
            {
                // ToDictionary throws on a repeated key, so a duplicate entry also fails the test.
                var dictionary = XDocument.Load(Path.Combine(languageDir, file)).Root!.Elements()
                    .ToDictionary(e => e.Attribute(XName.Get("Key", "http://schemas.microsoft.com/winfx/2006/xaml"))!.Value, e => e.Value);
                Assert.Empty(used.Where(k => !dictionary.ContainsKey(k)).Select(k => $"{file}: {k}"));
                // The hand-tuning sliders find their bone by its name, so no two names may match.
                var bones = dictionary.Where(p => p.Key.StartsWith("HandSetting_")).Select(p => p.Value).ToList();
                Assert.Equal(bones.Count, bones.Distinct().Count());
            }
        }

        private static string[] Keys(string xaml) =>
            Regex.Matches(File.ReadAllText(xaml), @"x:Key=""(\w+)""").Select(m => m.Groups[1].Value).ToArray();
    }
}
