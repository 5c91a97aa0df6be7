/*
 * Four classes turn calculation inputs into lists of elementas items: Korys for the tube and foil,
 * PajungimasIn for the inlet side, PajungimasIs for the outlet side, and Papildomai for optional
 * casing parts. Each constructor chooses descriptions, materials and codes from string flags such
 * as coilType, geomType and foilType. It then copies its public fields, in a fixed order, into a
 * private elementList array. Parts that do not apply stay null in that array, so Count reports
 * only the non-null ones. Current, MoveNext and Reset share a per-instance position, while foreach
 * goes through GetEnumerator and never touches it.
 */
using System.Collections;
using System.Linq;

namespace RalneTec.Classes_etc
{
    // perduoda info / klase apie korpuso skaiciavimu ataskaitos rezultatus
    class Korys : IEnumerator, IEnumerable
    {
        /// <summary>
        /// Always created by the constructor; its name, description and code depend on geomType
        /// and, under G1 only, on coilType.
        /// </summary>
        public elementas vamzdys;
        /// <summary>
        /// Stays null when foilType is "X", and Count of the whole Korys is then 1.
        /// </summary>
        public elementas aliumFolija;

        elementas[] elementList;

        /// <summary>
        /// vazdelioIlgis becomes the tube quantity with Matmuo.m and folijosSvoris the foil
        /// quantity with Matmuo.kg; matmuoGamybai1 and matmuoGamybai2 are passed through unchanged.
        /// </summary>
        public Korys(string coilType, string geomType, string foilType, double folijosStoris, double vazdelioIlgis, double folijosSvoris, string matmuoGamybai1, string matmuoGamybai2)
        {
            vamzdys = new elementas(coilType, "", Medziaga.Varis, Matmuo.m, vazdelioIlgis, "", matmuoGamybai1.ToString()); //sukuriamas objektas, kuriame bus varinio vamzdžio informacija

            // Any geomType other than "G1" falls to the G2 tube; only under G1 does coilType "DX"
            // pick the G1_DX variant.
            if (geomType == "G1")
            {
                if (coilType == "DX")
                {
                    vamzdys.pavadinimas = "G1_DX";
                    vamzdys.apibudinimas = "Varinis vamzdelis 9,52×0,3×0,2 (CU-DHPR220-440IG)";
                    vamzdys.buhKodas = "791400049";
                }
                else
                {
                    vamzdys.pavadinimas = "G1";
                    vamzdys.apibudinimas = "Varinis vamzdelis 9,52×0,3 (CU-DHPR220-430LWC)";
                    vamzdys.buhKodas = "791400050";
                }
            }
            else
            {
                vamzdys.pavadinimas = "G2";
                vamzdys.apibudinimas = "Varinis vamzdelis 12,7×0,35 (CU-DHPR220)";
                vamzdys.buhKodas = "791400052";
            }

            // Any value but "X" gets a foil item named "G_" plus the type, including values not
            // tested below, which keep an empty description and plain Aliuminis.
            if (foilType != "X") //jeigu šilumokaityje naudojamas aliuminis
            {
                aliumFolija = new elementas("G_" + foilType, "", Medziaga.Aliuminis, Matmuo.kg, folijosSvoris, "", matmuoGamybai2); //sukuriamas objektas, kuriame bus aliuminio info

                if (foilType == "0")
                {
                    // Exact double comparison: only exactly 0.1 takes this branch, so 0.12 or 0.15
                    // both get the 0.15 description and code.
                    if (folijosStoris == 0.1)
                    {
                        aliumFolija.apibudinimas = "AL. FOLIJOS JUOSTA 0,1×331";
                        aliumFolija.buhKodas = "791500113"; //taip pat nustatomas buhalterinės apskaitos kodas
                    }
                    else
                    {
                        aliumFolija.apibudinimas = "AL. FOLIJOS JUOSTA 0,15×331";
                        aliumFolija.buhKodas = "79150014"; //taip pat nustatomas buhalterinės apskaitos kodas
                    }
                }
                else if (foilType == "1")
                {
                    // Type "1" clears the description and changes only the material; no code is
                    // assigned in this branch.
                    aliumFolija.apibudinimas = "";
                    aliumFolija.medziaga = Medziaga.Aliuminis_hidrofilinis;
                }
                else if (foilType == "2")
                {
                    aliumFolija.apibudinimas = "ALIUMINIO FOLIJA 0,15×331 GOLD";
                    aliumFolija.medziaga = Medziaga.Aliuminis_hidrofobinis;
                    aliumFolija.buhKodas = "79150028"; //taip pat nustatomas buhalterinės apskaitos kodas
                }
            }
            // Tube first, foil second; the foil slot may be null.
            elementList = new elementas[] { vamzdys, aliumFolija };
        }

