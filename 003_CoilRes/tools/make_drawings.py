#!/usr/bin/env python3
"""Writes the coil sketches of 003_CoilRes/Resources (program.md 5.2): python3 003_CoilRes/tools/make_drawings.py

Each drawing is raw XAML for XamlReader.Load: a Viewbox holding the Canvas "Clip" with the outline Paths
(flange outlines carry Uid="flange") and the named TextBlocks the windows write into. One template per
family; the name only picks the connection side, the tray / drop eliminator and the header. Labels the
code names only by number (water d14-d17, freon d17-d23) are listed down the connection side, the casing
depth parts (water d10-d12, freon d10-d16) beside the side view.
"""
import os

OUT = os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", "Resources")
# Name is the runtime name property of FrameworkElement, so XamlReader.Load registers it like x:Name.
HEAD = ('<Viewbox xmlns="http://schemas.microsoft.com/winfx/2006/xaml/presentation">\n'
        '<Canvas Name="Clip" Width="{w}" Height="{h}">\n')
STROKE = "SteelBlue"
TW = 28  # assumed label width for right- and centre-anchored labels


class Sketch:
    """Collects outline, flange and dimension paths and labels; mirror=True flips the front view (x <= 440)."""

    def __init__(self, mirror=False):
        self.mirror = mirror
        self.outline, self.flange, self.dims, self.labels = [], [], [], []

    def x(self, x):
        return 440 - x if self.mirror and x <= 440 else x

    def rect(self, x0, y0, x1, y1, to=None):
        a, b = sorted((self.x(x0), self.x(x1)))
        (self.outline if to is None else to).append("M%g,%gH%gV%gH%gZ" % (a, y0, b, y1, a))

    def line(self, x0, y0, x1, y1):
        self.outline.append("M%g,%gL%g,%g" % (self.x(x0), y0, self.x(x1), y1))

    def hdim(self, x0, x1, y):
        a, b = sorted((self.x(x0), self.x(x1)))
        self.dims.append("M%g %gH%g" % (a, y, b))

    def vdim(self, x, y0, y1):
        x = self.x(x)
        self.dims.append("M%g %gV%g" % (x, y0, y1))

    def label(self, name, x, y, anchor="l"):
        if self.mirror and x <= 440:
            x, anchor = 440 - x, {"l": "r", "r": "l", "c": "c"}[anchor]
        left = x - {"l": 0, "r": TW, "c": TW / 2}[anchor]
        self.labels.append('<TextBlock Name="%s" Canvas.Left="%d" Canvas.Top="%d"/>' % (name, left, y))

    def column(self, names, x, y):
        """Labels stacked one per line; used for the values whose place on the drawing the code does not tell."""
        if self.mirror and x <= 440:
            x = 440 - x - TW
        self.labels.append('<StackPanel Canvas.Left="%d" Canvas.Top="%d">%s</StackPanel>' % (
            x, y, "".join('<TextBlock Name="%s"/>' % n for n in names)))

    def xaml(self, w, h, text=()):
        parts = [HEAD.format(w=w, h=h)]
        parts.append('<Path Stroke="%s" Data="%s"/>\n' % (STROKE, "".join(self.outline)))
        if self.flange:
            parts.append('<Path Uid="flange" Stroke="%s" Data="%s"/>\n' % (STROKE, "".join(self.flange)))
        if self.dims:
            parts.append('<Path Stroke="Gray" Data="%s"/>\n' % "".join(self.dims))
        parts.extend(t + "\n" for t in text)
        parts.extend(t + "\n" for t in self.labels)
        parts.append("</Canvas>\n</Viewbox>\n")
        return "".join(parts)


