namespace RalneTec
{
    /// <summary>
    /// One undo/redo record of the circuit editor: the hole at (PositionX, PositionY), its state
    /// after the change (NewState) and before it (PrevState).
    /// </summary>
    public struct HoleSaveStruct
    {
        public HoleProperty NewState { get; set; }
        public HoleProperty PrevState { get; set; }
        public int PositionX { get; set; }
        public int PositionY { get; set; }
    }

    /// <summary>
    /// State of a tube hole: its connection state, circuit number and position in the circuit
    /// (both 0 when it belongs to no circuit).
    /// </summary>
    public struct HoleProperty
    {
        public HoleProperty(holesState state, int circNo, int tubeNo)
        {
            State = state;
            CircNo = circNo;
            TubeNo = tubeNo;
        }

        public holesState State { get; }
        public int CircNo { get; }
        public int TubeNo { get; }
    }
}
