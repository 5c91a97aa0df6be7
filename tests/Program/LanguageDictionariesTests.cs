using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace RalneTec.Tests.Program
{
    // The dictionaries that the report's language list loads (Report.xaml.cs, ReportLanguage_SelectionChanged): each one
    // is looked up by the names of the report cells, so each must hold exactly English.xaml's keys, none empty.
    public class LanguageDictionariesTests
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        private static string Src() => Path.Combine(RepoDir.Root(), "004_RalneTec", "src");

        // Every dictionary name of Report.xaml.cs but English (nine).
        public static TheoryData<string> Languages() => new TheoryData<string>(
            Regex.Matches(File.ReadAllText(Path.Combine(Src(), "Report.xaml.cs")), @"Resources\\\\(\w+)\.xaml")
                .Select(m => m.Groups[1].Value).Where(n => n != "English"));

        [Theory]
        [MemberData(nameof(Languages))]
        public void HoldsTheEnglishKeysNoneEmpty(string name)
        {
            var english = XDocument.Load(Path.Combine(Src(), "Resources", "English.xaml")).Root.Elements()
                .Select(e => (string)e.Attribute(X + "Key")).OrderBy(k => k, StringComparer.Ordinal);
            var strings = XDocument.Load(Path.Combine(Src(), "Resources", name + ".xaml")).Root.Elements().ToArray();

            Assert.Equal(english, strings.Select(e => (string)e.Attribute(X + "Key")).OrderBy(k => k, StringComparer.Ordinal));
            Assert.All(strings, e => Assert.False(string.IsNullOrWhiteSpace(e.Value), (string)e.Attribute(X + "Key")));
        }
    }
}