def coil(side, header, tray, L):
    """Front view (casing 120..320 x 60..250) and side view (depth 450..530) of a coil.

    side: "r" connections on the right seen in the air direction (IS1), "l" on the left (IS2), "t" on top (IS5).
    header: False for one circuit (stubs straight from the coil). tray: "cxx", "cwt" or "cde".
    L maps the places to the family's label names; "drain" and "de" (the drop-eliminator caption, shown on
    the cde drawings only) are water labels.
    """
    s = Sketch(mirror=(side == "l"))
    s.rect(120, 60, 320, 250)   # casing
    s.rect(130, 72, 310, 238)   # finned block
    if side == "t":
        if header:
            s.rect(140, 44, 300, 52)
        for x in (150, 290):
            s.line(x, 44 if header else 60, x, 18)
        s.vdim(316, 52, 60)
        s.vdim(316, 18, 44)
        s.label(L["to_header"], 320, 46)
        s.label(L["conn"], 320, 24)
    else:
        if header:
            s.rect(330, 80, 338, 230)
        for y in (95, 215):
            s.line(338 if header else 320, y, 365, y)
        s.hdim(320, 330, 66)
        s.hdim(338, 365, 244)
        s.label(L["to_header"], 320, 50)
        s.label(L["conn"], 340, 248)
    s.vdim(50, 60, 250)
    s.label(L["height"], 46, 148, "r")
    s.vdim(100, 72, 238)
    s.label(L["finned_height"], 96, 148, "r")
    s.vdim(112, 60, 72)
    s.label(L["top_flange"], 108, 50, "r")
    s.vdim(112, 238, 250)
    s.label(L["bottom_flange"], 108, 240, "r")
    s.hdim(120, 130, 40)
    s.label(L["side_flange"], 120, 24)
    s.hdim(130, 310, 272)
    s.label(L["finned_length"], 220, 274, "c")
    s.hdim(120, 320, 296)
    s.label(L["length"], 220, 298, "c")
    if tray != "cxx":
        s.rect(120, 250, 320, 258)  # condensate tray with its drain nozzle
        s.rect(136, 258, 144, 266)
    if L.get("drain"):
        s.label(L["drain"], 148, 256)
    s.column(L["chain"], 384, 90)
    # side view: casing depth, flange lips at both faces, drop eliminator behind the coil
    s.rect(450, 60, 530, 250)
    s.rect(442, 60, 450, 250, s.flange)
    s.rect(530, 60, 538, 250, s.flange)
    s.hdim(450, 530, 40)
    s.label(L["depth"], 490, 24, "c")
    s.hdim(442, 538, 272)
    s.label("dFlanges", 490, 274, "c")
    s.column(L["depths"] + ["id"], 580, 90)
    if tray == "cde":
        s.rect(552, 72, 568, 238)
        if L.get("de"):
            s.label(L["de"], 470, 4)
    return s.xaml(620, 320)


WATER = dict(length="d1", bottom_flange="d2", top_flange="d2_2", height="d3", finned_height="d4", drain="d5",
             conn="d6", side_flange="d7", finned_length="d8", to_header="d9", depths=["d10", "d11", "d12"],
             depth="d13", chain=["d14", "d14_14", "d15", "d16", "d17"], de="DE")
FREON = dict(length="d1", bottom_flange="d2", top_flange="d2_2", height="d3", finned_height="d4",
             finned_length="d5", to_header="d6", side_flange="d7", depth="d8", conn="d9",
             depths=["d%d" % i for i in range(10, 17)], chain=["d%d" % i for i in range(17, 24)])
CONDENSER = dict(FREON, chain=["d%d" % i for i in range(17, 22)])
SIDES = {"is1": "r", "is2": "l", "is5": "t"}
STEPS = ["1step-rc", "2steps-il", "2steps-fc", "3steps-il", "4steps-mc", "6steps-mc"]


