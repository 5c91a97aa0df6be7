// Stand-in for PdfSharp.Xps.XpsModel.XpsDocument of the PdfSharp.Xps converter (not served): opens an XPS package
// (a zip of parts) and lists, per fixed document of its fixed document sequence, the part names of its fixed pages.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace PdfSharp.Xps.XpsModel
{
    public class XpsDocument
    {
        const string FixedRepresentation = "http://schemas.microsoft.com/xps/2005/06/fixedrepresentation";

        ZipArchive zip;
        readonly Dictionary<string, byte[]> parts = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Page part names of each fixed document, in sequence order.</summary>
        internal List<List<string>> Documents { get; } = new List<List<string>>();

        XpsDocument() { }

        public static XpsDocument Open(Stream stream)
        {
            XpsDocument doc = new XpsDocument();
            if (stream.CanSeek)
                stream.Position = 0;
            doc.zip = new ZipArchive(stream, ZipArchiveMode.Read, true);
            doc.ReadParts();
            doc.ReadStructure();
            return doc;
        }

        public void Close()
        {
            if (zip != null)
                zip.Dispose();
            zip = null;
        }

        /// <summary>Reads every zip entry as a part; interleaved parts ("[n].piece", "[n].last.piece") are joined.</summary>
        void ReadParts()
        {
            var pieces = new SortedDictionary<string, SortedDictionary<int, byte[]>>(StringComparer.OrdinalIgnoreCase);
            foreach (ZipArchiveEntry entry in zip.Entries)
            {
                if (entry.FullName.EndsWith("/"))
                    continue;
                byte[] data;
                using (Stream s = entry.Open())
                using (MemoryStream ms = new MemoryStream())
                {
                    s.CopyTo(ms);
                    data = ms.ToArray();
                }
                string name = "/" + Uri.UnescapeDataString(entry.FullName);
                string last = name.Substring(name.LastIndexOf('/') + 1);
                if (last.StartsWith("[") && last.EndsWith(".piece"))
                {
                    string partName = name.Substring(0, name.LastIndexOf('/'));
                    int index = int.Parse(last.Substring(1, last.IndexOf(']') - 1));
                    if (!pieces.ContainsKey(partName))
                        pieces[partName] = new SortedDictionary<int, byte[]>();
                    pieces[partName][index] = data;
                }
                else
                    parts[name] = data;
            }
            foreach (var p in pieces)
                parts[p.Key] = p.Value.Values.SelectMany(b => b).ToArray();
        }

        void ReadStructure()
        {
            XElement rels = LoadXml("/_rels/.rels");
            string seqTarget = rels.Elements().Where(r => (string)r.Attribute("Type") == FixedRepresentation)
                                   .Select(r => (string)r.Attribute("Target")).First();
            string seqName = ResolveUri("/", seqTarget);
            foreach (XElement docRef in LoadXml(seqName).Elements().Where(e => e.Name.LocalName == "DocumentReference"))
            {
                string docName = ResolveUri(seqName, (string)docRef.Attribute("Source"));
                Documents.Add(LoadXml(docName).Elements().Where(e => e.Name.LocalName == "PageContent")
                                              .Select(pc => ResolveUri(docName, (string)pc.Attribute("Source"))).ToList());
            }
        }

        /// <summary>The bytes of a part, or null when the package has no such part.</summary>
        internal byte[] GetPart(string partName)
        {
            byte[] data;
            return parts.TryGetValue(partName, out data) ? data : null;
        }

        internal XElement LoadXml(string partName)
        {
            using (MemoryStream ms = new MemoryStream(GetPart(partName)))
                return XDocument.Load(ms).Root;
        }

        /// <summary>Resolves a part reference (absolute or relative to the referring part) to a part name.</summary>
        internal static string ResolveUri(string baseName, string reference)
        {
            Uri resolved = new Uri(new Uri("http://package" + baseName), reference);
            return Uri.UnescapeDataString(resolved.AbsolutePath);
        }
    }
}
