// Part of the stand-in for the PdfSharp.Xps converter (not served): hands the fonts embedded in an XPS package
// (obfuscated .odttf parts, ECMA-388 §9.1.7.3) to PDFsharp, which embeds them in the PDF.
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Fonts;

namespace PdfSharp.Xps
{
    internal class FontResolver : IFontResolver
    {
        static readonly FontResolver instance = new FontResolver();
        readonly Dictionary<string, byte[]> fonts = new Dictionary<string, byte[]>();

        /// <summary>Registers the font part and returns the family name to give XFont; null when it cannot be read.</summary>
        public static string Register(XpsModel.XpsDocument xps, string partName)
        {
            byte[] data = xps.GetPart(partName);
            if (data == null)
                return null;
            data = (byte[])data.Clone();
            if (partName.EndsWith(".odttf", StringComparison.OrdinalIgnoreCase))
            {
                Guid guid;
                if (!Guid.TryParse(Path.GetFileNameWithoutExtension(partName), out guid))
                    return null;
                string hex = guid.ToString("N");
                byte[] key = new byte[16];
                for (int i = 0; i < 16; i++)
                    key[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
                for (int i = 0; i < 32 && i < data.Length; i++)
                    data[i] ^= key[15 - i % 16];
            }
            uint hash = 2166136261;
            foreach (byte b in data)
                hash = (hash ^ b) * 16777619;
            string name = "xps" + hash.ToString("x8") + data.Length;
            lock (instance.fonts)
            {
                instance.fonts[name] = data;
                if (GlobalFontSettings.FontResolver != instance)
                    GlobalFontSettings.FontResolver = instance;
            }
            return name;
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            lock (fonts)
                return fonts.ContainsKey(familyName) ? new FontResolverInfo(familyName) : null;
        }

        public byte[] GetFont(string faceName)
        {
            lock (fonts)
                return fonts[faceName];
        }
    }
}
