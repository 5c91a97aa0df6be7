/*
 * Declares two internal enums, Medziaga and Matmuo, without explicit values, so their members
 * number from 0 in declaration order.
 */
namespace RalneTec.Classes_etc
{
    enum Medziaga
    {
        Cinkuotas_plienas,
        Cinkuota_skarda,
        Varis,
        Aliuminis,
        Aliuminis_hidrofilinis,
        Aliuminis_hidrofobinis,
        Žalvaris,
        Nerudijantis_plienas_AISI_304,
        Plastikas,
        Plienas,
        Varis_žalvaris
    }

    enum Matmuo
    {
        vnt,
        m,
        kg,
        m2
    }
}
