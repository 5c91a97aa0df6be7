/*
 * Bundles a Korpusas with the Korys, inlet, outlet and Papildomai results.
 */
namespace RalneTec.Classes_etc
{
    class FactoryReportData
    {
        public Korpusas korpusas;
        public Korys korys;
        public PajungimasIn pajungimasIn;
        public PajungimasIs pajungimasIs;
        public Papildomai papildomai;
    }
}