        // dalis interfeiso "IEnumerator, IEnumerable" implementacijos
        public int Count
        {
            // Counts non-null slots only, so a Korys without foil reports 1 while foreach still
            // yields two items, the second null.
            get { return elementList.Where(x => x != null).Count(); }
        }
        /// <summary>
        /// Throws IndexOutOfRangeException before the first MoveNext (position -1) or after
        /// MoveNext has returned false.
        /// </summary>
        public object Current { get { return elementList[position]; } }
        int position = -1;
        public bool MoveNext() { position++; return position < elementList.Length; }
        public void Reset() { position = -1; }
        public IEnumerator GetEnumerator()
        {
            // Returns the array's own enumerator, so foreach neither uses nor moves position and
            // also yields null slots.
            return elementList.GetEnumerator();
        }
    }

    // Klase apie įejimo pajungimo skaičiuojamus rezultatus (bendrą ir specifinį abiem 'DX' ir 'CW' tipams)
    class PajungimasIn : IEnumerator, IEnumerable
    {
        public elementas[] Paskirstytojas;
        public elementas[] KapilVamzdis;
        public elementas[] Kolektorius;
        public elementas KolektAtvamzdis;
        public elementas SrieginisPajungimas;

        elementas[] elementList;

        /// <summary>
        /// distributors is read only for "DX", konkretusIejimai for collectors and threaded
        /// connections, and overallHeight only for capillary length.
        /// </summary>
        public PajungimasIn(string coilType, string[] distributors, int overallHeight, string[] konkretusIejimai, string geomType)
        {
            string pv;
            string ap;
            // Empty arrays rather than null keep the length sums at the end valid when a branch is
            // skipped.
            Paskirstytojas = new elementas[0];
            KapilVamzdis = new elementas[0];
            Kolektorius = new elementas[0];

            if (coilType == "DX")
            {
                Paskirstytojas = new elementas[distributors.Length];//ilgis priklausomai nuo pakopu
                KapilVamzdis = new elementas[distributors.Length]; //ilgis priklausomai nuo pakopu
                for (int i = 0; i < distributors.Length; i++)
                {
                    // Quantity is the numeric value of the first character (a non-digit gives -1);
                    // Pakopa numbering starts at 0.
                    Paskirstytojas[i] = new elementas("Paskirstytojas. Pakopa " + i, distributors[i], Medziaga.Žalvaris, Matmuo.vnt, (int)char.GetNumericValue(distributors[i][0]), "", "");
                    KapilVamzdis[i] = new elementas("Kapiliarinis vamzdys", "", Medziaga.Varis, Matmuo.m, 0, "", "");
                    // Example: height 1000, first character '2', third dash-separated field "4"
                    // gives 0.85 × 1000 × 0.001 × 2 × 4 = 6.8 m; a non-numeric third field makes
                    // int.Parse throw.
                    KapilVamzdis[i].kiekis = (0.85 * overallHeight * 0.001) * (int)char.GetNumericValue(distributors[i][0]) * int.Parse(distributors[i].Split('-')[2]); //kapiliarinio vamzdžio kiekis apskaičiuojamas pagal formulę: 0,85*aukštis/1000*pakopa*pakopos vamzdžių kiekis
                    // Divides the total back by both factors, leaving the per-tube length: 6.8 / 4
                    // / 2 = 0.85, written with the current culture's format.
                    KapilVamzdis[i].matmuoGamybai = (KapilVamzdis[i].kiekis / int.Parse(distributors[i].Split('-')[2]) / (int)char.GetNumericValue(distributors[i][0])).ToString();
                    // The fourth dash-separated field picks the tube: "316" gives the 4.75
                    // capillary, anything else the 6.35 one; fewer than four fields throw
                    // IndexOutOfRangeException.
                    if (distributors[i].Split('-')[3] == "316")
                    {
                        KapilVamzdis[i].apibudinimas = "VARINIS VAMZDIS 4.75X0.9 KAPILIARINIS";
                        KapilVamzdis[i].buhKodas = "791400060"; //nustatomas buhalterinės apskaitos kodas
                    }
                    else
                    {
                        KapilVamzdis[i].apibudinimas = "VARINIS VAMZDIS 6.35X1 KAPILIARINIS";
                        KapilVamzdis[i].buhKodas = "791400061"; //nustatomas buhalterinės apskaitos kodas
                    }
                }
            }
            // n counts non-null entries, but the loop reads indices 0 to n-1, so the non-null
            // values must come first.
            int n = konkretusIejimai.Where(x => x != null).Count();
            if (coilType != "DX")
            {
                Kolektorius = new elementas[n];//ilgis priklausomai nuo kolektoriu kiekio
                // A match in either column yields the first column as text, e.g. "¾" and "28" both
                // give "28".
                object[,] CollectorDiameters =
                {
                    {22, "½"},{28, "¾"},{35, "1"},{42, "1¼"},{54, "1½"},{64, "2"},{"76.1", "2½"},{"88.9", "3"}
                };
                // Declared outside the loop, so when no row matches, collDia keeps the previous
                // collector's value, or stays empty for the first one.
                string collDia = string.Empty;//Collector Hole diammter
                for (int i = 0; i < n; i++)
                {
                    for (int j = 0; j < 8; j++)
                    {
                        if (CollectorDiameters[j, 0].ToString() == konkretusIejimai[i])
                        {
                            collDia = CollectorDiameters[j, 0].ToString();
                            break;
                        }
                        else if (CollectorDiameters[j, 1].ToString() == konkretusIejimai[i])
                        {
                            collDia = CollectorDiameters[j, 0].ToString();
                            break;
                        }
                    }
                    // Every collector gets the same description and quantity 0.
                    Kolektorius[i] = new elementas(collDia + " mm kolektorius", "Varin. vamzdis Cu-DHP R290; 210 REF. 28x1,5x5000mm", Medziaga.Varis, Matmuo.m, 0, "", "");
                }
            }

            // Any geomType other than "G1" takes the second description and code.
            ap = geomType == "G1" ? "Varinis vamzdelis 9,52x0,4 (CU-DHP R220-430LWC)" : "Varinis vamzdelis 12,7x0,5 (CU-DHP R220)";
            pv = geomType == "G1" ? "791400051" : "791400053";

            KolektAtvamzdis = new elementas("Atvamzdis kolektoriaus pajungimui", ap, Medziaga.Varis, Matmuo.kg, 0, pv, "");
            // Only HW and CW get a threaded connection, with quantity n and a description from the
            // first entry; a null first entry throws NullReferenceException.
            if (coilType == "HW" || coilType == "CW")
            {
                SrieginisPajungimas = new elementas("Srieginis pajungimas", "R" + konkretusIejimai[0].ToString(), Medziaga.Žalvaris, Matmuo.vnt, n, "", "");
            }

            // Three slots follow the arrays: connector pipe, threaded connection (null unless HW
            // or CW) and one always null; e.g. DX with two distributors gives 7 slots and Count 5.
            elementList = new elementas[Paskirstytojas.Length + KapilVamzdis.Length + Kolektorius.Length + 3];
            for (int i = 0; i < Paskirstytojas.Length; i++) { elementList[i] = Paskirstytojas[i]; }
            for (int i = 0; i < KapilVamzdis.Length; i++) { elementList[Paskirstytojas.Length + i] = KapilVamzdis[i]; }
            for (int i = 0; i < Kolektorius.Length; i++) { elementList[Paskirstytojas.Length + KapilVamzdis.Length + i] = Kolektorius[i]; }
            elementList[Paskirstytojas.Length + KapilVamzdis.Length + Kolektorius.Length] = KolektAtvamzdis;
            elementList[Paskirstytojas.Length + KapilVamzdis.Length + Kolektorius.Length + 1] = SrieginisPajungimas;
            elementList[Paskirstytojas.Length + KapilVamzdis.Length + Kolektorius.Length + 2] = null;
        }

