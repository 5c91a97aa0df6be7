/*
 * Searches for a way to route the tubes of a staggered coil grid into circuits, keeping the
 * routing whose per-move weights sum highest. The constructor builds a checkerboard grid and seeds
 * circuit 1 at the bottom-right tube, and Solve starts a recursive depth-first search from there.
 * SolveIS1 asks galimiEjimaiIS1 for the allowed moves, applies each to a new CoilMatrix through
 * AtliktiEjima, and recurses until a circuit reaches its tube count. It then either records a
 * finished routing or opens the next circuit through NaujasKonturas. Partial routings at circuit
 * boundaries are kept in TarpinesMatricos so that matching but lower-scoring branches are pruned,
 * and the cancellation token is checked before each step.
 */
using CalcCoil;
using CalcCoil.States;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CircuitsSolver
{
    /// <summary>
    /// Solve does not clear the result lists or TarpinesMatricos, so a second call starts with the
    /// states stored by the first.
    /// </summary>
    [Serializable]
    public class CircSolverParallel
    {
        public int RowsNumber { get; private set; }
        public int TubesPerHeight { get; private set; }
        public int TotalCircuits { get; private set; }
        public int InspectionSide { get; private set; }
        public int[] TubesPerCircuit { get; private set; }
        /// <summary>
        /// After Solve, receives the grid of the best complete routing, if one was found.
        /// </summary>
        public List<CoilTube[,]> GerosMatricos = new List<CoilTube[,]>();
        /// <summary>
        /// Holds at most one complete routing: the best so far by summed TotalCounterRate.
        /// </summary>
        public List<CoilMatrix> GerosNaujosMatricos = new List<CoilMatrix>();
        /// <summary>
        /// Partial routings stored each time a circuit is completed, used to prune branches that
        /// reach the same boundary with a lower score.
        /// </summary>
        public List<CoilMatrix> TarpinesMatricos = new List<CoilMatrix>();
        /// <summary>
        /// Each recursion level overwrites this field, so within one loop iteration it is only read
        /// before the nested call.
        /// </summary>
        public CoilMatrix naujamatrica;
        public static CoilMatrix testmatrica;
        public CoilMatrix KoiloMatrica;
        /// <summary>
        /// Enables the rule in the move checks that a circuit's last tube must land in row 0 or 1.
        /// </summary>
        private bool hasCollector;
        private CancellationToken CancellationToken;

        public CircSolverParallel(int rowsNumber, int tubesPerHeight, int circuitsNumber, int inspSide)
        {
            RowsNumber = rowsNumber;
            TubesPerHeight = tubesPerHeight;
            TotalCircuits = circuitsNumber;
            InspectionSide = inspSide;
            // TubesPerCircuit[c - 1] is the tube count of circuit c, and SolveIS1 compares tube
            // positions p against it.
            TubesPerCircuit = CommonCoilCalculation.TubesPerCircuits(CommonCoilCalculation.HydraulicWaterCircuits(rowsNumber, tubesPerHeight), TotalCircuits, RowsNumber);
            hasCollector = (TubesPerCircuit.Count() > 1);
            // Only side 0 builds a grid; for any other value KoiloMatrica stays null and Solve
            // does nothing.
            switch (InspectionSide)
            {
                case 0:
                    KoiloMatrica = new CoilMatrix();
                    KoiloMatrica.Matrix = new CoilTube[RowsNumber, 2 * TubesPerHeight];
                    KoiloMatrica.TotalCounterRate = new List<double>();
                    for (int i = 0; i < RowsNumber; i++)
                    {
                        for (int k = 0; k < 2 * TubesPerHeight; k++)
                        {
                            // A free tube gets c = 0 and p = 0, and a cell with no tube gets -1.
                            // The parity branch keeps the bottom-right corner a tube: with 4 rows
                            // and TubesPerHeight 3, corner [3,5] sums to 8, which is even, so it
                            // is a tube; with 3 rows, [2,5] sums to 7, which is odd, matching the
                            // odd branch.
                            if (RowsNumber % 2 == 0)
                            {
                                if ((i + k) % 2 == 0)
                                {
                                    KoiloMatrica.Matrix[i, k].x = i;
                                    KoiloMatrica.Matrix[i, k].y = k;
                                    KoiloMatrica.Matrix[i, k].c = 0;
                                    KoiloMatrica.Matrix[i, k].p = 0;
                                }
                                else
                                {
                                    KoiloMatrica.Matrix[i, k].x = i;
                                    KoiloMatrica.Matrix[i, k].y = k;
                                    KoiloMatrica.Matrix[i, k].c = -1;
                                    KoiloMatrica.Matrix[i, k].p = -1;
                                }
                            }
                            else
                            {
                                if ((i + k) % 2 != 0)
                                {
                                    KoiloMatrica.Matrix[i, k].x = i;
                                    KoiloMatrica.Matrix[i, k].y = k;
                                    KoiloMatrica.Matrix[i, k].c = 0;
                                    KoiloMatrica.Matrix[i, k].p = 0;
                                }
                                else
                                {
                                    KoiloMatrica.Matrix[i, k].x = i;
                                    KoiloMatrica.Matrix[i, k].y = k;
                                    KoiloMatrica.Matrix[i, k].c = -1;
                                    KoiloMatrica.Matrix[i, k].p = -1;
                                }
                            }
                        }
                    }
                    // Seeds circuit 1 with its first tube (p = 1) at the corner where the search
                    // starts.
                    KoiloMatrica.Matrix[RowsNumber - 1, 2 * TubesPerHeight - 1].c = 1;
                    KoiloMatrica.Matrix[RowsNumber - 1, 2 * TubesPerHeight - 1].p = 1;
                    break;
            }
        }

        public void Solve(CancellationToken ct = new CancellationToken())
        {
            CancellationToken = ct;
            switch (InspectionSide)
            {
                case 0:
                    SolveIS1(KoiloMatrica, RowsNumber - 1, 2 * TubesPerHeight - 1);
                    // If the search found no complete routing or was cancelled, GerosMatricos
                    // stays as it was.
                    if (GerosNaujosMatricos.Count > 0)
                    {
                        GerosMatricos.Add(GerosNaujosMatricos[0].Matrix);
                    }
                    break;
            }
        }

        private void SolveIS1(CoilMatrix koilomatrica, int x, int y)
        {
            if (CancellationToken.IsCancellationRequested) return;
            // Each entry is a move number from 1 to 5, or 0 for a move that is not allowed; zeros
            // are skipped below.
            int[] galimiEjimai = galimiEjimaiIS1(koilomatrica.Matrix, x, y);
            int[] naujiXY = new int[2];
            foreach (int ejimas in galimiEjimai)
            {
                if (CancellationToken.IsCancellationRequested) return;
                if (ejimas != 0)
                {
                    naujamatrica = new CoilMatrix();
                    naujamatrica.Matrix = new CoilTube[RowsNumber, 2 * TubesPerHeight];
                    naujamatrica.TotalCounterRate = new List<double>(koilomatrica.TotalCounterRate);
                    Array.Copy(koilomatrica.Matrix, naujamatrica.Matrix, koilomatrica.Matrix.Length);
                    naujiXY = AtliktiEjima(naujamatrica, x, y, ejimas);
                    // Tests the tube just left. If its p is one below the circuit's count, the new
                    // tube completes the circuit. Example: with TubesPerCircuit {4,4}, p = 3 at
                    // [x,y] gives the new tube p = 4, so circuit 1 is full.
                    if (naujamatrica.Matrix[x, y].p == TubesPerCircuit[naujamatrica.Matrix[x, y].c - 1] - 1)
                    {
                        // The last circuit is full, so the whole grid is routed. Returning skips
                        // the remaining sibling moves at this level, while a routing that does not
                        // beat the stored one is dropped and the loop continues.
                        if (naujamatrica.Matrix[x, y].c == TotalCircuits)
                        {
                            if (GerosNaujosMatricos.Count == 0)
                            {
                                GerosNaujosMatricos.Add(naujamatrica);
                                return;
                            }
                            else if (naujamatrica.TotalCounterRate.Sum() > GerosNaujosMatricos[0].TotalCounterRate.Sum())
                            {
                                GerosNaujosMatricos.Clear();
                                GerosNaujosMatricos.Add(naujamatrica);
                                return;
                            }
                        }
                        else
                        {
                            // The next circuit starts at the first free tube found when scanning
                            // columns from the right within the last two rows, or the only row if
                            // RowsNumber is 1. Setting j = 0 and i = -1 exits both loops. If no
                            // tube is free, the start stays [0,0].
                            int[] naujoKonturoPradzia = new int[2];
                            for (int i = 2 * TubesPerHeight - 1; i >= 0; i--)
                            {
                                for (int j = RowsNumber - 1; j >= Math.Max(RowsNumber - 2, 0); j--)
                                {
                                    if (naujamatrica.Matrix[j, i].c == 0)
                                    {
                                        naujoKonturoPradzia = new[] { j, i };
                                        j = 0;
                                        i = -1;
                                    }
                                }
                            }

                            bool suradom = false;
                            bool didesnis = false;
                            int circ = naujamatrica.Matrix[naujiXY[0], naujiXY[1]].c; 
                            // Counts the moves made so far, since a circuit of n tubes takes n - 1
                            // moves. Example: with TubesPerCircuit {4,5,5} and circ 2, this is 4 +
                            // 5 - 2 = 7.
                            int panaudotakeliu = TubesPerCircuit.Take(circ).Sum() - circ;
                            double naujosTotalCounterRate = naujamatrica.TotalCounterRate.Sum();
                            // The worse stored routing is removed after the parallel scan, not while
                            // other iterations still index the list.
                            int pasalinti = -1;

                            // A stored state matches when circuit circ ends at the same cell with
                            // the same p and circuit circ + 1 starts at the same cell. The new
                            // branch then survives only if its total beats the stored state's
                            // first panaudotakeliu weights. state.Break stops iterations beyond
                            // the matching index.
                            Parallel.For(0, TarpinesMatricos.Count - 1, (i, state) =>
                            {
                                CoilMatrix matrix = TarpinesMatricos[i];
                                if (matrix.Matrix[naujiXY[0], naujiXY[1]].c == circ &&
                                    matrix.Matrix[naujiXY[0], naujiXY[1]].p == naujamatrica.Matrix[naujiXY[0], naujiXY[1]].p &&
                                    matrix.Matrix[naujoKonturoPradzia[0], naujoKonturoPradzia[1]].c == circ + 1 &&
                                    matrix.Matrix[naujoKonturoPradzia[0], naujoKonturoPradzia[1]].p == 1)
                                {
                                    suradom = true;
                                    double sarVertTai = matrix.TotalCounterRate.Take(panaudotakeliu).Sum();
                                    if (naujosTotalCounterRate > sarVertTai)
                                    {
                                        didesnis = true;
                                        pasalinti = i;
                                    }
                                    state.Break();
                                }
                            });
                            if (pasalinti >= 0)
                                TarpinesMatricos.RemoveAt(pasalinti);

                            // A state that is new, or better than its match, is stored and the
                            // search continues into the next circuit; an equal or worse duplicate
                            // is pruned here.
                            if (!suradom || didesnis)
                            {
                                TarpinesMatricos.Add(naujamatrica);
                                NaujasKonturas(naujiXY, naujamatrica, naujoKonturoPradzia);
                            }
                        }
                    }
                    else
                    {
                        if (CancellationToken.IsCancellationRequested) return;
                        // The circuit is not full yet, so the search continues from the tube just
                        // added.
                        SolveIS1(naujamatrica, naujiXY[0], naujiXY[1]);
                    }
                }
            }
        }

        /// <summary>
        /// Starts circuit c + 1 with p = 1 at naujitaskai, where c is the circuit of the tube at
        /// seniTaskai, then resumes the search from it. The write goes into the same grid array
        /// just stored in TarpinesMatricos, so the stored state carries the start cell that the
        /// matching in SolveIS1 checks.
        /// </summary>
        private void NaujasKonturas(int[] seniTaskai, CoilMatrix naujamatrica, int[] naujitaskai)
        {
            naujamatrica.Matrix[naujitaskai[0], naujitaskai[1]].c = naujamatrica.Matrix[seniTaskai[0], seniTaskai[1]].c + 1;
            naujamatrica.Matrix[naujitaskai[0], naujitaskai[1]].p = 1;
            SolveIS1(naujamatrica, naujitaskai[0], naujitaskai[1]);
        }

        /// <summary>
        /// Extends the circuit by one tube: the target takes the current circuit number and p + 1,
        /// and one weight is appended to TotalCounterRate. Weights are 100 for two rows toward row
        /// 0, ±66.66666 for the diagonals, 0 for two columns left in the same row, and -100 for two
        /// rows away. Any other move number changes nothing and returns [0,0].
        /// </summary>
        private int[] AtliktiEjima(CoilMatrix koilomatrica, int x, int y, int ejimoNumeris)
        {
            switch (ejimoNumeris)
            {
                case 1:
                    koilomatrica.Matrix[x - 2, y].c = koilomatrica.Matrix[x, y].c;
                    koilomatrica.Matrix[x - 2, y].p = koilomatrica.Matrix[x, y].p + 1;
                    koilomatrica.TotalCounterRate.Add(100);
                    return new int[] { x - 2, y };
                case 2:
                    koilomatrica.Matrix[x - 1, y - 1].c = koilomatrica.Matrix[x, y].c;
                    koilomatrica.Matrix[x - 1, y - 1].p = koilomatrica.Matrix[x, y].p + 1;
                    koilomatrica.TotalCounterRate.Add(66.66666);
                    return new int[] { x - 1, y - 1 };
                case 3:
                    koilomatrica.Matrix[x, y - 2].c = koilomatrica.Matrix[x, y].c;
                    koilomatrica.Matrix[x, y - 2].p = koilomatrica.Matrix[x, y].p + 1;
                    koilomatrica.TotalCounterRate.Add(0);
                    return new int[] { x, y - 2 };
                case 4:
                    koilomatrica.Matrix[x + 1, y - 1].c = koilomatrica.Matrix[x, y].c;
                    koilomatrica.Matrix[x + 1, y - 1].p = koilomatrica.Matrix[x, y].p + 1;
                    koilomatrica.TotalCounterRate.Add(-66.66666);
                    return new int[] { x + 1, y - 1 };
                case 5:
                    koilomatrica.Matrix[x + 2, y].c = koilomatrica.Matrix[x, y].c;
                    koilomatrica.Matrix[x + 2, y].p = koilomatrica.Matrix[x, y].p + 1;
                    koilomatrica.TotalCounterRate.Add(-100);
                    return new int[] { x + 2, y };
            }
            return new int[2];
        }

        /// <summary>
        /// After the individual checks, applies a priority pass. When the tube two rows up at
        /// [x-2,y] is free, moves 2, 4 and 5 are dropped, and move 3 is also dropped when [x-1,y-1]
        /// is free. Only the first nonzero move starts this pass, and that move is not itself
        /// examined. Example: at [3,4] with {1,2,0,4,0} and [1,4] free, the result is {1,0,0,0,0}.
        /// </summary>
        private int[] galimiEjimaiIS1(CoilTube[,] koilomatrica, int x, int y)
        {
            int[] ejimai = new int[5];
            ejimai[0] = galimas1EjimasIS1(koilomatrica, x, y);
            ejimai[1] = galimas2EjimasIS1(koilomatrica, x, y);
            ejimai[2] = galimas3EjimasIS1(koilomatrica, x, y);
            ejimai[3] = galimas4EjimasIS1(koilomatrica, x, y);
            ejimai[4] = galimas5EjimasIS1(koilomatrica, x, y);
            foreach (int ejimas in ejimai)
            {
                if (ejimas != 0)
                {
                    foreach (int i in ejimai.Where(s => s != ejimas))
                    {
                        switch (i)
                        {
                            case 1:
                                break;
                            case 2:
                                if (x > 1 && koilomatrica[x - 2, y].c == 0) ejimai[1] = 0;
                                break;
                            case 3:
                                if (x > 1 && koilomatrica[x - 2, y].c == 0 || x > 0 && y > 0 && koilomatrica[x - 1, y - 1].c == 0) ejimai[2] = 0;
                                break;
                            case 4:
                                if (x > 1 && koilomatrica[x - 2, y].c == 0) ejimai[3] = 0;
                                break;
                            case 5:
                                if (x > 1 && koilomatrica[x - 2, y].c == 0) ejimai[4] = 0;
                                break;
                        }
                    }
                    break;
                }
            }
            return ejimai;
        }

        /// <summary>
        /// Move 1 goes to [x-2,y] and needs x ≥ 2 and a free target.
        /// </summary>
        private int galimas1EjimasIS1(CoilTube[,] koilomatrica, int x, int y)
        {
            if (x < 2) return 0;
            CoilTube kitasVienetas = koilomatrica[x - 2, y];
            if (kitasVienetas.c != 0) return 0;
            // Refused when the two cells flanking the move's midpoint, [x-1,y-1] and [x-1,y+1],
            // carry the same nonzero circuit number; in the edge columns this check is skipped.
            if (y > 0 && y < 2 * TubesPerHeight - 1 && koilomatrica[x - 1, y - 1].c == koilomatrica[x - 1, y + 1].c && koilomatrica[x - 1, y - 1].c != 0) return 0;
            // Collector rule: if the next tube would be the circuit's last (p = count - 1) and the
            // target's x, set to its row index in the constructor, is above 1, the move is
            // refused.
            if (koilomatrica[x, y].p == TubesPerCircuit[koilomatrica[x, y].c - 1] - 1 && kitasVienetas.x > 1 && hasCollector) return 0;
            return 1;
        }

        /// <summary>
        /// Move 2 is the diagonal to [x-1,y-1]; it checks only a free target and the collector
        /// rule.
        /// </summary>
        private int galimas2EjimasIS1(CoilTube[,] koilomatrica, int x, int y)
        {
            if (x < 1 || y < 1) return 0;
            CoilTube kitasVienetas = koilomatrica[x - 1, y - 1];
            if (kitasVienetas.c != 0) return 0;
            if (koilomatrica[x, y].p == TubesPerCircuit[koilomatrica[x, y].c - 1] - 1 && kitasVienetas.x > 1 && hasCollector) return 0;
            return 2;
        }

        /// <summary>
        /// Move 3 stays in the same row and goes two columns left, to [x,y-2].
        /// </summary>
        private int galimas3EjimasIS1(CoilTube[,] koilomatrica, int x, int y)
        {
            if (y < 2) return 0;
            CoilTube kitasVienetas = koilomatrica[x, y - 2];
            if (kitasVienetas.c != 0) return 0;
            // Refused when [x-1,y-1] and [x+1,y-1], the cells on either side of the skipped
            // column, share a nonzero circuit number.
            if (x > 0 && x < RowsNumber - 1 && koilomatrica[x - 1, y - 1].c == koilomatrica[x + 1, y - 1].c && koilomatrica[x - 1, y - 1].c != 0) return 0;
            if (koilomatrica[x, y].p == TubesPerCircuit[koilomatrica[x, y].c - 1] - 1 && kitasVienetas.x > 1 && hasCollector) return 0;
            return 3;
        }

        /// <summary>
        /// Move 4 is the diagonal to [x+1,y-1] and needs x ≤ RowsNumber - 2 and y ≥ 1.
        /// </summary>
        private int galimas4EjimasIS1(CoilTube[,] koilomatrica, int x, int y)
        {
            if (x > RowsNumber - 2 || y < 1) return 0;
            CoilTube kitasVienetas = koilomatrica[x + 1, y - 1];
            if (kitasVienetas.c != 0) return 0;
            if (koilomatrica[x, y].p == TubesPerCircuit[koilomatrica[x, y].c - 1] - 1 && kitasVienetas.x > 1 && hasCollector) return 0;
            return 4;
        }

        /// <summary>
        /// Move 5 goes two rows down to [x+2,y] and needs x ≤ RowsNumber - 3.
        /// </summary>
        private int galimas5EjimasIS1(CoilTube[,] koilomatrica, int x, int y)
        {
            if (x > RowsNumber - 3) return 0;
            CoilTube kitasVienetas = koilomatrica[x + 2, y];
            if (kitasVienetas.c != 0) return 0;
            // Refused when [x+1,y-1] and [x+1,y+1] share a nonzero circuit number, except in the
            // edge columns.
            if (y > 0 && y < 2 * TubesPerHeight - 1 && koilomatrica[x + 1, y - 1].c == koilomatrica[x + 1, y + 1].c && koilomatrica[x + 1, y - 1].c != 0) return 0;
            if (koilomatrica[x, y].p == TubesPerCircuit[koilomatrica[x, y].c - 1] - 1 && kitasVienetas.x > 1 && hasCollector) return 0;
            return 5;
        }
    }
}
