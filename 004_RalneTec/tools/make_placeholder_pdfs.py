#!/usr/bin/env python3
"""Writes the placeholder documents the program opens: python3 004_RalneTec/tools/make_placeholder_pdfs.py

The maker's and vendors' documents do not ship; each stands in as a one-page PDF carrying its title:
manual.pdf (every Help button) beside the program, the pump unit manuals, installation guides, actuator
and valve sheets under Resources/ (PPUWindow.xaml.cs, ppu_lchx.xaml.cs).
"""
import os

ROOT = os.path.join(os.path.dirname(os.path.abspath(__file__)), "..")
LANGS = ["LT", "RU", "FR", "FI", "LV", "DE", "UK", "EN"]
DOCS = {"manual.pdf": "AlmeTix manual"}
DOCS.update({"Resources/PPU_manual_%s.pdf" % l: "PPU pump unit manual (%s)" % l for l in LANGS})
DOCS.update({"Resources/PPU-LCHX_installation_%s.pdf" % l: "PPU-LCHX installation guide (%s)" % l for l in LANGS})
DOCS.update({"Resources/SAX.pdf": "SAX actuator data sheet",
             "Resources/Siemens_actuators.pdf": "Siemens actuators data sheet",
             "Resources/VVP47_0.25_2.5.pdf": "VVP47 valve data sheet, Kvs 0.25-2.5",
             "Resources/VVP45_4.0_10.pdf": "VVP45 valve data sheet, Kvs 4.0-10",
             "Resources/VVG41.pdf": "VVG41 valve data sheet"})


def pdf(title):
    """One A4 page with the title in Helvetica; the xref table holds the byte offset of each object."""
    text = "BT /F1 18 Tf 72 760 Td (%s) Tj ET" % title
    objs = ["<</Type/Catalog/Pages 2 0 R>>",
            "<</Type/Pages/Kids[3 0 R]/Count 1>>",
            "<</Type/Page/Parent 2 0 R/MediaBox[0 0 595 842]/Resources<</Font<</F1 4 0 R>>>>/Contents 5 0 R>>",
            "<</Type/Font/Subtype/Type1/BaseFont/Helvetica>>",
            "<</Length %d>>\nstream\n%s\nendstream" % (len(text), text)]
    out, offsets = "%PDF-1.4\n", []
    for i, o in enumerate(objs, 1):
        offsets.append(len(out))
        out += "%d 0 obj\n%s\nendobj\n" % (i, o)
    xref = len(out)
    out += "xref\n0 %d\n0000000000 65535 f \n" % (len(objs) + 1)
    out += "".join("%010d 00000 n \n" % n for n in offsets)
    out += "trailer\n<</Size %d/Root 1 0 R>>\nstartxref\n%d\n%%%%EOF\n" % (len(objs) + 1, xref)
    return out.encode("ascii")


for name, title in DOCS.items():
    path = os.path.join(ROOT, name)
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with open(path, "wb") as f:
        f.write(pdf(title))
