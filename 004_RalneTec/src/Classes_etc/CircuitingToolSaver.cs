/*
 * Holds four inputs of one tool as a DataContract subclass of ProjectSaver, so a
 * DataContractSerializer can write and restore them; the constructor sets wt to WindowTypes.ct and
 * copies each argument into its field.
 */
using System.Runtime.Serialization;

namespace RalneTec.Classes_etc
{
    [DataContract()]
    public class CircuitingToolSaver : ProjectSaver
    {
        [DataMember(EmitDefaultValue = false)]
        public string TubesNumber;
        [DataMember(EmitDefaultValue = false)]
        public string RowsNumber;
        [DataMember(EmitDefaultValue = false)]
        public int CircuitsNumber;
        [DataMember(EmitDefaultValue = false)]
        public int InspSide;



        public CircuitingToolSaver(string tubesNumber, string rowsNumber, int circuitsNumber, int inspSide)
        {
            wt = WindowTypes.ct;

            TubesNumber = tubesNumber;
            RowsNumber = rowsNumber;
            CircuitsNumber = circuitsNumber;
            InspSide = inspSide;
        }
    }
}