        // dalis interfeiso "IEnumerator, IEnumerable" implementacijos
        public int Count
        {
            get { return elementList.Where(x => x != null).Count(); }
        }
        public object Current { get { return elementList[position]; } }
        int position = -1;
        public bool MoveNext() { position++; return position < elementList.Length; }
        public void Reset() { position = -1; }
        public IEnumerator GetEnumerator()
        {
            return elementList.GetEnumerator();
        }
    }

    // Klase apie išejimų pajungimo skaičiuojamus rezultatus
    class PajungimasIs : IEnumerator, IEnumerable
    {
        public elementas[] Kolektorius;
        public elementas KolektAtvamzdis;
        public elementas SrieginisPajungimas;

        elementas[] elementList;

        /// <summary>
        /// Same collector, connector and threaded-connection logic as PajungimasIn, but collectors
        /// are built for every coilType and there are no distributors.
        /// </summary>
        public PajungimasIs(string coilType, string[] konkretusIsejimai, string geomType)
        {
            string pv;
            string ap;

            // Entries are read by index 0 to n-1, so the non-null outlets must be packed at the
            // front.
            int n = konkretusIsejimai.Where(x => x != null).Count();
            Kolektorius = new elementas[n];//ilgis priklausomai nuo kolektoriu kiekio
            object[,] CollectorDiameters =
            {
                {22, "½"},{28, "¾"},{35, "1"},{42, "1¼"},{54, "1½"},{64, "2"},{"76.1", "2½"},{"88.9", "3"}
            };
            // As on the inlet side, an unmatched outlet reuses the previous collDia.
            string collDia = string.Empty;//Collector Hole diammter
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    if (CollectorDiameters[j, 0].ToString() == konkretusIsejimai[i])
                    {
                        collDia = CollectorDiameters[j, 0].ToString();
                        break;
                    }
                    else if (CollectorDiameters[j, 1].ToString() == konkretusIsejimai[i])
                    {
                        collDia = CollectorDiameters[j, 0].ToString();
                        break;
                    }
                }
                pv = "?buhkodas";
                ap = "";
                Kolektorius[i] = new elementas(collDia + " mm kolektorius", ap, Medziaga.Varis, Matmuo.m, 0, pv, "");
            }

