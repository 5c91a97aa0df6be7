-- Standard circuitings database CircSol (program.md §6.5), read by GlobVar.circuitingExists.
-- Build the SQLite file beside the program from this text:
--   python3 -c "import sqlite3; c = sqlite3.connect('004_RalneTec/CircSol'); c.executescript(open('004_RalneTec/db/CircSol.sql').read()); c.commit()"
-- CircName is "<rows>R<tubes per height>T<circuits>C", e.g. 4R20T5C.
CREATE TABLE CircuitsToExport (
    CircName TEXT NOT NULL PRIMARY KEY
);

INSERT INTO CircuitsToExport (CircName) VALUES ('1R10T1C');
INSERT INTO CircuitsToExport (CircName) VALUES ('2R10T2C');
INSERT INTO CircuitsToExport (CircName) VALUES ('2R20T4C');
INSERT INTO CircuitsToExport (CircName) VALUES ('4R20T5C');
INSERT INTO CircuitsToExport (CircName) VALUES ('4R20T8C');
INSERT INTO CircuitsToExport (CircName) VALUES ('6R24T8C');
