/*
 * Checks the sketch files in 003_CoilRes/Resources against a table of every name that can be
 * requested and the TextBlock names written into each. Expected builds that table from model,
 * tray, circuit, step and side combinations. The first test requires the folder to hold exactly
 * those files, each with a Viewbox root, one Canvas named Clip and exactly the listed labels. The
 * second test checks the root element types of the program's own pictures and logos.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace RalneTec.Tests.CoilRes
{
    // A data check of the shipped sketches: the windows parse them with XamlReader.Load, cast the root to
    // Viewbox, cast "Clip" to Canvas and write into TextBlocks by name (program.md 5.2, 5.3).
    public class DrawingsTests
    {
        private static readonly XNamespace Wpf = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] Steps = { "1step-rc", "2steps-il", "2steps-fc", "3steps-il", "4steps-mc", "6steps-mc" };

        /// <summary>
        /// Yields d{from} through d{to} inclusive and then the extra names; D(1, 3, "id") gives d1,
        /// d2, d3, id.
        /// </summary>
        private static IEnumerable<string> D(int from, int to, params string[] more) =>
            Enumerable.Range(from, to - from + 1).Select(i => "d" + i).Concat(more);

        // Every reachable name (196) with the labels its windows write.
        private static Dictionary<string, string[]> Expected()
        {
            // The 196 names add up as 34 water names, 84 dx, 60 cd, 12 named outlines and 6
            // others. Of the water names, m1 has 18, since only it has the fs variant, the cwt and
            // cde trays and side is5; m2 to m5 have 4 each.
            var e = new Dictionary<string, string[]>();
            string[] ms = { "m1", "m2", "m3", "m4", "m5" };
            foreach (string m in ms)
                foreach (string fs in m == "m1" ? new[] { "fs", "xx" } : new[] { "xx" })
                    foreach (string tray in m == "m1" && fs == "xx" ? new[] { "cxx", "cwt", "cde" } : new[] { "cxx" })
                        foreach (string cir in new[] { "1cir", "xcir" })
                            foreach (string side in m == "m1" && fs == "xx" && tray == "cxx" ? new[] { "is1", "is2", "is5" } : new[] { "is1", "is2" })
                                e[$"h2o-{m}-{fs}-{tray}-{cir}-1h-{side}"] = D(1, 17, "d2_2", "d14_14", "id", "dFlanges")
                                    .Concat(tray == "cde" ? new[] { "DE" } : new string[0]).ToArray();
            foreach (string m in ms)
                foreach (string st in Steps)
                    foreach (string side in new[] { "is1", "is2" })
                    {
                        foreach (string tray in m == "m1" ? new[] { "cxx", "cwt", "cde" } : new[] { "cxx" })
                            e[$"dx-{m}-{tray}-{st}-{side}"] = D(1, 23, "d2_2", "id", "dFlanges").ToArray();
                        e[$"cd-{m}-{st}-{side}"] = D(1, 21, "d2_2", "id", "dFlanges").ToArray();
                    }
            // Names starting with DH carry a D label; the others carry b_h in its place.
            foreach (string p in new[] { "DH", "DHCW", "DCW-is1", "DCW-is2", "DCF-is1", "DCF-is2", "DCF-is1-2H", "DCF-is2-2H", "DCF-is1-3H", "DCF-is2-3H", "SVK", "SVK-1C" })
                e[p] = new[] { p.StartsWith("DH") ? "D" : "b_h", "L1", "L", "B", "H" };
            foreach (var (name, last) in new[] { ("ppu2way", 5), ("ppu3way", 9), ("ppu_minikit_r", 7), ("ppu_minikit_l", 7), ("LCHX3", 10), ("LCHXF", 12) })
                e[name] = D(0, last).ToArray();
            return e;
        }

        /// <summary>
        /// A label may be named with a plain Name attribute or with x:Name, and either counts.
        /// </summary>
        private static string NameOf(XElement el) => (string)el.Attribute("Name") ?? (string)el.Attribute(X + "Name");

        [Fact]
        public void EveryReachableNameIsADrawingWithClipAndTheLabelsItsWindowWrites()
        {
            string dir = Path.Combine(RepoDir.Root(), "003_CoilRes", "Resources");
            var expected = Expected();
            Assert.Equal(196, expected.Count);
            // Sorting both sides ordinally makes this an exact match, so an extra .xaml file fails
            // as well as a missing one.
            Assert.Equal(expected.Keys.OrderBy(k => k, StringComparer.Ordinal),
                Directory.GetFiles(dir, "*.xaml").Select(Path.GetFileNameWithoutExtension).OrderBy(k => k, StringComparer.Ordinal));

            foreach (var pair in expected)
            {
                XElement root = XDocument.Load(Path.Combine(dir, pair.Key + ".xaml")).Root;
                // x:Class would need a generated class that run-time XAML loading does not have;
                // the key is passed as the message so a failure names the file.
                Assert.True(root.Name == Wpf + "Viewbox" && root.Attribute(X + "Class") == null, pair.Key);

                // Single fails on zero or on several elements named Clip anywhere in the tree.
                XElement clip = root.Descendants().Single(el => NameOf(el) == "Clip");
                Assert.Equal(Wpf + "Canvas", clip.Name);
                // Clip must draw something besides flanges, and the water, dx and cd sketches must
                // also have a Path whose Uid is flange.
                Assert.Contains(clip.Elements(Wpf + "Path"), p => (string)p.Attribute("Uid") != "flange");
                if (pair.Key.StartsWith("h2o-") || pair.Key.StartsWith("dx-") || pair.Key.StartsWith("cd-"))
                    Assert.Contains(clip.Elements(Wpf + "Path"), p => (string)p.Attribute("Uid") == "flange");

                // Named elements other than Clip are exactly the labels, and each is a TextBlock (the windows cast it).
                var named = root.Descendants().Where(el => NameOf(el) != null && el != clip).ToList();
                Assert.All(named, el => Assert.Equal(Wpf + "TextBlock", el.Name));
                // Comparing sorted sequences rather than sets also catches a label name used twice
                // in one file.
                Assert.Equal(pair.Value.OrderBy(n => n, StringComparer.Ordinal), named.Select(NameOf).OrderBy(n => n, StringComparer.Ordinal));
            }
        }

        [Fact]
        public void ProgramPicturesHaveTheRootsTheirLoadersCast()
        {
            string res = Path.Combine(RepoDir.Root(), "004_RalneTec", "src", "Resources");
            Assert.Equal(Wpf + "Viewbox", XDocument.Load(Path.Combine(res, "inspectionsides.xaml")).Root.Name);
            // Each logo file must be a ResourceDictionary holding a DrawingImage under the key
            // that is looked up.
            foreach (var (file, key) in new[] { ("KomfoCoilIcon.xaml", "KomfoCoilIcon"), ("KomfoLogoReport.xaml", "KomfoLogo") })
            {
                XElement root = XDocument.Load(Path.Combine(res, "Logos", file)).Root;
                Assert.Equal(Wpf + "ResourceDictionary", root.Name);
                Assert.Contains(root.Elements(Wpf + "DrawingImage"), d => (string)d.Attribute(X + "Key") == key);
            }
        }
    }
}