            ap = geomType == "G1" ? "Varinis vamzdelis 9,52x0,4 (CU-DHP R220-430LWC)" : "Varinis vamzdelis 12,7x0,5 (CU-DHP R220)";
            pv = geomType == "G1" ? "791400051" : "791400053";

            KolektAtvamzdis = new elementas("Atvamzdis kolektoriaus pajungimui", ap, Medziaga.Varis, Matmuo.kg, 0, pv, "");
            if (coilType == "HW" || coilType == "CW")
            {
                SrieginisPajungimas = new elementas("Srieginis pajungimas", "R" + konkretusIsejimai[0].ToString(), Medziaga.Žalvaris, Matmuo.vnt, n, "", "");
            }

            // Example: three outlets give 6 slots; for CW, Count is 5.
            elementList = new elementas[Kolektorius.Length + 3];
            for (int i = 0; i < Kolektorius.Length; i++) { elementList[i] = Kolektorius[i]; }
            elementList[Kolektorius.Length] = KolektAtvamzdis;
            elementList[Kolektorius.Length + 1] = SrieginisPajungimas;
            elementList[Kolektorius.Length + 2] = null;
        }

        // dalis interfeiso "IEnumerator, IEnumerable" implementacijos
        public int Count
        {
            get { return elementList.Where(x => x != null).Count(); }
        }
        public object Current { get { return elementList[position]; } }
        int position = -1;
        public bool MoveNext() { position++; return position < elementList.Length; }
        public void Reset() { position = -1; }
        public IEnumerator GetEnumerator()
        {
            return elementList.GetEnumerator();
        }
    }

    // Klase apie bendrus korpuso elementus ir ju resursus
    class Papildomai : IEnumerator, IEnumerable
    {
        public elementas Vonele;
        public elementas LasuGaudytuvas;
        public elementas FreezSensorAtvamzdys;

        elementas[] elementList;

        /// <summary>
        /// "CWT" or "CDE" adds Vonele, only "CDE" adds LasuGaudytuvas, and freezSensor adds one
        /// item of quantity 1; e.g. "CDE" with a sensor counts 3, "CWT" without counts 1, another
        /// type without a sensor counts 0.
        /// </summary>
        public Papildomai(string korpusoTipas, bool freezSensor)
        {
            if (korpusoTipas == "CWT" || korpusoTipas == "CDE")
            {
                Vonele = new elementas("Vonelė", "Ner.Pl 1.5x1250x2500 AISI304 matinis", Medziaga.Nerudijantis_plienas_AISI_304, Matmuo.m2, 0, "?buhkodas", "");
            }

            if (korpusoTipas == "CDE")
            {
                LasuGaudytuvas = new elementas("Lašų gaudytuvas", "", Medziaga.Plastikas, Matmuo.m, 0, "?buhkodas", "");
            }

            if (freezSensor)
            {
                FreezSensorAtvamzdys = new elementas("Priežušaliminio jutiklio atvamzdis", "", Medziaga.Varis_žalvaris, Matmuo.vnt, 1, "?buhkodas", "");
            }

            // Fixed three slots in this order; parts not created remain null.
            elementList = new elementas[] { Vonele, LasuGaudytuvas, FreezSensorAtvamzdys };
        }

        // dalis interfeiso "IEnumerator, IEnumerable" implementacijos
        public int Count
        {
            get { return elementList.Where(x => x != null).Count(); }
        }
        public object Current { get { return elementList[position]; } }
        int position = -1;
        public bool MoveNext() { position++; return position < elementList.Length; }
        public void Reset() { position = -1; }
        public IEnumerator GetEnumerator()
        {
            return elementList.GetEnumerator();
        }
    }
}