def coil_drawings():
    out = {}
    for m in ["m1", "m2", "m3", "m4", "m5"]:
        # water: the freeze sensor, IS5 and the tray / drop eliminator only on plain M1
        for fs in (["fs", "xx"] if m == "m1" else ["xx"]):
            for tray in (["cxx", "cwt", "cde"] if m == "m1" and fs == "xx" else ["cxx"]):
                sides = ["is1", "is2", "is5"] if m == "m1" and fs == "xx" and tray == "cxx" else ["is1", "is2"]
                for cir in ["1cir", "xcir"]:
                    for isd in sides:
                        out["h2o-%s-%s-%s-%s-1h-%s" % (m, fs, tray, cir, isd)] = \
                            coil(SIDES[isd], cir == "xcir", tray, WATER)
        for st in STEPS:
            for isd in ["is1", "is2"]:
                for tray in (["cxx", "cwt", "cde"] if m == "m1" else ["cxx"]):
                    out["dx-%s-%s-%s-%s" % (m, tray, st, isd)] = coil(SIDES[isd], True, tray, FREON)
                out["cd-%s-%s-%s" % (m, st, isd)] = coil(SIDES[isd], True, "cxx", CONDENSER)
    return out


def product(round_duct, side, headers):
    """Catalogue duct coil: front view (B x H body, duct opening) and side view (L over the spigots, L1 body)."""
    s = Sketch()
    s.rect(90, 60, 250, 240)
    if round_duct:
        s.outline.append("M120,150A50,50 0 1 1 220,150A50,50 0 1 1 120,150Z")
        s.label("D", 170, 144, "c")
    else:
        s.rect(110, 100, 230, 200)
        s.label("b_h", 170, 144, "c")
    for i in range(headers):  # connection stubs on the inspection side
        for y in (80 + 60 * i, 100 + 60 * i):
            s.line(250, y, 270, y) if side == "r" else s.line(90, y, 70, y)
    s.vdim(40, 60, 240)
    s.label("H", 36, 144, "r")
    s.hdim(90, 250, 262)
    s.label("B", 170, 264, "c")
    s.rect(320, 60, 480, 240)
    s.rect(290, 110, 320, 190)
    s.rect(480, 110, 510, 190)
    s.hdim(320, 480, 262)
    s.label("L1", 400, 264, "c")
    s.hdim(290, 510, 286)
    s.label("L", 400, 288, "c")
    return s.xaml(540, 310)


def product_drawings():
    out = {"DH": product(True, None, 0), "DHCW": product(True, "r", 1),
           "SVK": product(False, "r", 1), "SVK-1C": product(False, "r", 1)}
    for isd, side in (("is1", "r"), ("is2", "l")):
        out["DCW-" + isd] = product(False, side, 1)
        out["DCF-" + isd] = product(False, side, 1)
        out["DCF-%s-2H" % isd] = product(False, side, 2)
        out["DCF-%s-3H" % isd] = product(False, side, 3)
    return out


def pump(items, coil_right=False):
    """Pump unit: a supply and a return pipe from the coil, numbered marks 1..items, legend d0..d<items>."""
    s = Sketch()
    x0, x1 = (20, 250) if coil_right else (50, 280)
    s.rect(250 if coil_right else 20, 40, 280 if coil_right else 50, 200)
    s.line(x0, 70, x1, 70)
    s.line(x0, 170, x1, 170)
    marks = []
    for i in range(1, items + 1):
        x = 70 + 160 * ((i - 1) // 2) / max(1, (items - 1) // 2)
        y = 70 if i % 2 else 170
        s.rect(x - 6, y - 6, x + 6, y + 6)
        marks.append('<TextBlock Canvas.Left="%g" Canvas.Top="%g" Text="%d"/>' % (x - 4, y - 24, i))
    s.column(["d%d" % i for i in range(items + 1)], 310, 10)
    return s.xaml(500, max(240, 30 + 16 * items), marks)


def pump_drawings():
    return {"ppu2way": pump(5), "ppu3way": pump(9), "ppu_minikit_r": pump(7), "ppu_minikit_l": pump(7, True),
            "LCHX3": pump(10), "LCHXF": pump(12)}


def main():
    os.makedirs(OUT, exist_ok=True)
    drawings = {}
    for part in (coil_drawings(), product_drawings(), pump_drawings()):
        drawings.update(part)
    for name, text in sorted(drawings.items()):
        with open(os.path.join(OUT, name + ".xaml"), "w", encoding="utf-8", newline="\n") as f:
            f.write(text)
    print("%d drawings in %s" % (len(drawings), os.path.normpath(OUT)))


if __name__ == "__main__":
    main()
