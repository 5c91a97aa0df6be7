/*
 * Searches depth-first for the water circuit layout of a coil tube grid that gives the largest sum
 * of per-move rates; only inspection side 0 builds a grid and runs a search. The constructor marks
 * a checkerboard of usable cells and seeds circuit 1 at the top cell of the last row. Solve calls
 * SolveIS1, which asks GalimiEjimaiIS1 for the allowed moves, applies each one to a copy of the
 * matrix through AtliktiEjima, and recurses. When a circuit reaches its tube count, NaujasKonturas
 * starts the next circuit at the highest free cell of the last two rows, unless TarpinesMatricos
 * already holds a state with the same boundary and at least as large a sum. A complete layout
 * replaces the stored best in GerosNaujosMatricos only when its sum is larger, and Solve then
 * copies that best into GerosMatricos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CalcCoil;
using CalcCoil.States;

namespace CircuitsSolver
{
    /// <summary>
    /// Struktūra, skirta saugoti aušintuvo vamzdelio padėtį, jo grandies numerį ir vamzdelio numerį grandyje.
    /// </summary>
    [Serializable]
    public struct CoilTube {
        /// <summary>
        /// Aušintuvo vamzdelio eilės indeksas.
        /// </summary>
        public int x;
        /// <summary>
        /// Aušintuvo vamzdelio padėties aukštyje indeksas.
        /// </summary>
        public int y;
        /// <summary>
        /// Aušintuvo vamzdelio grandies numeris.
        /// </summary>
        public int c;
        /// <summary>
        /// Aušintuvo vamzdelio numeris grandyje.
        /// </summary>
        public int p;
    }

    /// <summary>
    /// Struktūra, skirta saugoti aušintuvo vandens kanalų matricą ir matricos efektyvumą.
    /// </summary>
    public struct CoilMatrix
    {
        /// <summary>
        /// Aušintuvo vandens kanalų matrica.
        /// </summary>
        public CoilTube[,] Matrix;
        /// <summary>
        /// Aušintuvo vandens kanalų matricos efektyvumas.
        /// </summary>
        public List<double> TotalCounterRate;
    }

    /// <summary>
    /// Klasė, skirta aušintuvo aukštojo ir žemojo slėgio pusės grandžių skaičiams apskaičiuoti.
    /// </summary>
    public class CircSolver
    {
        /// <summary>
        /// Tikrinamos matricos.
        /// </summary>
        public List<CoilTube[,]> GerosMatricos = new List<CoilTube[,]>();
        /// <summary>
        /// Geriausios galimos, kol kas apskaičiuotos matricos.
        /// </summary>
        public List<CoilMatrix> GerosNaujosMatricos = new List<CoilMatrix>();
        /// <summary>
        /// Tarpinės matricos, sukurtos tikrinamiems kontūrams.
        /// </summary>
        public List<CoilMatrix> TarpinesMatricos = new List<CoilMatrix>();
        /// <summary>
        /// Aušintuvo vandens kanalų matrica sukonstruoja atginus.
        /// </summary>
        public CoilMatrix naujamatrica;
        /// <summary>
        /// Testavimui.
        /// </summary>
        public static CoilMatrix testmatrica;
        /// <summary>
        /// Aušintuvo vandens kanalų pradinė matrica.
        /// </summary>
        public CoilMatrix KoiloMatrica;
        /// <summary>
        /// Aušintuvo vandens kanalų eilučių skaičius.
        /// </summary>
        public int RowsNumber { get; private set; }
        /// <summary>
        /// Vamzdelių aukštyje skaičius.
        /// </summary>
        public int TubesPerHeight { get; private set; }
        /// <summary>
        /// Grandžių skaičius.
        /// </summary>
        public int TotalCircuits { get; private set; }
        /// <summary>
        /// Apžiūros pusė.
        /// </summary>
        public int InspectionSide { get; private set; }
        /// <summary>
        /// Vamzdelių skaičius vienoje grandyje.
        /// </summary>
        public int[] TubesPerCircuit { get; private set; }
        /// <summary>
        /// True when TubesPerCircuit has more than one entry. Only then do the move helpers require
        /// the last tube of a circuit to land in rows 0 or 1.
        /// </summary>
        private readonly bool hasCollector;
        /// <summary>
        /// Stored by Solve so that every recursive SolveIS1 level can stop early. A cancelled
        /// search keeps whatever best layout was found so far, and Solve still copies it into
        /// GerosMatricos.
        /// </summary>
        private System.Threading.CancellationToken CancellationToken;
        /// <summary>
        /// Number of free cells in rows 0 and 1. GalimiEjimaiIS1 recomputes it on every call before
        /// the move helpers read it, so the helpers see the count for the current matrix.
        /// </summary>
        private int freeOutletsCount;

        /// <summary>
        /// Klasės konstruktorius.
        /// </summary>
        /// <param name="rowsNumber">Aušintuvo vandens kanalų eilučių skaičius.</param>
        /// <param name="tubesPerHeight">Vamzdelių aukštyje skaičius.</param>
        /// <param name="circuitsNumber">Grandžių skaičius.</param>
        /// <param name="inspSide">Apžiūros pusė.</param>
        public CircSolver(int rowsNumber, int tubesPerHeight, int circuitsNumber, int inspSide)
        {
            RowsNumber = rowsNumber;
            TubesPerHeight = tubesPerHeight;
            TotalCircuits = circuitsNumber;
            InspectionSide = inspSide;
            // The search reads TubesPerCircuit[c - 1] for every circuit number c up to
            // TotalCircuits, so this array must hold at least that many entries.
            TubesPerCircuit = CommonCoilCalculation.TubesPerCircuits(CommonCoilCalculation.HydraulicWaterCircuits(rowsNumber, tubesPerHeight), TotalCircuits, RowsNumber);
            hasCollector = TubesPerCircuit.Count() > 1;
            // Only inspection side 0 builds KoiloMatrica. For 1, 2 or any other value the struct
            // stays default with a null Matrix, and Solve does nothing.
            switch (InspectionSide) {
                case 0:
                    // The height axis has 2 * tubesPerHeight slots so that rows can be staggered:
                    // each row uses only every other slot.
                    KoiloMatrica = new CoilMatrix() {
                        Matrix = new CoilTube[RowsNumber, 2 * tubesPerHeight],
                        TotalCounterRate = new List<double>()
                    };
                    for (int i = 0; i < RowsNumber; i++) {
                        for (int j = 0; j < 2 * TubesPerHeight; j++) {
                            // Free slots (c = 0) follow the parity of x + y, chosen so that the
                            // top slot of the last row is always free: for an even RowsNumber that
                            // cell has an even index sum, for an odd one an odd sum. Example: 2
                            // rows and 2 tubes per height give a 2x4 grid whose free cells are
                            // (0,0), (0,2), (1,1) and (1,3).
                            if ((RowsNumber % 2) == 0) {
                                if (((i + j) % 2) == 0) {
                                    KoiloMatrica.Matrix[i, j].x = i;
                                    KoiloMatrica.Matrix[i, j].y = j;
                                    KoiloMatrica.Matrix[i, j].c = 0;
                                    KoiloMatrica.Matrix[i, j].p = 0;
                                } else {
                                    KoiloMatrica.Matrix[i, j].x = i;
                                    KoiloMatrica.Matrix[i, j].y = j;
                                    // c = -1 marks a slot that holds no tube. Every move keeps the
                                    // parity of x + y, so these slots are never visited.
                                    KoiloMatrica.Matrix[i, j].c = -1;
                                    KoiloMatrica.Matrix[i, j].p = -1;
                                }
                            } else {
                                if ((i + j) % 2 != 0) {
                                    KoiloMatrica.Matrix[i, j].x = i;
                                    KoiloMatrica.Matrix[i, j].y = j;
                                    KoiloMatrica.Matrix[i, j].c = 0;
                                    KoiloMatrica.Matrix[i, j].p = 0;
                                } else {
                                    KoiloMatrica.Matrix[i, j].x = i;
                                    KoiloMatrica.Matrix[i, j].y = j;
                                    KoiloMatrica.Matrix[i, j].c = -1;
                                    KoiloMatrica.Matrix[i, j].p = -1;
                                }
                            }
                        }
                    }
                    // Circuit 1 begins with tube 1 in this cell, and Solve starts SolveIS1 from
                    // it.
                    KoiloMatrica.Matrix[RowsNumber - 1, (2 * TubesPerHeight) - 1].c = 1;
                    KoiloMatrica.Matrix[RowsNumber - 1, (2 * TubesPerHeight) - 1].p = 1;
                    break;
                case 1:
                case 2:
                    break;
            }
        }

        /// <summary>
        /// Suskaičiuoja aušintuvo geriausią įmanomą vandens kanalų matricą.
        /// </summary>
        /// <param name="ct">Operacijos atšaukimo žymeklis.</param>
        public void Solve(CancellationToken ct = default(CancellationToken))
        {
            CancellationToken = ct;
            switch (InspectionSide) {
                case 0:
                    SolveIS1(KoiloMatrica, RowsNumber - 1, 2 * TubesPerHeight - 1);
                    // GerosNaujosMatricos holds at most one matrix, the best complete layout. It
                    // is empty when no branch placed the last tube of the last circuit, and then
                    // GerosMatricos gets nothing.
                    if (GerosNaujosMatricos.Count > 0)
                        GerosMatricos.Add(GerosNaujosMatricos[0].Matrix);
                    break;
                case 1:
                case 2:
                    break;
            }

        }

        /// <summary>
        /// Daugkartinis matricos konstravimas bei rekursija.
        /// </summary>
        /// <param name="koilomatrica">Aušintuvo vandens kanalų matrica.</param>
        /// <param name="x">Pradinės analizuojamos plokštumos eilės indeksas.</param>
        /// <param name="y">Pradinės analizuojamos plokštumos aukštyje indeksas.</param>
        private void SolveIS1(CoilMatrix koilomatrica, int x, int y)
        {
            // Cancellation is checked on entry, before each move and before recursing, so the
            // recursion unwinds without storing further results.
            if (CancellationToken.IsCancellationRequested)
                return;

            // Ejimai has five slots: slot k holds move number k + 1 when that move is allowed and
            // 0 otherwise, so zeros are skipped below.
            int[] Ejimai = GalimiEjimaiIS1(koilomatrica.Matrix, x, y);
            int[] NaujasTaskas = new int[2];

            foreach (int i in Ejimai)
            {
                if (CancellationToken.IsCancellationRequested)
                    return;
                if (i == 0) continue;
                
                // Each move works on a fresh copy: CoilTube is a struct, so Array.Copy duplicates
                // cell values and sibling branches do not see each other's moves. naujamatrica is
                // a field shared by all recursion levels. It is reassigned at the start of every
                // iteration and is read only up to that iteration's recursive call.
                naujamatrica = new CoilMatrix() {
                    Matrix = new CoilTube[RowsNumber, 2 * TubesPerHeight],
                    TotalCounterRate = new List<double>(koilomatrica.TotalCounterRate)
                };
                Array.Copy(koilomatrica.Matrix, naujamatrica.Matrix, koilomatrica.Matrix.Length);

                // Writes the next tube into the copied array, appends the move's rate to the
                // copied list and returns the new cell.
                NaujasTaskas = AtliktiEjima(naujamatrica, x, y, i);

                // The test looks at the cell being left: if it held the second-to-last tube of its
                // circuit, the tube just placed completes the circuit. Example: with
                // TubesPerCircuit[0] = 4, leaving p = 3 places p = 4 and closes circuit 1.
                if (naujamatrica.Matrix[x, y].p == TubesPerCircuit[naujamatrica.Matrix[x, y].c - 1] - 1)
                {
                    if (naujamatrica.Matrix[x, y].c == TotalCircuits)
                    {
                        // A complete layout is kept if it is the first one or has a strictly
                        // larger rate sum. Keeping it returns at once, skipping the remaining
                        // moves at this level.
                        if (GerosNaujosMatricos.Count() == 0)
                        {
                            GerosNaujosMatricos.Add(naujamatrica);
                            return;
                        }
                        else
                        {
                            // A complete layout that is not better falls through, and the loop
                            // tries the next move.
                            if (naujamatrica.TotalCounterRate.Sum() > GerosNaujosMatricos[0].TotalCounterRate.Sum())
                            {
                                GerosNaujosMatricos.Clear();
                                GerosNaujosMatricos.Add(naujamatrica);
                                return;
                            }
                        }
                    }
                    else
                    {
                        int[] SenasTaskas = new int[2];
                        // Picks the start cell of the next circuit by scanning heights from the
                        // top and, at each height, row RowsNumber - 1 before row RowsNumber - 2;
                        // the first free cell wins. Setting w = 0 and h = -1 ends both loops. If
                        // no cell is free, SenasTaskas stays (0, 0).
                        for (int h = 2 * TubesPerHeight - 1; h >= 0; h--)
                        {
                            for (int w = RowsNumber - 1; w >= Math.Max(RowsNumber - 2, 0); w--)
                            {
                                if (naujamatrica.Matrix[w, h].c == 0)
                                {
                                    SenasTaskas = new int[2] { w, h };
                                    w = 0;
                                    h = -1;
                                }
                            }
                        }
                        bool rasta = false;
                        bool pasalinta = false;
                        int grandis = naujamatrica.Matrix[NaujasTaskas[0], NaujasTaskas[1]].c;
                        // Number of moves made through circuits 1..grandis, since a circuit of n
                        // tubes takes n - 1 moves. Example: TubesPerCircuit {4, 4, 3} and grandis
                        // 2 give 8 - 2 = 6.
                        int ejimuSkaicius = TubesPerCircuit.Take(grandis).Sum() - grandis;
                        double suma = naujamatrica.TotalCounterRate.Sum();
                        // An entry matches when the same circuit ends in the same cell with the
                        // same tube number and the next circuit starts at SenasTaskas. A match
                        // with a sum at least as large prunes this branch. A weaker match is
                        // replaced and the search continues, and with no match a new entry is
                        // added.
                        foreach (CoilMatrix matrica in TarpinesMatricos)
                        {
                            if (matrica.Matrix[NaujasTaskas[0], NaujasTaskas[1]].c == grandis
                                && matrica.Matrix[NaujasTaskas[0], NaujasTaskas[1]].p == naujamatrica.Matrix[NaujasTaskas[0], NaujasTaskas[1]].p
                                && matrica.Matrix[SenasTaskas[0], SenasTaskas[1]].c == grandis + 1
                                && matrica.Matrix[SenasTaskas[0], SenasTaskas[1]].p == 1)
                            {
                                rasta = true;
                                // A stored list keeps the length it had when stored, so
                                // Take(ejimuSkaicius) sums its moves through the same circuit and
                                // both sums cover the same number of moves.
                                if (suma > matrica.TotalCounterRate.Take(ejimuSkaicius).Sum())
                                {
                                    pasalinta = true;
                                    // The break right after Remove stops the foreach before it
                                    // would enumerate the changed list.
                                    TarpinesMatricos.Remove(matrica);
                                }
                                break;
                            }
                        }
                        if (!rasta || pasalinta)
                        {
                            // The matrix is stored before NaujasKonturas writes the first tube of
                            // the next circuit into the same array, so the stored entry carries
                            // the start cell that the match test above checks. Later moves work on
                            // copies and leave this entry unchanged.
                            TarpinesMatricos.Add(naujamatrica);
                            NaujasKonturas(NaujasTaskas, naujamatrica, SenasTaskas);
                        }
                    }
                }
                else
                {
                    if (CancellationToken.IsCancellationRequested)
                        return;
                    // The circuit is not full yet, so the walk continues from the new cell.
                    SolveIS1(naujamatrica, NaujasTaskas[0], NaujasTaskas[1]);
                }
            }
        }

        /// <summary>
        /// Sukuria naują tarpinę vandens kanalų matricą, suskaičiuoja jos efektyvumo charakteristiką.
        /// </summary>
        /// <param name="seniTaskai">Senasis taškas.</param>
        /// <param name="naujamatrica">Aušintuvo vandens kanalų matrica.</param>
        /// <param name="naujitaskai">Naujasis taškas.</param>
        private void NaujasKonturas(int[] seniTaskai, CoilMatrix naujamatrica, int[] naujitaskai)
        {
            // SolveIS1 passes the end of the finished circuit as seniTaskai and the chosen start
            // cell as naujitaskai. The start cell therefore gets the next circuit number and tube
            // number 1.
            naujamatrica.Matrix[naujitaskai[0], naujitaskai[1]].c = naujamatrica.Matrix[seniTaskai[0], seniTaskai[1]].c + 1;
            naujamatrica.Matrix[naujitaskai[0], naujitaskai[1]].p = 1;
            SolveIS1(naujamatrica, naujitaskai[0], naujitaskai[1]);
        }
        /// <summary>
        /// Applies one of five moves from (x, y): it copies the circuit number, raises the tube
        /// number by one and appends the move's rate. CoilMatrix is a struct that holds references,
        /// so the writes land in the caller's array and list. Move 1 goes to (x - 2, y) with rate
        /// 100, move 2 to (x - 1, y - 1) with 66.66666, move 3 to (x, y - 2) with 0, move 4 to (x +
        /// 1, y - 1) with -66.66666, and move 5 to (x + 2, y) with -100. Any other number changes
        /// nothing and returns (0, 0).
        /// </summary>
        private int[] AtliktiEjima(CoilMatrix koilomatrica, int x, int y, int ejimoNumeris)
        {
            switch (ejimoNumeris)
            {
                case 1:
                    koilomatrica.Matrix[x - 2, y].c = koilomatrica.Matrix[x, y].c;
                    koilomatrica.Matrix[x - 2, y].p = koilomatrica.Matrix[x, y].p + 1;
                    koilomatrica.TotalCounterRate.Add(100);
                    return new int[2] { x - 2, y };
                case 2:
                    koilomatrica.Matrix[x - 1, y - 1].c = koilomatrica.Matrix[x, y].c;
                    koilomatrica.Matrix[x - 1, y - 1].p = koilomatrica.Matrix[x, y].p + 1;
                    koilomatrica.TotalCounterRate.Add(66.66666);
                    return new int[2] { x - 1, y - 1 };
                case 3:
                    koilomatrica.Matrix[x, y - 2].c = koilomatrica.Matrix[x, y].c;
                    koilomatrica.Matrix[x, y - 2].p = koilomatrica.Matrix[x, y].p + 1;
                    koilomatrica.TotalCounterRate.Add(0);
                    return new int[2] { x, y - 2 };
                case 4:
                    koilomatrica.Matrix[x + 1, y - 1].c = koilomatrica.Matrix[x, y].c;
                    koilomatrica.Matrix[x + 1, y - 1].p = koilomatrica.Matrix[x, y].p + 1;
                    koilomatrica.TotalCounterRate.Add(-66.66666);
                    return new int[2] { x + 1, y - 1 };
                case 5:
                    koilomatrica.Matrix[x + 2, y].c = koilomatrica.Matrix[x, y].c;
                    koilomatrica.Matrix[x + 2, y].p = koilomatrica.Matrix[x, y].p + 1;
                    koilomatrica.TotalCounterRate.Add(-100);
                    return new int[2] { x + 2, y };
                default:
                    return new int[2] { 0, 0 };
            }
        }

        /// <summary>
        /// Nustato galimus ejimus.
        /// </summary>
        /// <param name="koilomatrica">Aušintuvo vandens kanalų matrica.</param>
        /// <param name="x">Pradinio tašos eilės indeksas.</param>
        /// <param name="y">Pradinio tašos aukštyje indeksas.</param>
        /// <returns>Galimi ejimai.</returns>
        private int[] GalimiEjimaiIS1(CoilTube[,] koilomatrica, int x, int y)
        {
            // Counts free cells in rows 0 and 1, or only row 0 when there is one row. The helpers
            // compare this count with the number of circuits that still need an end cell there.
            freeOutletsCount = 0;
            for (int h = 2 * TubesPerHeight - 1; h >= 0; h--)
            {
                for (int w = 0; w < Math.Min(RowsNumber, 2); w++)
                {
                    if (koilomatrica[w, h].c == 0)
                        freeOutletsCount += 1;
                }
            }
            int[] galimiEjimai = new int[5];

            galimiEjimai[0] = GalimasVienasEjimasIS1(koilomatrica, x, y);
            // When the cell two rows back is free, moves 2 to 5 are all set to 0 here, so move 1
            // is the only candidate, and only if its helper accepts it.
            if (x > 1 && koilomatrica[x - 2, y].c == 0) galimiEjimai[1] = 0;
            else galimiEjimai[1] = GalimasDuEjimasIS1(koilomatrica, x, y);
            // && binds tighter than ||, so move 3 is also ruled out whenever the diagonal cell (x
            // - 1, y - 1) is free.
            if (x > 1 && koilomatrica[x - 2, y].c == 0 || x > 0 && y > 0 && koilomatrica[x - 1, y - 1].c == 0) galimiEjimai[2] = 0;
            else galimiEjimai[2] = GalimasTrysEjimasIS1(koilomatrica, x, y);
            // Move 4 is also ruled out in the last row when the slot above, (x, y + 2), is free.
            // Cells of the last row that the walk can reach have an odd y, so y + 2 stays in range
            // whenever y < 2 * TubesPerHeight - 1.
            if (x > 1 && koilomatrica[x - 2, y].c == 0 || y < 2 * TubesPerHeight - 1 && x == RowsNumber - 1 && koilomatrica[x, y + 2].c == 0) galimiEjimai[3] = 0;
            else galimiEjimai[3] = GalimasKeturiEjimasIS1(koilomatrica, x, y);
            if (x > 1 && koilomatrica[x - 2, y].c == 0) galimiEjimai[4] = 0;
            else if (RowsNumber > 1 && x == RowsNumber - 1 && y > 1 && koilomatrica[x - 1, y - 1].c == 0)  galimiEjimai[4] = 0;
            else galimiEjimai[4] = GalimasPenkiEjimasIS1(koilomatrica, x, y);

            // The rules in this block apply only while the last circuit is being laid.
            if (koilomatrica[x, y].c == TotalCircuits)
            {//Tikrina ar greta besikeičiančių porų ejimai neuzsiblokuos nereikalingai anksti
                if (y > 1)
                {
                    // If a straight move (1 or 5) is allowed, the diagonal moves 2 and 4 are
                    // dropped.
                    if (galimiEjimai[0] == 1 || galimiEjimai[4] == 5)
                    {
                        galimiEjimai[1] = 0;
                        galimiEjimai[3] = 0;
                    }
                    // In the second-to-last row, when move 1 is unavailable and both diagonals
                    // remain, move 2 is dropped if a tube numbered p - 1 sits two rows back.
                    // Otherwise move 4 is dropped when move 5 is unavailable and a tube numbered p
                    // - 1 sits on either diagonal above. The checks RowsNumber > 3 and RowsNumber
                    // > 2 keep x - 2 and x - 1 inside the array.
                    if (x == RowsNumber - 2 && galimiEjimai[0] == 0 && galimiEjimai[1] == 2 && galimiEjimai[3] == 4)
                    {
                        if (RowsNumber > 3 && koilomatrica[x - 2, y].p == koilomatrica[x, y].p - 1)
                            galimiEjimai[1] = 0;
                        else
                        {
                            if (galimiEjimai[4] == 0 && RowsNumber > 2)
                            {
                                if (koilomatrica[x - 1, y + 1].p == koilomatrica[x, y].p - 1 || koilomatrica[x + 1, y + 1].p == koilomatrica[x, y].p - 1)
                                    galimiEjimai[3] = 0;
                            }
                        }
                    }
                }
                // For the last circuit, move 3 is kept only as a last resort, when no other move
                // is allowed.
                if (galimiEjimai[2] == 3)
                {
                    if (galimiEjimai[0] == 1 || galimiEjimai[1] == 2 || galimiEjimai[3] == 4 || galimiEjimai[4] == 5)
                        galimiEjimai[2] = 0;
                }
            }
            // With several circuits, moves 3, 4 and 5 are dropped when their target row can no
            // longer reach rows 0 and 1 with the tubes left. Each move lowers the row by at most
            // 2, so row r needs at least ceil(r / 2) more tubes. Example: x = 4, a 6-tube circuit
            // and p = 4 leave 2 tubes. Move 5 (row 6) and move 4 (row 5) each need 3 and are
            // dropped, while move 3 (row 4) needs 2 and stays.
            if (TotalCircuits > 1)
            {
                if (galimiEjimai[2] == 3 && Math.Ceiling(x * 0.5) > TubesPerCircuit[koilomatrica[x, y].c - 1] - koilomatrica[x, y].p)
                    galimiEjimai[2] = 0;

                if (galimiEjimai[3] == 4 && Math.Ceiling((x + 1) * 0.5) > TubesPerCircuit[koilomatrica[x, y].c - 1] - koilomatrica[x, y].p)
                    galimiEjimai[3] = 0;

                if (galimiEjimai[4] == 5 && Math.Ceiling((x + 2) * 0.5) > TubesPerCircuit[koilomatrica[x, y].c - 1] - koilomatrica[x, y].p)
                    galimiEjimai[4] = 0;
            }
            return galimiEjimai;
        }

        /// <summary>
        /// Checks move 1 (target (x - 2, y)) and returns 1 when it is allowed, else 0. Each
        /// CoilTube keeps the indices set in the constructor, so tekTaskas.x is x - 2 here.
        /// </summary>
        private int GalimasVienasEjimasIS1(CoilTube[,] koilomatrica, int x, int y)
        {
            if (x < 2) return 0;
            CoilTube tekTaskas = koilomatrica[x - 2, y];
            if (tekTaskas.c != 0) return 0;

            if (y > 0 && y < 2 * TubesPerHeight - 1 )
            {// Tikrinama ar galimas šuolis nepripybeltų jau analizuotą, bet nepilną kontūrą prie to paties kolektoriaus.
                // Rejects the jump when the two cells it passes between, (x - 1, y - 1) and (x -
                // 1, y + 1), belong to one circuit and the upper cell's tube number has the same
                // parity as the current tube's.
                if (koilomatrica[x - 1, y - 1].c != 0 && koilomatrica[x - 1, y - 1].c == koilomatrica[x - 1, y + 1].c
                    && koilomatrica[x - 1, y + 1].p % 2 == koilomatrica[x, y].p % 2)
                    return 0;
            }

            // When this move places the last tube of the circuit and there is a collector, the
            // target must be in row 0 or 1. In row 1 the move is also refused when the row-0 cells
            // on both sides belong to one circuit and the upper one has an even tube number.
            if (koilomatrica[x, y].p == TubesPerCircuit[koilomatrica[x, y].c - 1] - 1 && hasCollector)
            {
                if (tekTaskas.x > 1) return 0;
                if (tekTaskas.x == 1 && y > 0 && y < 2 * TubesPerHeight - 1)
                {
                    if (koilomatrica[0, tekTaskas.y + 1].c != 0 && koilomatrica[0, tekTaskas.y + 1].c == koilomatrica[0, tekTaskas.y - 1].c
                        && koilomatrica[0, tekTaskas.y + 1].p % 2 == 0)
                        return 0;
                }
            }
            // A target in rows 0 or 1 takes a free outlet cell, so it is refused when fewer free
            // cells remain there than circuits still to end, the current one included. Example:
            // with TotalCircuits 3 and current circuit 2, two cells are needed, so a single free
            // cell blocks the move.
            if (tekTaskas.x < 2 && freeOutletsCount < TotalCircuits - koilomatrica[x, y].c + 1) return 0;
            else return 1;
        }
        /// <summary>
        /// Checks move 2 (target (x - 1, y - 1)) and returns 2 or 0, with the same last-tube and
        /// outlet rules as move 1. In row 1 the neighbour at tekTaskas.y + 1 is y itself, so the
        /// index stays in range.
        /// </summary>
        private int GalimasDuEjimasIS1(CoilTube[,] koilomatrica, int x, int y)
        {
            if (x < 1 || y < 1) return 0;
            CoilTube tekTaskas = koilomatrica[x - 1, y - 1];
            if (tekTaskas.c != 0) return 0;

            if (koilomatrica[x, y].p == TubesPerCircuit[koilomatrica[x, y].c - 1] - 1  && hasCollector)
            {
                if (tekTaskas.x > 1) return 0;
                if (tekTaskas.x == 1 && tekTaskas.y > 0)
                {
                    if (koilomatrica[0, tekTaskas.y + 1].c != 0 && koilomatrica[0, tekTaskas.y + 1].c == koilomatrica[0, tekTaskas.y - 1].c
                        && koilomatrica[0, tekTaskas.y + 1].p % 2 == 0)
                        return 0;
                }
            }

            if (tekTaskas.x < 2 && freeOutletsCount < TotalCircuits - koilomatrica[x, y].c + 1) return 0;
            else return 2;
        }
        /// <summary>
        /// Checks move 3 (target (x, y - 2)) and returns 3 or 0, with the same last-tube and outlet
        /// rules as move 1.
        /// </summary>
        private int GalimasTrysEjimasIS1(CoilTube[,] koilomatrica, int x, int y)
        {
            if (y < 2) return 0;
            CoilTube tekTaskas = koilomatrica[x, y - 2];
            if (tekTaskas.c != 0) return 0;

            if (x > 0 && x < RowsNumber - 1)//kad nesusikurtu kontūras tarp eilučių
            {
                // Rejects the move when the cells on both sides at height y - 1 belong to one
                // circuit.
                if (koilomatrica[x - 1, y - 1].c == koilomatrica[x + 1, y - 1].c && koilomatrica[x - 1, y - 1].c != 0)
                    return 0;
            }

            if (koilomatrica[x, y].p == TubesPerCircuit[koilomatrica[x, y].c - 1] - 1 &&  hasCollector)
            {
                if (tekTaskas.x > 1) return 0;
                if (tekTaskas.x == 1 && tekTaskas.y > 0)
                {
                    if (koilomatrica[0, tekTaskas.y + 1].c != 0 && koilomatrica[0, tekTaskas.y + 1].c == koilomatrica[0, tekTaskas.y - 1].c
                        && koilomatrica[0, tekTaskas.y + 1].p % 2 == 0)
                        return 0;
                }
            }

            if (tekTaskas.x < 2 && freeOutletsCount < TotalCircuits - koilomatrica[x, y].c + 1) return 0;
            else return 3;
        }
        /// <summary>
        /// Checks move 4 (target (x + 1, y - 1)) and returns 4 or 0. When a collector is present
        /// and this move would place the last tube of the circuit, only a target in row 1, reached
        /// from x = 0, passes.
        /// </summary>
        private int GalimasKeturiEjimasIS1(CoilTube[,] koilomatrica, int x, int y)
        {
            if (x > RowsNumber - 2 || y < 1) return 0;
            CoilTube tekTaskas = koilomatrica[x + 1, y - 1];
            if (tekTaskas.c != 0) return 0;

            if (koilomatrica[x, y].p == TubesPerCircuit[koilomatrica[x, y].c - 1] - 1 && tekTaskas.x > 1 && hasCollector)
                return 0;

            if (tekTaskas.x < 2 && freeOutletsCount < TotalCircuits - koilomatrica[x, y].c + 1) return 0;
            else return 4;
        }
        /// <summary>
        /// Checks move 5 (target (x + 2, y)) and returns 5 or 0. The target row is at least 2, so
        /// with a collector it never holds the last tube of a circuit, and the outlet count rule of
        /// the other helpers could never apply.
        /// </summary>
        private int GalimasPenkiEjimasIS1(CoilTube[,] koilomatrica, int x, int y)
        {
            if (x > RowsNumber - 3) return 0;
            CoilTube tekTaskas = koilomatrica[x + 2, y];
            if (tekTaskas.c != 0) return 0;

            if (y > 0 && y < 2 * TubesPerHeight - 1)
            {// Tikrinama ar galimas šuolis nepripybeltų jau analizuotą, bet nepilną kontūrą prie to paties kolektoriaus.
                // Mirror of move 1's check, using the cells (x + 1, y - 1) and (x + 1, y + 1) that
                // the jump passes between.
                if (koilomatrica[x + 1, y - 1].c != 0 && koilomatrica[x + 1, y - 1].c == koilomatrica[x + 1, y + 1].c
                    && koilomatrica[x + 1, y + 1].p % 2 == koilomatrica[x, y].p % 2)
                    return 0;
            }

            if (koilomatrica[x, y].p == TubesPerCircuit[koilomatrica[x, y].c - 1] - 1 && tekTaskas.x > 1 &&  hasCollector)
                return 0;

            return 5;
        }
    }
}
