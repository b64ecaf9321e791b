/*
 * Runs the rules of a round. The core holds the map, the shuffled card package and the robot
 * lists, and steps each register through seven phase objects in a fixed order: card moves, express
 * belts, all belts, pushers, gears, lasers, then flag and repair touches. Each phase is first
 * prepared for a register, which works out what it will do and which cells or robot it affects,
 * and is then executed over one or more steps, with a pit check after every step. The console loop
 * calls InitiateRound and then ExecuteNextPhase until it returns false. After the last register,
 * CleanUp settles power-down state, returns unlocked cards, and either revives destroyed robots
 * through their engines or moves robots with no lives left to DeadRobots. Phases read the alive
 * robots from the core, so a robot destroyed in one phase takes no part in the phases prepared
 * after it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace RoboRally
{
    /// <summary>
    /// The main class of the game (with all game logic).
    /// </summary>
    public class GameCore
    {
        /// <summary>
        /// List which will contain all the game's execution phases.
        /// </summary>
        private List<IPhase> phases;

        /// <summary>
        /// The register about to be executed.
        /// </summary>
        private int nextRegister;

        /// <summary>
        /// The phase of the current register about to be executed.
        /// </summary>
        private int nextPhase;

        /// <summary>
        /// When true, Die and CleanUp return register cards to the package. When false, no register
        /// card goes back in either place, and that includes the unlocked cards at the end of a
        /// round.
        /// </summary>
        private bool returnCardsFromDeadRobots = true;

        /// <summary>
        /// Neighbour offsets used to look for a free return cell around an occupied archive marker.
        /// The four orthogonal offsets come first and the four diagonals after, so orthogonal
        /// candidates come first in the result list.
        /// </summary>
        private Position[] eightDirs =
        {
                new Position(0, 1), new Position(0, -1), new Position(1, 0), new Position(-1, 0),
                new Position(1, 1), new Position(-1, 1), new Position(1, -1), new Position(-1, -1)
            };

        /// <summary>
        /// The playfield (containing all board items, incl. robots).
        /// </summary>
        public Map Map { get; private set; }

        /// <summary>
        /// The game's log (keeping track of all events, interesting for players).
        /// </summary>
        public GameLog Log { get; private set; }

        /// <summary>
        /// The game's cards.
        /// </summary>
        public CardPackage<MotionCard> Cards { get; private set; }

        /// <summary>
        /// List of the still playing robots.
        /// </summary>
        public List<Robot> PlayingRobots { get; private set; }

        /// <summary>
        /// List of robots that have won (in the order of their goal achievement).
        /// </summary>
        public List<Robot> ChampionRobots { get; private set; }

        /// <summary>
        /// List of disqualified robots.
        /// </summary>
        public List<Robot> DeadRobots { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="map">
        /// The Map.
        /// </param>
        public GameCore(Map map)
        {
            this.Map = map;
            // The package is read from a path relative to the working directory and shuffled once
            // here; later shuffles happen in CleanUp.
            Cards = MotionCard.LoadPackageFromFile("./cards/cards.crds");
            Cards.Shuffle();
            PlayingRobots = new List<Robot>();
            ChampionRobots = new List<Robot>();
            DeadRobots = new List<Robot>();
            Log = new GameLog();
            // The order of this list is the order within a register. Because express belts get
            // their own pass before the pass over every belt, a robot on an express belt can move
            // in both belt phases. PusherPhase and LaserPhase scan Map in their constructors, so
            // Map must be assigned before this point.
            phases = new List<IPhase>();
            phases.Add(new MovePhase(this));
            phases.Add(new ConveyorBeltPhase(this, true));
            phases.Add(new ConveyorBeltPhase(this, false));
            phases.Add(new PusherPhase(this));
            phases.Add(new GearPhase(this));
            phases.Add(new LaserPhase(this));
            phases.Add(new TouchPhase(this));
        }

        /// <summary>
        /// Clone constructor.
        /// </summary>
        /// <param name="gc">The original game's gamecore.</param>
        public GameCore(GameCore gc)
        {
            // Map, cards and robots are copied, but the log starts empty and nextRegister and
            // nextPhase start at zero. The copy therefore does not carry over the original's place
            // inside a round.
            this.Map = new Map(gc.Map);
            Cards = gc.Cards.Clone();
            PlayingRobots = new List<Robot>();
            ChampionRobots = new List<Robot>();
            DeadRobots = new List<Robot>();
            Log = new GameLog();

            // Each robot is rebuilt with this core as its owner, so the copied robots act on the
            // copied map and lists. The three loops keep each robot in the same list and in the
            // same order.
            for (var i = 0; i < gc.PlayingRobots.Count; i++)
            {
                PlayingRobots.Add(new Robot(gc.PlayingRobots[i], this));
            }

            for (var i = 0; i < gc.ChampionRobots.Count; i++)
            {
                ChampionRobots.Add(new Robot(gc.ChampionRobots[i], this));
            }

            for (var i = 0; i < gc.DeadRobots.Count; i++)
            {
                DeadRobots.Add(new Robot(gc.DeadRobots[i], this));
            }

            // The phases are built anew rather than shared, because each one holds a reference to
            // its core and the pusher and laser phases cache board elements from this core's map.
            phases = new List<IPhase>();
            phases.Add(new MovePhase(this));
            phases.Add(new ConveyorBeltPhase(this, true));
            phases.Add(new ConveyorBeltPhase(this, false));
            phases.Add(new PusherPhase(this));
            phases.Add(new GearPhase(this));
            phases.Add(new LaserPhase(this));
            phases.Add(new TouchPhase(this));
        }

        /// <summary>
        /// Method for getting all alive robots.
        /// </summary>
        /// <returns>
        /// The list of all alive robots.
        /// </returns>
        public List<Robot> GetAlive()
        {
            // Robots destroyed this round stay in PlayingRobots until CleanUp, so the phases use
            // this filtered list. Changing the returned list does not change PlayingRobots, but
            // the robots in it are the same objects.
            List<Robot> ret = new List<Robot>();
            for (int i = 0; i < PlayingRobots.Count; i++)
            {
                if (PlayingRobots[i].AliveThisRound)
                {
                    ret.Add(PlayingRobots[i]);
                }
            }
            return ret;
        }

        /// <summary>
        /// Method for getting an alive robot's reference.
        /// </summary>
        /// <param name="pos">
        /// The robot's position.
        /// </param>
        /// <returns>
        /// The robot, if one was found at the given position, or null.
        /// </returns>
        public Robot GetRobot(Position pos)
        {
            // Returns the first alive robot found on the cell. Robots destroyed this round are
            // ignored even if their stored position still matches.
            for (int i = 0; i < PlayingRobots.Count; i++)
            {
                if (PlayingRobots[i].AliveThisRound && PlayingRobots[i].RobotPosition == pos)
                {
                    return PlayingRobots[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Method for adding a robot to the game.
        /// </summary>
        /// <param name="si">
        /// The robot's start information.
        /// </param>
        public void AddRobot(RobotStartInfo si)
        {
            // Map.GetStartPos writes the numbered start cell into x and y. The robot is placed
            // there and its archive marker is set to the same cell, so until it touches a flag or
            // repair site its return candidates are built around its start.
            Robot r = new Robot(si.Id, this);
            r.Engine = si.Engine;
            PlayingRobots.Add(r);
            r.PlayersName = si.PlayersName;
            int x = 0;
            int y = 0;
            Map.GetStartPos(si.StartPosNum, ref x, ref y);
            r.RobotPosition = r.ArchiveMarker = new Position(x, y);
        }
        public bool ReturnCardsFromDeadRobots { get { return returnCardsFromDeadRobots; } set { returnCardsFromDeadRobots = value; } }
        /// <summary>
        /// Uses the same test as GetRobot but reports only whether such a robot exists.
        /// </summary>
        public bool IsAliveRobotAt(Position p)
        {
            for (int i = 0; i < PlayingRobots.Count; i++)
            {
                Robot r = PlayingRobots[i];
                if (r.AliveThisRound && r.RobotPosition == p)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the placements offered to a robot engine after its robot was destroyed. If no
        /// alive robot stands on the archive marker, the four facings on that cell are offered.
        /// Otherwise, each of the eight neighbouring cells that is neither occupied nor a pit is
        /// offered with all four facings, starting at Up and going clockwise. For example, with the
        /// marker occupied and three free neighbours, the list has 12 entries; with every neighbour
        /// blocked it is empty.
        /// </summary>
        public List<RobotPosition> GetPossibleReturnPositions(Robot r)
        {
            List<RobotPosition> l = new List<RobotPosition>();
            // The archive cell itself is checked only for an occupying robot here, not for a pit.
            if (!IsAliveRobotAt(r.ArchiveMarker))
            {
                l.Add(new RobotPosition(r.ArchiveMarker, Direction.Left));
                l.Add(new RobotPosition(r.ArchiveMarker, Direction.Right));
                l.Add(new RobotPosition(r.ArchiveMarker, Direction.Up));
                l.Add(new RobotPosition(r.ArchiveMarker, Direction.Down));
            }
            else
            {
                for (int i = 0; i < eightDirs.Length; i++)
                {
                    Position p = r.ArchiveMarker + eightDirs[i];
                    if (!IsAliveRobotAt(p) && !Map.IsPit(p.X, p.Y))
                    {
                        Direction d = Direction.Up;
                        for (int k = 0; k < 4; k++)
                        {
                            l.Add(new RobotPosition(p, d));
                            d = d.NextCW();
                        }
                    }
                }
            }
            return l;
        }

        /// <summary>
        /// Marks the robot as destroyed for the rest of the round and costs it a life. Damage is
        /// set to 2 and any power-down state is cleared. The robot stays in PlayingRobots, and
        /// CleanUp later decides whether it comes back or moves to DeadRobots.
        /// </summary>
        public void Die(Robot r)
        {
            r.AliveThisRound = false;
            r.DecLives();
            r.Damage = 2;
            r.PowerDown = false;
            r.PowerDownNextRound = false;
            
            if (returnCardsFromDeadRobots)
            {
                // Every register is emptied and unlocked, locked ones included, so none of this
                // robot's cards carry into the next round.
                for (int k = 0; k < Registers.NUM_REGISTERS; k++)
                {
                    if (r.Registers[k].Card != null)
                    {
                        Cards.ReturnCard(r.Registers[k].Card);
                        r.Registers[k].Card = null;
                    }
                    r.Registers[k].Locked = false;
                }
            }
        }

        /// <summary>
        /// Called after every phase step, so a robot that ends any move on a pit cell is logged and
        /// destroyed before the next step is prepared. Robots already destroyed are skipped, so no
        /// robot is destroyed twice by the same pit.
        /// </summary>
        public void CheckPits()
        {
            for (int i = 0; i < PlayingRobots.Count; i++)
            {
                if (PlayingRobots[i].AliveThisRound && Map.IsPit(PlayingRobots[i].RobotPosition.X, PlayingRobots[i].RobotPosition.Y))
                {
                    Log.Pitfall(PlayingRobots[i]);
                    Die(PlayingRobots[i]);
                }
            }
        }

        /// <summary>
        /// Initiates a round (for usage in console version).
        /// </summary>
        public void InitiateRound()
        {
            // Robots in power-down this round have all their damage removed. PowerDown for this
            // round was set by the previous CleanUp.
            for (int i = 0; i < PlayingRobots.Count; i++)
            {
                if (PlayingRobots[i].PowerDown)
                {
                    PlayingRobots[i].Damage = 0;
                }
            }
            
            // Resetting both counters puts the cursor at the move phase of register 0. That phase
            // must be prepared before GetAffectedPositions or ExecuteNextPhase is used, because
            // MovePhase builds its ordered robot list there.
            nextRegister = 0;
            nextPhase = 0;
            phases[0].PrepareExecution(0);
        }

        /// <summary>
        /// Gettor method for next pahse's name (for usage in console version).
        /// </summary>
        /// <returns>
        /// The next phase's name, if there will be one, else null.
        /// </returns>
        public string GetNextPhaseName()
        {
            // nextRegister equals NUM_REGISTERS once the last register has finished; every query
            // method treats this as the end of the round.
            if (nextRegister == Registers.NUM_REGISTERS)
            {
                return null;
            }
            return phases[nextPhase].GetName();
        }

        /// <summary>
        /// Gettor method for next phase's identifier.
        /// </summary>
        /// <returns>
        /// The next phase's identifier, if there will be one, else null.
        /// </returns>
        public string GetNextPhaseIdentifier()
        {
            if (nextRegister == Registers.NUM_REGISTERS)
            {
                return null;
            }
            return phases[nextPhase].GetIdentifier();
        }

        /// <summary>
        /// Gettor method for register which is about to be executed.
        /// </summary>
        /// <returns>
        /// The register which is about to be executed.
        /// </returns>
        public int GetActExecutingRegister()
        {
            return nextRegister;
        }

        /// <summary>
        /// Method which returns if there's a next phase.
        /// </summary>
        /// <returns>
        /// If there's a phase that will be executed.
        /// </returns>
        public bool HasNextPhase()
        {
            return nextRegister < Registers.NUM_REGISTERS;
        }

        /// <summary>
        /// Gettor method for positions which will be affected by next phases execution.
        /// </summary>
        /// <returns>
        /// An array of positions which will be affected by next phase's execution.
        /// </returns>
        public Position[] GetAffectedPositions()
        {
            // Returns null after the round's last register, just like the other queries. The
            // phases themselves also return null when nothing will be affected.
            if (nextRegister == Registers.NUM_REGISTERS)
            {
                return null;
            }
            return phases[nextPhase].GetAffectedPositions();
        }

        /// <summary>
        /// Gettor method for a robot which will be affected by next phases execution at the moment.
        /// </summary>
        /// <returns>
        /// A robot which will be affected by the next phase's execution.
        /// </returns>
        public Robot GetAffectedRobot()
        {
            // Only MovePhase reports a robot, namely the one whose card runs next; every other
            // phase returns null.
            if (nextRegister == Registers.NUM_REGISTERS)
            {
                return null;
            }
            return phases[nextPhase].GetAffectedRobot();
        }

        /// <summary>
        /// Method for removing old cards and supplying robots with new cards for a new round.
        /// </summary>
        private void CleanUp()
        {
            // Runs once after the last register. A robot that asked for power-down during this
            // round enters it now, and any other robot leaves it.
            for (int i = 0; i < PlayingRobots.Count; i++)
            {
                if (PlayingRobots[i].PowerDownNextRound)
                {
                    PlayingRobots[i].PowerDownNextRound = false;
                    PlayingRobots[i].PowerDown = true;
                }
                else
                {
                    PlayingRobots[i].PowerDown = false;
                }
                
                // Only cards in unlocked registers are returned, so locked registers keep their
                // cards into the next round. The package is shuffled after each robot's cards go
                // back.
                if (returnCardsFromDeadRobots)
                {
                    for (int k = 0; k < Registers.NUM_REGISTERS; k++)
                    {
                        if (!PlayingRobots[i].Registers[k].Locked && PlayingRobots[i].Registers[k].Card != null)
                        {
                            Cards.ReturnCard(PlayingRobots[i].Registers[k].Card);
                            PlayingRobots[i].Registers[k].Card = null;
                        }
                    }
                    Cards.Shuffle();
                }
                // A destroyed robot with lives left and PCDriven set is passed to its engine's
                // RobotDied together with the candidates from GetPossibleReturnPositions, and is
                // then made alive again. A destroyed robot without PCDriven stays not alive here.
                // Robots with no lives left move to DeadRobots, and the index steps back so the
                // robot that slides into this slot is not skipped.
                if (!PlayingRobots[i].AliveThisRound)
                {
                    if (PlayingRobots[i].Lives > 0)
                    {
                        if (PlayingRobots[i].PCDriven)
                        {
                            PlayingRobots[i].Engine.RobotDied(this, PlayingRobots[i], GetPossibleReturnPositions(PlayingRobots[i]));
                            PlayingRobots[i].AliveThisRound = true;
                        }
                    }
                    else
                    {
                        DeadRobots.Add(PlayingRobots[i]);
                        PlayingRobots.RemoveAt(i);
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Method for executing next phase (for console version).
        /// </summary>
        /// <returns>
        /// Whether there will be a next phase for numbering.
        /// </returns>
        public bool ExecuteNextPhase()
        {
            // Advances the game by one step. When a phase's ExecutePhase returns true, it still
            // has work in this register (the move phase runs one robot's card per step), so the
            // cursor stays on it. Otherwise the cursor moves on, and the next phase is prepared
            // only after the pit check, so its preview reflects the board after the step.
            if (nextRegister == Registers.NUM_REGISTERS)
            {
                return false;
            }

            int nextPhase2 = nextPhase;
            if (!phases[nextPhase].ExecutePhase(nextRegister))
            {
                nextPhase2++;
            }
            CheckPits();
            // The upper bound leaves the wrap to the next register to the block below, which
            // prepares phase 0 for the new register instead.
            if (nextPhase2 > nextPhase && nextPhase2 < phases.Count)
            {
                phases[nextPhase2].PrepareExecution(nextRegister);
            }
            nextPhase = nextPhase2;
            // Trace: when the touch phase, at index 6, of register 0 finishes, nextPhase becomes
            // 7, equal to the phase count, so it wraps to 0 and nextRegister becomes 1. After the
            // last register, CleanUp runs and false is returned. Later calls also return false
            // until InitiateRound resets the counters.
            if (nextPhase == phases.Count)
            {
                nextPhase = 0;
                nextRegister++;
                if (nextRegister == Registers.NUM_REGISTERS)
                {
                    CleanUp();
                    return false;
                }
                else
                {
                    phases[0].PrepareExecution(nextRegister);
                }
            }
            return true;
        }

        /// <summary>
        /// Executes a single register.
        /// </summary>
        /// <param name="register">
        /// Register to be executed.
        /// </param>
        public void ExecutePhases(int register)
        {
            // Runs every phase of one register to completion without using the stepping cursor; it
            // neither changes nextRegister nor calls CleanUp. Each phase repeats while
            // ExecutePhase reports more work, with a pit check after each step. The next phase is
            // prepared only after the previous one has finished.
            phases[0].PrepareExecution(register);
            for (int i = 0; i < phases.Count; i++)
            {
                while (phases[i].ExecutePhase(register))
                {
                    CheckPits();
                }
                CheckPits();
                if (i + 1 < phases.Count)
                {
                    phases[i + 1].PrepareExecution(register);
                }
            }
        }

        /// <summary>
        /// Enables the GameCore to type the phases, for easier output and input.
        /// </summary>
        private interface IPhase
        {
            /// <summary>
            /// Each phase is used in two stages. PrepareExecution works out what the phase will do
            /// in a register and which cells or robot it will affect. ExecutePhase then applies it
            /// and returns true while more steps remain in the same register.
            /// </summary>
            void PrepareExecution(int register);
            bool ExecutePhase(int register);
            string GetName();
            string GetIdentifier();
            Position[] GetAffectedPositions();
            Robot GetAffectedRobot();
        }

        /// <summary>
        /// Class for the movement phase.
        /// </summary>
        private class MovePhase : IPhase
        {
            /// <summary>
            /// on holds the powered-on robots in card priority order for the current register,
            /// nextIndex points at the next robot in it, and r is the register being executed.
            /// </summary>
            private GameCore gc;
            private Position[] affectedPositions = null;
            private List<Robot> on = new List<Robot>();
            private int nextIndex;
            private int r;

            public MovePhase(GameCore gc)
            {
                this.gc = gc;
            }

            public string GetIdentifier()
            {
                return "MOVE";
            }

            public string GetName()
            {
                return "Robots move";
            }

            public Position[] GetAffectedPositions()
            {
                return affectedPositions;
            }

            /// <summary>
            /// Prepares for a register to be executed.
            /// </summary>
            /// <param name="register">
            /// Register number to be prepared for execution.
            /// </param>
            public void PrepareExecution(int register)
            {
                // Robots in power-down are left out, so their registers are never read by this
                // phase.
                Debug.Assert(register >= 0 & register < Registers.NUM_REGISTERS);
                List<Robot> alive = gc.GetAlive();
                on.Clear();
                for (int i = 0; i < alive.Count; i++)
                {
                    if (!alive[i].PowerDown)
                    {
                        on.Add(alive[i]);
                    }
                }
                // Sorts highest priority first: the comparison subtracts r1's priority from r2's,
                // so a card with priority 500 comes before one with 300. Every robot in the list
                // must hold a card in this register, because the card is read directly.
                on.Sort((r1, r2) => { return r2.Registers[register].Card.GetPriority() - r1.Registers[register].Card.GetPriority(); });//sort by priority
                nextIndex = 0;
                r = register;
                PrepareNextRobot();
            }

            /// <summary>
            /// Moves nextIndex to the next robot that is still alive, skipping robots destroyed by
            /// earlier cards in this register, and works out the cells its card will pass for
            /// display. Returns false and clears the preview when no robot remains.
            /// </summary>
            private bool PrepareNextRobot()
            {
                for (; nextIndex < on.Count; nextIndex++)
                {
                    if (on[nextIndex].AliveThisRound)
                    {
                        affectedPositions = on[nextIndex].Registers[r].Card.GetActuallyPassedPositions(gc, on[nextIndex], gc.PlayingRobots);
                        return true;
                    }
                }
                affectedPositions = null;
                return false;
            }

            /// <summary>
            /// Applies one robot's card per call and returns whether another alive robot follows,
            /// which keeps the cursor on this phase. With three robots where the first destroys the
            /// second, the first call applies robot one and returns true, and the second call
            /// applies robot three and returns false.
            /// </summary>
            public bool ExecutePhase(int register)
            {
                if (nextIndex < on.Count)
                {
                    gc.Log.CardExecuted(on[nextIndex], on[nextIndex].Registers[register].Card);
                    on[nextIndex].Registers[r].Card.Apply(on[nextIndex]);
                    nextIndex++;
                    return PrepareNextRobot();
                }
                else
                {
                    return false;
                }
            }


            public Robot GetAffectedRobot()
            {
                if (nextIndex < on.Count)
                {
                    return on[nextIndex];
                }
                else return null;
            }
        }

        /// <summary>
        /// Class for conveyor belts.
        /// </summary>
        private class ConveyorBeltPhase : IPhase
        {
            /// <summary>
            /// expressOnly selects the express-only pass. alive, moving and newPoss line up by
            /// index; PrepareExecution fills them and ExecutePhase uses them.
            /// </summary>
            private GameCore gc;
            private bool expressOnly;
            private List<Robot> alive;
            private bool[] moving;

            public string GetIdentifier()
            {
                return GetName();
            }

            public string GetName()
            {
                return expressOnly ? "Express Conveyor belts" : "Conveyor belts";
            }

            private Position[] affectedPositions = null;
            private List<KeyValuePair<Position, Direction>> newPoss = new List<KeyValuePair<Position, Direction>>();
            private List<Position> aPositions = new List<Position>();

            public ConveyorBeltPhase(GameCore gc, bool expressOnly)
            {
                this.gc = gc;
                this.expressOnly = expressOnly;
            }

            public Position[] GetAffectedPositions()
            {
                return affectedPositions;
            }

            /// <summary>
            /// Prepares for a register to be executed.
            /// </summary>
            /// <param name="register">
            /// Register number to be prepared for execution.
            /// </param>
            public void PrepareExecution(int register)
            {
                Debug.Assert(register >= 0 & register < Registers.NUM_REGISTERS);
                alive = gc.GetAlive();

                newPoss.Clear();
                // For each alive robot, works out the cell and facing it would have after this
                // belt pass. A robot moves only if it stands on a belt that takes part in this
                // pass and no wall blocks the belt's output side of its cell. Otherwise its entry
                // keeps its current cell and facing, so the indices stay lined up with alive.
                for (int i = 0; i < alive.Count; i++)
                {
                    ConveyorBelt c1, c2;
                    if (gc.Map.HasItem(alive[i].RobotPosition.X, alive[i].RobotPosition.Y) && (c1 = gc.Map.GetItem(alive[i].RobotPosition.X, alive[i].RobotPosition.Y) as ConveyorBelt) != null && (!expressOnly || c1.Express)
                        && !gc.Map.HasWall(alive[i].RobotPosition.X, alive[i].RobotPosition.Y, c1.Output))
                    {
                        Position newPos = c1.Output.GetNextPos(alive[i].RobotPosition);
                        Direction newDir = alive[i].Dir;
                        // When the cell reached is another belt taking part in this pass, and that
                        // belt accepts input from the first belt's output direction, the robot
                        // turns with the belt.
                        if (gc.Map.HasItem(newPos.X, newPos.Y) && (c2 = gc.Map.GetItem(newPos.X, newPos.Y) as ConveyorBelt) != null && (!expressOnly || c2.Express) && c2.IsInput(c1.Output))
                        {
                            // The facing is rotated by the difference between the two belts'
                            // output directions, taken as enum values modulo 4. For example,
                            // facing 0 with outputs 1 then 2 gives (4 + 0 + 2 - 1) % 4 = 1. The
                            // added 4 keeps the sum non-negative when the second output is
                            // smaller.
                            newDir = (Direction)((4 + (int)alive[i].Dir + (int)c2.Output - (int)c1.Output ) % 4);
                        }
                        newPoss.Add(new KeyValuePair<Position, Direction>(newPos, newDir));
                    }
                    else
                    {
                        newPoss.Add(new KeyValuePair<Position, Direction>(alive[i].RobotPosition, alive[i].Dir));
                    }
                }

                moving = new bool[alive.Count];
                for (int i = 0; i < moving.Length; i++)
                {
                    moving[i] = true;
                }
                // Any two robots that would end on the same cell, or would swap cells, are both
                // kept from moving in this pass. With robots on cells A and B whose belts send
                // them to B and A, neither moves.
                for (int i = 0; i < alive.Count; i++)
                {
                    for (int j = i + 1; j < alive.Count; j++)
                    {
                        if (newPoss[i].Key == newPoss[j].Key || (newPoss[i].Key == alive[j].RobotPosition && newPoss[j].Key == alive[i].RobotPosition))
                        {
                            moving[i] = moving[j] = false;
                        }
                    }
                }

                // For each robot that will actually change cells, the preview lists its current
                // cell followed by its destination.
                aPositions.Clear();
                for (int i = 0; i < alive.Count; i++)
                {
                    if (moving[i])
                    {
                        if (alive[i].RobotPosition != newPoss[i].Key)
                        {
                            aPositions.Add(alive[i].RobotPosition);
                            aPositions.Add(newPoss[i].Key);
                        }
                    }
                }

                if (aPositions.Count == 0)
                {
                    affectedPositions = null;
                }
                else
                {
                    affectedPositions = new Position[aPositions.Count];
                    for (int i = 0; i < affectedPositions.Length; i++)
                    {
                        affectedPositions[i] = aPositions[i];
                    }
                }
            }

            /// <summary>
            /// Applies every move in one step and always returns false. Robots marked as blocked
            /// keep their cell and facing, and only robots that changed cell are logged.
            /// </summary>
            public bool ExecutePhase(int register)
            {
                for (int i = 0; i < alive.Count; i++)
                {
                    if (moving[i])
                    {
                        bool moved = alive[i].RobotPosition != newPoss[i].Key;
                        alive[i].RobotPosition = newPoss[i].Key;
                        alive[i].Dir = newPoss[i].Value;
                        if (moved)
                        {
                            gc.Log.CBMove(alive[i]);
                        }
                    }
                }
                affectedPositions = null;
                return false;
            }

            public Robot GetAffectedRobot()
            {
                return null;
            }
        }

        /// <summary>
        /// Class for pushers.
        /// </summary>
        private class PusherPhase : IPhase
        {
            /// <summary>
            /// Small struct type for necessary pusher informations.
            /// </summary>
            private struct PusherInfo
            {
                public Position Pos;
                public Direction Dir;
                public Pusher Pusher;

                public PusherInfo(Position pos, Direction dir, Pusher pusher)
                {
                    Pos = pos;
                    Dir = dir;
                    Pusher = pusher;
                }
            }

            /// <summary>
            /// Pushers are collected from the map once, when the phase is built.
            /// </summary>
            private GameCore gc;
            private List<PusherInfo> pushers;

            public string GetIdentifier()
            {
                return GetName();
            }

            public string GetName()
            {
                return "Pushers push";
            }

            private Position[] affectedPositions = null;
            private List<Robot> affectedRobots = new List<Robot>();
            private List<Direction> directions = new List<Direction>();
            private List<Position> aPositions = new List<Position>();

            public PusherPhase(GameCore gc)
            {
                this.gc = gc;
                pushers = new List<PusherInfo>();
                // Scans every cell of the Map.SIZE by Map.SIZE board. A cell can hold several
                // board elements, and every pusher among them is recorded with its cell and
                // direction.
                for (int i = 0; i < Map.SIZE; i++)
                {
                    for (int j = 0; j < Map.SIZE; j++)
                    {
                        if (gc.Map.GetItem(i, j) != null)
                        {
                            foreach (BoardElement be in gc.Map.GetItem(i, j).Elements())
                            {
                                Pusher p = be as Pusher;
                                if (p != null)
                                {
                                    pushers.Add(new PusherInfo(new Position(i, j), p.Direction, p));
                                }
                            }
                        }
                    }
                }
            }

            public Position[] GetAffectedPositions()
            {
                return affectedPositions;
            }

            /// <summary>
            /// Prepares for a register to be executed.
            /// </summary>
            /// <param name="register">
            /// Register number to be prepared for execution.
            /// </param>
            public void PrepareExecution(int register)
            {
                Debug.Assert(register >= 0 & register < Registers.NUM_REGISTERS);
                List<Robot> alive = gc.GetAlive();

                affectedRobots.Clear();
                directions.Clear();

                aPositions.Clear();
                // For every pusher active in this register, a robot on the pusher's cell is queued
                // to move one cell opposite to the pusher's direction, and the cells that move
                // would pass are added to the preview.
                for (int i = 0; i < pushers.Count; i++)
                {
                    if (pushers[i].Pusher.IsActive(register))
                    {
                        for (int j = 0; j < alive.Count; j++)
                        {
                            if (pushers[i].Pos == alive[j].RobotPosition)
                            {
                                affectedRobots.Add(alive[j]);
                                directions.Add(pushers[i].Dir.Opposite());
                                aPositions.AddRange(Robot.GetActuallyPassedPositions(gc, alive[j], alive, 1, pushers[i].Dir.Opposite()));
                            }
                        }
                    }
                }

                if (aPositions.Count == 0)
                {
                    affectedPositions = null;
                }
                else
                {
                    affectedPositions = new Position[aPositions.Count];
                    for (int i = 0; i < affectedPositions.Length; i++)
                    {
                        affectedPositions[i] = aPositions[i];
                    }
                }
            }

            /// <summary>
            /// Moves the queued robots in queue order and then clears the queue, so a second call
            /// in the same register pushes nothing.
            /// </summary>
            public bool ExecutePhase(int register)
            {
                for (int i = 0; i < affectedRobots.Count; i++)
                {
                    affectedRobots[i].Move(1, directions[i]);
                    gc.Log.Pushed(affectedRobots[i]);
                }
                affectedRobots.Clear();
                directions.Clear();
                affectedPositions = null;
                return false;
            }

            public Robot GetAffectedRobot()
            {
                return null;
            }
        }

        /// <summary>
        /// Class for rotation gears.
        /// </summary>
        private class GearPhase : IPhase
        {
            private GameCore gc;

            public string GetIdentifier()
            {
                return GetName();
            }

            public string GetName()
            {
                return "Gears rotate";
            }

            private Position[] affectedPositions = null;
            private List<Position> aPositions = new List<Position>();

            public GearPhase(GameCore gc)
            {
                this.gc = gc;
            }

            public Position[] GetAffectedPositions()
            {
                return affectedPositions;
            }

            /// <summary>
            /// Prepares for a register to be executed.
            /// </summary>
            /// <param name="register">
            /// Register number to be prepared for execution.
            /// </param>
            public void PrepareExecution(int register)
            {
                Debug.Assert(register >= 0 & register < Registers.NUM_REGISTERS);
                // Only collects the cells of alive robots standing on a gear, for the preview.
                List<Robot> alive = gc.GetAlive();
                
                aPositions.Clear();
                for (int i = 0; i < alive.Count; i++)
                {
                    Gear g;
                    if (gc.Map.HasItem(alive[i].RobotPosition.X, alive[i].RobotPosition.Y) && (g = gc.Map.GetItem(alive[i].RobotPosition.X, alive[i].RobotPosition.Y) as Gear) != null)
                    {
                        aPositions.Add(alive[i].RobotPosition);
                    }
                }

                if (aPositions.Count == 0)
                {
                    affectedPositions = null;
                }
                else
                {
                    affectedPositions = new Position[aPositions.Count];
                    aPositions.CopyTo(affectedPositions);
                }
            }

            public bool ExecutePhase(int register)
            {
                Debug.Assert(register >= 0 & register < Registers.NUM_REGISTERS);
                // Looks the gears up again from the robots' current cells rather than from the
                // prepared list, and applies each gear's rotation to the robot standing on it.
                List<Robot> alive = gc.GetAlive();
                for (int i = 0; i < alive.Count; i++)
                {
                    Gear g;
                    if (gc.Map.HasItem(alive[i].RobotPosition.X, alive[i].RobotPosition.Y) && (g = gc.Map.GetItem(alive[i].RobotPosition.X, alive[i].RobotPosition.Y) as Gear) != null)
                    {
                        g.Apply(alive[i]);
                        gc.Log.GearRotation(alive[i], g);
                    }
                }
                affectedPositions = null;
                return false;
            }

            public Robot GetAffectedRobot()
            {
                return null;
            }
        }

        /// <summary>
        /// Class for lasers.
        /// </summary>
        private class LaserPhase : IPhase
        {
            private struct LaserInfo
            {
                public Position Pos;
                public Direction Dir;
                public int Damage;

                public LaserInfo(Position pos, Direction dir, int damage)
                {
                    Pos = pos;
                    Dir = dir;
                    Damage = damage;
                }
            }

            /// <summary>
            /// Wall lasers are cached from the map when the phase is built, each with its cell,
            /// direction and damage.
            /// </summary>
            private GameCore gc;
            private List<LaserInfo> lasers;

            public string GetIdentifier()
            {
                return "L2";
            }

            public string GetName()
            {
                return "Lasers fire";
            }

            private Position[] affectedPositions = null;
            
            public LaserPhase(GameCore gc)
            {
                this.gc = gc;
                lasers = new List<LaserInfo>();
                for (int i = 0; i < Map.SIZE; i++)
                {
                    for (int j = 0; j < Map.SIZE; j++)
                    {
                        if (gc.Map.GetItem(i, j) != null)
                        {
                            foreach (BoardElement be in gc.Map.GetItem(i, j).Elements())
                            {
                                Laser l = be as Laser;
                                if (l != null)
                                {
                                    lasers.Add(new LaserInfo(new Position(i, j), l.Direction, l.Damage));
                                }
                            }
                        }
                    }
                }
            }

            public Position[] GetAffectedPositions()
            {
                return affectedPositions;
            }

            /// <summary>
            /// Prepares for a register to be executed.
            /// </summary>
            /// <param name="register">
            /// Register number to be prepared for execution.
            /// </param>
            public void PrepareExecution(int register)
            {
                Debug.Assert(register >= 0 & register < Registers.NUM_REGISTERS);
                List<Robot> alive = gc.GetAlive();
                // hits lines up with alive and adds up the damage each robot will take in this
                // register.
                int[] hits = new int[alive.Count];
                for (int i = 0; i < hits.Length; i++)
                {
                    hits[i] = 0;
                }
                // Each wall laser is traced from its own cell in the direction opposite to its
                // Direction, so a robot on the laser's own cell is hit first. The first alive
                // robot met stops the beam and takes the laser's Damage. The beam also stops at a
                // wall on the far side of the current cell, or when the next cell holds no board
                // item.
                for (int i = 0; i < lasers.Count; i++)
                {
                    LaserInfo l = lasers[i];
                    Position endPos = l.Pos;
                    Position next = endPos;
                    Direction d = l.Dir.Opposite();
                    bool hit = false;
                    do
                    {
                        endPos = next;
                        for(int j = 0; j < alive.Count; j++)
                        {
                            if(endPos == alive[j].RobotPosition)
                            {
                                hits[j] += l.Damage;
                                hit = true;
                                break;
                            }
                        }
                        if (hit)
                        {
                            break;
                        }
                        next = d.GetNextPos(endPos);
                    }
                    while (!gc.Map.HasWall(endPos.X, endPos.Y, d) && gc.Map.HasItem(next.X, next.Y));
                }
                // Each alive robot not in power-down fires one point of damage along its facing.
                // The first cell checked is the neighbouring one, so a robot never hits itself.
                // The shot stops at the first robot, at a wall, or once it has checked a cell with
                // no board item.
                for (int i = 0; i < alive.Count; i++)
                {
                    if (!alive[i].PowerDown)
                    {
                        Position endpos = alive[i].RobotPosition;
                        Direction d = alive[i].Dir;
                        bool hit = false;
                        while (!hit && !gc.Map.HasWall(endpos.X, endpos.Y, d) && gc.Map.HasItem(endpos.X, endpos.Y))
                        {
                            endpos = d.GetNextPos(endpos);
                            for(int j = 0; j < alive.Count; j++)
                            {
                                if(endpos == alive[j].RobotPosition)
                                {
                                    hits[j]++;
                                    hit = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                // Hits are stored on the robots in LaserHits, which ExecutePhase reads; this also
                // resets LaserHits to 0 for robots that were not hit. The preview lists the cell
                // of each robot that will take damage.
                int cnt = 0;
                for (int i = 0; i < alive.Count; i++)
                {
                    alive[i].LaserHits = hits[i];
                    if(hits[i] > 0)
                    {
                        cnt++;
                    }
                }
                if (cnt > 0)
                {
                    affectedPositions = new Position[cnt];
                    cnt = 0;
                    for(int i = 0; i < alive.Count; i++)
                    {
                        if(alive[i].LaserHits > 0)
                        {
                            affectedPositions[cnt] = alive[i].RobotPosition;
                            cnt++;
                        }
                    }
                }
                else
                {
                    affectedPositions = null;
                }
            }

            public bool ExecutePhase(int register)
            {
                // Goes through PlayingRobots and relies on the LaserHits set during preparation.
                // All hits are settled robot by robot in a single step.
                List<Robot> alive = gc.PlayingRobots;
                for(int i = 0; i < alive.Count; i++)
                {
                    Robot r = alive[i];
                    if(r.LaserHits > 0)
                    {
                        // Shields used cancel hits one for one. For example, 2 hits on a robot
                        // with Damage 3 and one shield used give 2 + 3 - 1 = 4. If that exceeds
                        // Robot.MAX_DAMAGE the robot is destroyed through Die; otherwise Damage
                        // becomes 4. The used shields are then deducted and both counters are
                        // reset for the next register.
                        if(r.LaserHits + r.Damage - r.ShieldsUsed > Robot.MAX_DAMAGE)
                        {
                            gc.Die(r);
                        }
                        else
                        {
                            r.Damage += r.LaserHits - r.ShieldsUsed;
                        }
                        gc.Log.LaserDamage(r, r.LaserHits - r.ShieldsUsed);
                        r.Shields -= r.ShieldsUsed;
                        r.ShieldsUsed = 0;
                        r.LaserHits = 0;
                    }
                }
                affectedPositions = null;
                return false;
            }

            public Robot GetAffectedRobot()
            {
                return null;
            }
        }

        /// <summary>
        /// Class for touching flags and repair sites.
        /// </summary>
        private class TouchPhase : IPhase
        {
            /// <summary>
            /// Has no preview and does nothing in PrepareExecution; all its work happens in its
            /// single ExecutePhase step.
            /// </summary>
            private GameCore gc;

            public Robot GetAffectedRobot()
            {
                return null;
            }

            public string GetIdentifier()
            {
                return GetName();
            }

            public string GetName()
            {
                return "Touch flags";
            }

            public TouchPhase(GameCore gc)
            {
                this.gc = gc;
            }

            public Position[] GetAffectedPositions()
            {
                return null;
            }

            /// <summary>
            /// Prepares for a register to be executed.
            /// </summary>
            /// <param name="register">
            /// Register number to be prepared for execution.
            /// </param>
            public void PrepareExecution(int register)
            {
            }

            public bool ExecutePhase(int register)
            {
                Debug.Assert(register >= 0 & register < Registers.NUM_REGISTERS);
                List<Robot> alive = gc.GetAlive();
                for (int i = 0; i < alive.Count; i++)
                {
                    // The item is read from the robot's cell. The type test compares exact types,
                    // so only an object whose runtime type is RepairSite counts as a repair site
                    // here.
                    BoardItem b = gc.Map.GetItem(alive[i].RobotPosition.X, alive[i].RobotPosition.Y);
                    // set up archivmarker
                    if (b.GetType() == typeof(RepairSite) || gc.Map.HasFlag(alive[i].RobotPosition.X, alive[i].RobotPosition.Y))
                    {
                        alive[i].ArchiveMarker = alive[i].RobotPosition;
                        // Repairs and shields are granted only when the register index is 4, while
                        // the archive marker update above happens in every register.
                        if (register == 4)
                        {
                            alive[i].DecDamage();
                            RepairSite r;
                            if ((r = b as RepairSite) != null && r.AddsShield)
                            {
                                alive[i].AddShields(1);
                            }
                        }
                    }

                    // look if a flag has been reached
                    if (gc.Map.HasFlag(alive[i].RobotPosition.X, alive[i].RobotPosition.Y))
                    {
                        Flag f = gc.Map.GetItem(alive[i].RobotPosition.X, alive[i].RobotPosition.Y).GetFlag();
                        // A flag counts only if its number is the robot's NextFlag, so flags must
                        // be touched in number order. Touching any other flag only updates the
                        // archive marker.
                        if (f != null && f.Num == alive[i].NextFlag)
                        {
                            gc.Log.TouchFlag(alive[i], alive[i].NextFlag); //e.g. Flag 1 reached 
                            // Searches upward for the lowest flag number above the current one
                            // that exists on this map, skipping gaps in the numbering. For
                            // example, after flag 2, with no flag 3 on the map but a flag 4,
                            // NextFlag becomes 4.
                            int j = alive[i].NextFlag + 1; //Num of next flag
                            int x = 0;
                            int y = 0;
                            while (j <= Flag.NUM_FLAGS)
                            {
                                if (gc.Map.GetFlag(j, ref x, ref y))
                                {
                                    alive[i].NextFlag = j;
                                    break;//the robot's new, next flag is now set
                                }
                                j++;
                            }
                            // If no such flag exists up to Flag.NUM_FLAGS, the search ends with j
                            // one past that limit. The robot then moves from PlayingRobots to
                            // ChampionRobots, so ChampionRobots keeps the order in which robots
                            // finish. It is also removed from the local list, and the index steps
                            // back to keep the loop lined up.
                            if (j > Flag.NUM_FLAGS)
                            {
                                gc.ChampionRobots.Add(alive[i]); // if there's no flag, the robot has won
                                gc.PlayingRobots.Remove(alive[i]);
                                alive.RemoveAt(i);
                                i--;
                            }
                        }
                    }
                }
                return false;
            }
        }
    }
}
