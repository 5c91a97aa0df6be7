/*
 * Keeps an undo and a redo history of hole state changes on the circuiting canvas and replays them
 * against the live window. NaujaOperacija records a new change and drops the redo history; Undo
 * and Redo move entries between the two stacks and apply them through the overloads that take a
 * HoleSaveStruct. Those overloads find the open CircuitingTool window and the TubeHole whose
 * position matches the entry. They set the hole's circuit, point and state and keep the window's
 * tube, circuit, piece and flow-rate totals in step. An entry whose new state is outlet is undone
 * or redone together with its neighbouring entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
namespace RalneTec
{
    public class OperationBuffer
    {
        /// <summary>
        /// Newest change on top; Undo moves entries from here to RedoStack, and Redo moves them
        /// back.
        /// </summary>
        public Stack<HoleSaveStruct> UndoStack { get; private set; }
        public Stack<HoleSaveStruct> RedoStack { get; private set; }

        public OperationBuffer()
        {
            UndoStack = new Stack<HoleSaveStruct>();
            RedoStack = new Stack<HoleSaveStruct>();
        }

        /// <summary>
        /// Once a new change is pushed, the undone entries can no longer be reached in order, so
        /// the redo history is cleared.
        /// </summary>
        public void NaujaOperacija(HoleSaveStruct operation)
        {
            UndoStack.Push(operation);
            RedoStack.Clear();
        }
        /// <summary>
        /// An empty stack makes this a no-op, which also ends the recursive chain below.
        /// </summary>
        public void Undo()
        {
            if (UndoStack.Count == 0)
            {
                return;
            }
            var lastHoleState = UndoStack.Pop();
            Undo(lastHoleState);
            RedoStack.Push(lastHoleState);
            // After an outlet entry is undone, the entry below it is undone too, by recursion; the
            // chain goes on while popped entries are outlets and stops when the stack empties.
            if (lastHoleState.NewState.State == holesState.outlet)
            {
                Undo();
            }
        }
        public void Redo()
        {
            if (RedoStack.Count == 0)
            {
                return;
            }
            var lastHolesUndo = RedoStack.Pop();
            Redo(lastHolesUndo);
            UndoStack.Push(lastHolesUndo);

            // An outlet entry lies beneath the closing tube's entry, so it is redone with it,
            // matching the chained undo.
            if (RedoStack.Count > 0 && RedoStack.Peek().NewState.State == holesState.outlet)
            {
                Redo();
            }
        }

        /// <summary>
        /// Reverts one entry on the canvas and in the window's totals without touching either
        /// stack, so calling it directly leaves the history as it was.
        /// </summary>
        public void Undo(HoleSaveStruct operacija)
        {
            // One CircuitingTool window must be open; SingleOrDefault throws when there are
            // several.
            var app = Application.Current.Windows.OfType<CircuitingTool>().SingleOrDefault();
            var circuitCanvas = (Canvas)app.scrollCanvas.Content;
            // First throws when no TubeHole sits at the recorded position, so the entry must refer
            // to a hole still on the canvas.
            var hole = circuitCanvas.Children.OfType<TubeHole>().Where(t => t.Xpos == operacija.PositionX && t.Ypos == operacija.PositionY).First();
            if (operacija.NewState.State == holesState.alreadyConnected)
            {
                int hairpinInfo = 0;
                CircuitingCanvas.RemoveRectangle(circuitCanvas, hole, ref hairpinInfo);
                // RemoveRectangle reports the piece kind through hairpinInfo. Values outside 1 to
                // 4 change no total.
                if (hairpinInfo == 1)
                {
                    app.LongHairpines--;
                }
                else if (hairpinInfo == 2)
                {
                    app.ShortHairpines--;
                }
                else if (hairpinInfo == 3)
                {
                    app.LongBends--;
                }
                else if (hairpinInfo == 4)
                {
                    app.ShortBends--;
                }
            }
            // Circuit and point numbers are restored for every state, outlet included.
            hole.CircuitNumber = operacija.PrevState.CircNo;
            hole.PointNumber = operacija.PrevState.TubeNo;
            // A leftover hole marked blank was never linked, so it only gets its state back and,
            // as in Redo, no counter changes.
            if (operacija.NewState.State == holesState.blank)
            {
                hole.holeState = operacija.PrevState.State;
            }
            else if (operacija.NewState.State != holesState.outlet)
            {
                hole.holeState = operacija.PrevState.State;

                // Undoing this entry gives one tube back to the circuit being built.
                app.TubesRemaining++;

                //grazinti debita per pries tai suzymeta skyle
                app.totalCounterRate -= hole.CounterRate;
                //grazinti pries tai uzimta kontinga
                if (operacija.NewState.TubeNo == app.TubesPerCircuit)
                {
                    // Undoing the entry whose TubeNo equals TubesPerCircuit reopens the circuit it
                    // had completed.
                    app.CompletedCircuits--;
                }

                // Totals smaller than 0.001 are snapped to zero, so leftovers from repeated
                // floating-point adding and subtracting do not leave a tiny nonzero average.
                if (Math.Abs(app.totalCounterRate) < 0.001)
                {
                    app.totalCounterRate = 0;
                    app.CounterFlowRate = 0;
                }
                else
                {
                    // The divisor counts the connections left after this undo: a completed circuit
                    // of n tubes has n - 1, and the open circuit keeps TubeNo - 2. With
                    // TubesPerCircuits {4, 6}, CompletedCircuits 1 and TubeNo 3 it is 4 - 1 + 1 =
                    // 4.
                    int vamziukai = app.TubesPerCircuits.Take(app.CompletedCircuits).Sum() - app.CompletedCircuits + Math.Max(operacija.NewState.TubeNo - 2, 0);
                    app.CounterFlowRate = app.totalCounterRate / vamziukai;
                }
            }
            //reiskia, jeigu tai inletas ir buvo tuscias visas kontingas
            else
            {
                // Undoing an outlet leaves no tubes to place and makes the last completed
                // circuit's size current again; CompletedCircuits must be at least 1 for this
                // index to be valid.
                app.TubesRemaining = 0;
                app.TubesPerCircuit = app.TubesPerCircuits[app.CompletedCircuits - 1];
            }
        }

        /// <summary>
        /// Applies one entry's new state to its hole and to the window's totals; like
        /// Undo(HoleSaveStruct) it leaves both stacks alone.
        /// </summary>
        public void Redo(HoleSaveStruct operacija)
        {
            var app = Application.Current.Windows.OfType<CircuitingTool>().SingleOrDefault();
            var circuitCanvas = (Canvas)app.scrollCanvas.Content;
            var hole = circuitCanvas.Children.OfType<TubeHole>().Where(t => t.Xpos == operacija.PositionX && t.Ypos == operacija.PositionY).First();

            hole.CircuitNumber = operacija.NewState.CircNo;
            hole.PointNumber = operacija.NewState.TubeNo;
            hole.holeState = operacija.NewState.State;

            // Only a connection draws a piece and changes the piece, tube and flow-rate totals;
            // inlet resets the tube count below, and other states only set the hole's fields.
            if (hole.holeState == holesState.alreadyConnected)
            {
                int hairpinInfo = 0;
                CircuitingCanvas.DrawRectangle(circuitCanvas, hole, ref hairpinInfo);
                if (hairpinInfo == 1)
                {
                    app.LongHairpines++;
                }
                else if (hairpinInfo == 2)
                {
                    app.ShortHairpines++;
                }
                else if (hairpinInfo == 3)
                {
                    app.LongBends++;
                }
                else if (hairpinInfo == 4)
                {
                    app.ShortBends++;
                }
                app.TubesRemaining--;
                app.totalCounterRate += hole.CounterRate;
                if (Math.Abs(app.totalCounterRate) < 0.001)
                {
                    app.totalCounterRate = 0;
                    app.CounterFlowRate = 0;
                }
                else
                {
                    // Counted before CompletedCircuits is raised, so the new connection is
                    // included: with TubesPerCircuits {4, 6}, CompletedCircuits 1 and TubeNo 3 it
                    // is 4 - 1 + 2 = 5.
                    var connections = app.TubesPerCircuits.Take(app.CompletedCircuits).Sum() - app.CompletedCircuits + Math.Max(operacija.NewState.TubeNo - 1, 0);
                    app.CounterFlowRate = app.totalCounterRate / connections;
                }
                // Reaching the circuit's last tube completes it; the next circuit's size is loaded
                // only while circuits remain, so after the final one TubesPerCircuit and
                // TubesRemaining keep their current values.
                if (operacija.NewState.TubeNo == app.TubesPerCircuit)
                {
                    app.CompletedCircuits++;
                    if (app.CompletedCircuits < app.TotalCircuits)
                    {
                        app.TubesPerCircuit = app.TubesPerCircuits[app.CompletedCircuits];
                        app.TubesRemaining = app.TubesPerCircuit;
                    }
                }

            }
            else if (hole.holeState == holesState.inlet)
            {
                // The inlet takes the first tube of the circuit now being started, so one less
                // than its size remains.
                app.TubesRemaining = app.TubesPerCircuits[app.CompletedCircuits] - 1;
            }
        }
    }

}
