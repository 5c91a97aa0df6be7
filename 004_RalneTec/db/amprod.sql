-- Product database amprod (program.md §6.4), read by the Dorlania product window (DorlaniaProduct*.cs).
-- Build the SQLite file beside the program from this text:
--   rm -f 004_RalneTec/amprod && python3 -c "import sqlite3; c = sqlite3.connect('004_RalneTec/amprod'); c.executescript(open('004_RalneTec/db/amprod.sql', encoding='utf-8').read()); c.commit()"
-- Declared types follow the code's casts: INT comes back as Int32 ((int) casts, the steps enum), REAL as Double,
-- TEXT as String. INTEGER would come back as Int64 and break the (int) casts.
--
-- ProductData: one row per model; coilgroup is the text of a productGroup item, the other columns are the preset
-- conditions the window shows (air flow m³/h, air °C and %, fluid °C). DX groups (DCF, VERSO DX) also carry fluid
-- temperatures: the window parses and checks them for every group.
-- nomenclatureDX (DCF, VERSO DX) and nomenclature (the water groups): the geometry, keyed by ProductData.ID.
--   rows; circuits (DX: per refrigerant step, ';'-separated; water: the number); steps = RefrigerantStepsConfiguration
--   (0 one step, 2 two steps with top and bottom headers, 3 three steps interlaced); coiltype = CoilType (0 M1,
--   1 M1 with condensate tray); geom = GeometryType (0 G1: 1/2" tubes, 30 mm tube pitch); finpitch in 0.1 mm;
--   height, length = finned height (a multiple of 30 mm) and finned length, mm; flange, connectionLength, depth, mm.
--   DX: inlets, outlets = distributor inlet and suction header per step, mm; distributors per step
--   "<type>-<distributors>-<outlets>×<tube inch>"; intletsize = water connection, inch; freezsen = freeze sensor 0/1.
-- Model names: DH/DHCW-<round duct ø>, SVK/DCW/CW-<b×h duct>-<rows>, DCF-<kW>-<size>-<steps>.

CREATE TABLE ProductData (
    ID INT PRIMARY KEY,
    name TEXT NOT NULL,
    coilgroup TEXT NOT NULL,
    flow REAL,
    airintemp REAL,
    airinrh REAL,
    airouttemp REAL,
    waterintemp REAL,
    waterouttemp REAL
);

CREATE TABLE nomenclatureDX (
    ID INT PRIMARY KEY,
    rows INT,
    circuits TEXT,
    inlets TEXT,
    outlets TEXT,
    distributors TEXT,
    steps INT,
    coiltype INT,
    geom INT,
    finpitch INT,
    height INT,
    length INT,
    flange INT,
    connectionLength INT,
    depth INT
);

CREATE TABLE nomenclature (
    ID INT PRIMARY KEY,
    rows INT,
    circuits INT,
    intletsize REAL,
    freezsen INT,
    coiltype INT,
    geom INT,
    finpitch INT,
    height INT,
    length INT,
    flange INT,
    connectionLength INT,
    depth INT
);

-- DH: round-duct water heaters of the heat recovery system (heating: air below the fluid inlet).
INSERT INTO ProductData VALUES (1, 'DH-160', 'DH', 250, -10, 85, 18, 60, 40);
INSERT INTO ProductData VALUES (2, 'DH-200', 'DH', 400, -10, 85, 18, 60, 40);
INSERT INTO ProductData VALUES (3, 'DH-250', 'DH', 600, -10, 85, 18, 60, 40);
INSERT INTO ProductData VALUES (4, 'DH-315', 'DH', 1000, -10, 85, 18, 60, 40);
INSERT INTO nomenclature VALUES (1, 2, 1, 0.5, 1, 0, 0, 20, 180, 210, 30, 100, 120);
INSERT INTO nomenclature VALUES (2, 2, 1, 0.5, 1, 0, 0, 20, 210, 240, 30, 100, 120);
INSERT INTO nomenclature VALUES (3, 2, 2, 0.5, 1, 0, 0, 20, 270, 300, 30, 100, 120);
INSERT INTO nomenclature VALUES (4, 2, 2, 0.5, 1, 0, 0, 20, 330, 420, 30, 100, 120);

-- SVK: rectangular-duct coolers of indirect evaporative cooling (cooling water 18/22 °C).
INSERT INTO ProductData VALUES (11, 'SVK-400×200-2', 'SVK', 500, 30, 40, 25, 18, 22);
INSERT INTO ProductData VALUES (12, 'SVK-500×250-3', 'SVK', 800, 30, 40, 24, 18, 22);
INSERT INTO ProductData VALUES (13, 'SVK-600×300-3', 'SVK', 1200, 30, 40, 24, 18, 22);
INSERT INTO ProductData VALUES (14, 'SVK-700×400-4', 'SVK', 1800, 30, 40, 24, 18, 22);
INSERT INTO nomenclature VALUES (11, 2, 1, 0.5, 0, 0, 0, 25, 180, 400, 30, 100, 120);
INSERT INTO nomenclature VALUES (12, 3, 2, 0.5, 0, 0, 0, 25, 240, 500, 30, 100, 150);
INSERT INTO nomenclature VALUES (13, 3, 3, 0.75, 0, 0, 0, 25, 300, 600, 30, 100, 150);
INSERT INTO nomenclature VALUES (14, 4, 4, 0.75, 0, 0, 0, 25, 360, 700, 30, 100, 180);

-- DCW: rectangular-duct change-over coils (cooling 7/12 °C here; the heating column takes warm water).
INSERT INTO ProductData VALUES (21, 'DCW-500×250-4', 'DCW', 900, 28, 50, 17, 7, 12);
INSERT INTO ProductData VALUES (22, 'DCW-600×300-4', 'DCW', 1300, 28, 50, 17, 7, 12);
INSERT INTO ProductData VALUES (23, 'DCW-700×400-4', 'DCW', 1800, 28, 50, 17, 7, 12);
INSERT INTO ProductData VALUES (24, 'DCW-800×500-4', 'DCW', 2800, 28, 50, 17, 7, 12);
INSERT INTO nomenclature VALUES (21, 4, 4, 0.75, 0, 0, 0, 25, 240, 500, 30, 100, 180);
INSERT INTO nomenclature VALUES (22, 4, 5, 1.0, 0, 0, 0, 25, 300, 600, 30, 100, 180);
INSERT INTO nomenclature VALUES (23, 4, 8, 1.0, 0, 0, 0, 25, 360, 700, 30, 100, 180);
INSERT INTO nomenclature VALUES (24, 4, 16, 1.25, 0, 0, 0, 25, 480, 800, 30, 100, 180);

-- DCF: rectangular-duct DX coolers; the last part of the name is the number of refrigerant steps.
INSERT INTO ProductData VALUES (31, 'DCF-2,0-14-1', 'DCF', 550, 27, 50, 17, 7, 12);
INSERT INTO ProductData VALUES (32, 'DCF-3,0-20-2', 'DCF', 800, 27, 50, 17, 7, 12);
INSERT INTO ProductData VALUES (33, 'DCF-4,0-27-2', 'DCF', 1100, 27, 50, 17, 7, 12);
INSERT INTO ProductData VALUES (34, 'DCF-4,5-31-2', 'DCF', 1250, 27, 50, 17, 7, 12);
INSERT INTO ProductData VALUES (35, 'DCF-7,0-48-2', 'DCF', 1900, 27, 50, 17, 7, 12);
INSERT INTO ProductData VALUES (36, 'DCF-7,0-48-3', 'DCF', 1900, 27, 50, 17, 7, 12);
INSERT INTO nomenclatureDX VALUES (31, 4, '3', '12', '22', 'D58-1-3×1_4', 0, 0, 0, 25, 270, 270, 30, 80, 180);
INSERT INTO nomenclatureDX VALUES (32, 4, '2;2', '12;12', '22;22', 'D58-1-2×1_4;D58-1-2×1_4', 2, 0, 0, 25, 360, 300, 30, 80, 180);
INSERT INTO nomenclatureDX VALUES (33, 4, '2;2', '12;12', '22;22', 'D58-1-2×1_4;D58-1-2×1_4', 2, 0, 0, 25, 360, 420, 30, 80, 180);
INSERT INTO nomenclatureDX VALUES (34, 4, '2;2', '12;12', '22;22', 'D58-1-2×1_4;D58-1-2×1_4', 2, 0, 0, 25, 390, 450, 30, 80, 180);
INSERT INTO nomenclatureDX VALUES (35, 4, '4;4', '16;16', '28;28', 'D58-1-4×1_4;D58-1-4×1_4', 2, 0, 0, 25, 480, 540, 30, 80, 180);
INSERT INTO nomenclatureDX VALUES (36, 4, '2;2;2', '12;12;12', '22;22;22', 'D58-1-2×1_4;D58-1-2×1_4;D58-1-2×1_4', 3, 0, 0, 25, 450, 580, 30, 80, 180);

-- DHCW: round-duct change-over coils of the heat recovery system.
INSERT INTO ProductData VALUES (41, 'DHCW-250', 'DHCW', 600, 28, 50, 18, 7, 12);
INSERT INTO ProductData VALUES (42, 'DHCW-315', 'DHCW', 1000, 28, 50, 18, 7, 12);
INSERT INTO ProductData VALUES (43, 'DHCW-400', 'DHCW', 1500, 28, 50, 18, 7, 12);
INSERT INTO nomenclature VALUES (41, 3, 3, 0.5, 0, 0, 0, 25, 270, 300, 30, 100, 150);
INSERT INTO nomenclature VALUES (42, 3, 3, 0.75, 0, 0, 0, 25, 330, 420, 30, 100, 150);
INSERT INTO nomenclature VALUES (43, 4, 7, 0.75, 0, 0, 0, 25, 420, 480, 30, 100, 180);

-- CW: chilled-water cooling coils with condensate tray.
INSERT INTO ProductData VALUES (51, 'CW-600×300-4', 'CW', 1300, 28, 50, 16, 7, 12);
INSERT INTO ProductData VALUES (52, 'CW-800×400-6', 'CW', 2200, 28, 50, 16, 7, 12);
INSERT INTO ProductData VALUES (53, 'CW-1000×500-6', 'CW', 3500, 28, 50, 16, 7, 12);
INSERT INTO nomenclature VALUES (51, 4, 5, 1.0, 0, 1, 0, 25, 300, 600, 40, 100, 180);
INSERT INTO nomenclature VALUES (52, 6, 13, 1.25, 0, 1, 0, 25, 390, 800, 40, 100, 230);
INSERT INTO nomenclature VALUES (53, 6, 16, 1.5, 0, 1, 0, 25, 480, 1000, 40, 100, 230);

-- VERSO CW: chilled-water cooling coils of the VERSO air handling units, with condensate tray.
INSERT INTO ProductData VALUES (61, 'VERSO CW 06', 'VERSO CW', 2600, 28, 50, 16, 7, 12);
INSERT INTO ProductData VALUES (62, 'VERSO CW 10', 'VERSO CW', 4300, 28, 50, 16, 7, 12);
INSERT INTO ProductData VALUES (63, 'VERSO CW 15', 'VERSO CW', 6400, 28, 50, 16, 7, 12);
INSERT INTO nomenclature VALUES (61, 4, 10, 1.25, 0, 1, 0, 25, 450, 800, 40, 100, 180);
INSERT INTO nomenclature VALUES (62, 4, 20, 1.5, 0, 1, 0, 25, 600, 1000, 40, 100, 180);
INSERT INTO nomenclature VALUES (63, 6, 23, 2.0, 0, 1, 0, 25, 690, 1300, 40, 100, 230);

-- VERSO DX: DX cooling coils of the VERSO air handling units, with condensate tray.
INSERT INTO ProductData VALUES (71, 'VERSO DX 06', 'VERSO DX', 2600, 28, 50, 16, 7, 12);
INSERT INTO ProductData VALUES (72, 'VERSO DX 10', 'VERSO DX', 4300, 28, 50, 16, 7, 12);
INSERT INTO ProductData VALUES (73, 'VERSO DX 15', 'VERSO DX', 6400, 28, 50, 16, 7, 12);
INSERT INTO nomenclatureDX VALUES (71, 4, '6', '16', '28', 'D58-1-6×1_4', 0, 1, 0, 25, 450, 800, 40, 80, 180);
INSERT INTO nomenclatureDX VALUES (72, 4, '10', '16', '35', 'D58-1-10×1_4', 0, 1, 0, 25, 600, 1000, 40, 80, 180);
INSERT INTO nomenclatureDX VALUES (73, 4, '6;6', '16;16', '28;28', 'D58-1-6×1_4;D58-1-6×1_4', 2, 1, 0, 25, 720, 1250, 40, 80, 180);
