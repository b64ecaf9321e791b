/*
 * Holds one robot's game state (position, facing, lives, damage, shields, next flag, power-down
 * flags, registers and an optional engine) plus the GameCore whose map, cards and robots it
 * consults. Static tables give names and colors by id and load one image per robot and zoom from
 * ./robots/{id}/{zoom}.png. Each robot works on its own copies of those images, rotated in place
 * when its facing changes. Moving pushes robots in the way, and setting damage locks and fills
 * registers. A copy constructor and FileRecord writing and reading let the state be duplicated and
 * saved.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

namespace RoboRally {
    public class Robot {
        public const int NUM_ROBOTS = 8;
        public const int MAX_DAMAGE = 9;

        private static String[] names = new String[] { "TWITCH", "TRUNDLE BOT", "HAMMER BOT", "HULK X90", 
            "SPIN BOT", "SQUASH BOT", "TWONKY", "ZOOM BOT" };
        public static String GetName(int robot) {
            return names[robot];
        }
        private static Color[] colors = { Color.Green, Color.Red, Color.Gray, Color.Orange, 
                                            Color.Blue, Color.Purple, Color.Yellow, Color.Aqua };

        /// <summary>
        /// Shared scratch list for GetActuallyPassedPositions, cleared at the start of each call;
        /// results are handed out as a new array.
        /// </summary>
        private static List<Position> positions = new List<Position>();

        private static Bitmap[][] robotPics = new Bitmap[NUM_ROBOTS][];
        static Robot() {
            for (int i = 0; i < NUM_ROBOTS; i++) {
                robotPics[i] = new Bitmap[BoardItem.ZOOMS];
                for (int z = 0; z < BoardItem.ZOOMS; z++) {
                    // The path is relative to the current working directory; a missing file makes
                    // the Bitmap constructor throw, so the Robot type cannot be initialized.
                    String file = "./robots/" + i.ToString() + "/" + z.ToString() + ".png";
                    robotPics[i][z] = new Bitmap(file);
                }
            }
        }

        private GameCore gc;
        private Bitmap[] pics;

        private Direction direction = Direction.Up;

        public Direction Dir {
            get { return direction; }
            set {
                if (value != direction) {
                    // The turn comes from the numeric difference of the enum values: going from
                    // value 3 to value 1 gives diff -2, a counter-clockwise Rotate by 2, which
                    // Rotate turns into two clockwise steps.
                    int diff = (int)value - (int)direction;
                    Rotate((uint)Math.Abs(diff), diff > 0);
                }
            }
        }

        /// <summary>
        /// Traces a move of move cells along d (against d if move is negative) and returns the
        /// start cell followed by every entered cell that has a map item. lastPit tracks the first
        /// cell past the run of alive robots ahead, so the walk stops once that front is blocked by
        /// a wall; after it lands on a pit, that check is dropped. The walk also stops right after
        /// the robot's own cell is a pit.
        /// </summary>
        public static Position[] GetActuallyPassedPositions(GameCore gc, Robot r, List<Robot> allRobots, int move, Direction d) {
            positions.Clear();
            positions.Add(r.RobotPosition);
            // dir moves counter toward zero, one step per iteration, so move 3 runs 3, 2, 1, 0 and
            // move -2 runs -2, -1, 0.
            int dir = move > 0 ? -1 : 1;
            Position pos = r.RobotPosition;
            if (move < 0) d = d.Opposite();
            int counter = move;
            Position lastPit = pos;
            bool testLastPit = true;

            Map m = gc.Map;

            while (counter != 0) {
                counter += dir;
                if (testLastPit && m.HasWall(lastPit.X, lastPit.Y, d)) break;
                pos = d.GetNextPos(pos);

                if (m.HasItem(pos.X, pos.Y)) {
                    positions.Add(pos);
                }

                if (testLastPit) {
                    Position tmpPos = d.GetNextPos(lastPit);
                    while (gc.IsAliveRobotAt(tmpPos) && !m.HasWall(lastPit.X, lastPit.Y, d)) {
                        lastPit = tmpPos;
                        tmpPos = d.GetNextPos(tmpPos);
                    }
                    lastPit = tmpPos;
                }

                if (m.IsPit(pos.X, pos.Y)) break;
                if (testLastPit && m.IsPit(lastPit.X, lastPit.Y))
                    testLastPit = false;
            }
            Position[] posAr = new Position[positions.Count];
            for (int i = 0; i < posAr.Length; i++) posAr[i] = positions[i];
            return posAr;
        }

        private bool powerDownNextRound = false;
        private bool powerDown = false;
        private bool aliveThisRound = true;
        private int lives = 3;
        private int damage = 0;
        private int shields = 0;
        private int laserHits = 0;
        private int shieldsUsed = 0;
        private int id = 0;

        private IRobotEngine engine;
        public IRobotEngine Engine {
            get { return engine; }
            set { engine = value; }
        }
        /// <summary>
        /// True whenever an engine is attached; a robot made by the copy constructor starts without
        /// one.
        /// </summary>
        public bool PCDriven {
            get { return Engine != null; }
        }

        private Registers registers;
        public Registers Registers {
            get { return registers; }
            private set { registers = value; }
        }

        private bool dont_turn_pic = false;
        public bool DontTurnPic {
            get { return dont_turn_pic; }
            set { dont_turn_pic = value; }
        }

        private int next_flag;
        public int NextFlag {
            get { return next_flag; }
            set { next_flag = value; }
        }

        public String RobotName { get { return names[id]; } }
        private String pname;
        public String PlayersName {
            get { return pname; }
            set { pname = value; }
        }
        public String FullName { get { return RobotName + " - " + PlayersName; } }

        public Robot(int id, GameCore gc) {
            Registers = new Registers();
            this.id = id;
            this.gc = gc;
            Debug.Assert(gc != null);
            Debug.Assert(id >= 0 && id < NUM_ROBOTS);
            // Each robot gets its own copies of the shared images, so rotating them never changes
            // robotPics.
            pics = new Bitmap[BoardItem.ZOOMS];
            for (int i = 0; i < BoardItem.ZOOMS; i++) {
                pics[i] = new Bitmap(robotPics[id][i]);
            }
            NextFlag = 1;
            direction = Direction.Up;

            Engine = null;
            DontTurnPic = false;
        }

        /// <summary>
        /// Builds a copy of r bound to another GameCore: registers are deep copied with cloned
        /// cards, the engine is left null, and LaserHits and ShieldsUsed start at zero. The images
        /// copy r's current, already rotated ones, which matches the copied direction.
        /// </summary>
        public Robot(Robot r, GameCore gc) {
            Engine = null;
            this.gc = gc;
            this.id = r.id;
            pics = new Bitmap[BoardItem.ZOOMS];
            for (int i = 0; i < BoardItem.ZOOMS; i++) {
                pics[i] = new Bitmap(r.pics[i]);
            }
            Registers = new Registers(r.Registers);
            NextFlag = r.NextFlag;
            PlayersName = r.PlayersName;
            powerDownNextRound = r.powerDownNextRound;
            powerDown = r.powerDown;
            aliveThisRound = r.aliveThisRound;
            lives = r.lives;
            damage = r.damage;
            ArchiveMarker = r.ArchiveMarker;
            RobotPosition = r.RobotPosition;
            direction = r.direction;
            DontTurnPic = r.DontTurnPic;
            shields = r.shields;
        }

        public Bitmap GetRobotPic(int zoom) {
            return pics[zoom];
        }
        public void Draw(Graphics g) {
            int zoom = gc.Map.Zoom;
            int size = BoardItem.GetSizeFromZoom(zoom);
            // The pixel position is the cell times the tile size; e.g. cell (3, 2) with 40-pixel
            // tiles draws at (120, 80).
            int xx = RobotPosition.X * size;
            int yy = RobotPosition.Y * size;
            g.DrawImage(pics[zoom], xx, yy);
        }

        public bool PowerDownNextRound {
            get { return powerDownNextRound; }
            set { powerDownNextRound = value; }
        }
        public bool PowerDown {
            get { return powerDown; }
            set { powerDown = value; }
        }
        public bool AliveThisRound {
            get { return aliveThisRound; }
            set { aliveThisRound = value; }
        }
        public int Lives {
            get { return lives; }
            set { lives = (value >= 0) ? value : 0; }
        }
        /// <summary>
        /// Losing a life also costs one shield, marks the robot dead for this round and moves it to
        /// its archive marker. Setting Damage to 2 goes through the setter, which unlocks all five
        /// registers.
        /// </summary>
        public void DecLives() {
            if (lives > 0) lives--;
            AddShields(-1);
            aliveThisRound = false;
            Damage = 2;
            RobotPosition = ArchiveMarker;
        }
        public int Damage {
            get { return damage; }
            // Clamps damage to 0..MAX_DAMAGE, then unlocks registers below index 9 - damage and
            // locks the rest, filling empty locked ones with the next card from gc.Cards. E.g.
            // damage 6 unlocks registers 0 to 2 and locks 3 and 4; damage 4 or less unlocks all
            // five.
            set {
                damage = (value >= 0) ? value : 0;
                if (damage > MAX_DAMAGE) damage = MAX_DAMAGE;
                int i = 0;
                for (; i < Registers.NUM_REGISTERS && i < MAX_DAMAGE - Damage; i++) {
                    Registers[i].Locked = false;
                }
                for (i = MAX_DAMAGE - Damage; i < Registers.NUM_REGISTERS; i++) {
                    Registers[i].Locked = true;
                    if (Registers[i].Card == null) {
                        Registers[i].Card = gc.Cards.NextCard();
                    }
                }
            }
        }
        public void IncDamage() {
            // Reaching MAX_DAMAGE, or calling this while already at it, costs a life, which resets
            // damage to 2.
            if (damage < MAX_DAMAGE) Damage += 1;
            if (damage == MAX_DAMAGE) DecLives();
        }
        public void DecDamage() {
            if (damage > 0) Damage -= 1;
        }
        public int Shields {
            get { return shields; }
            // Negative values become 0, so AddShields(-1) at zero shields leaves 0.
            set { shields = (value >= 0) ? value : 0; }
        }
        public void AddShields(int i) {
            Shields += i;
        }

        private Position archiveMarker;
        public Position ArchiveMarker {
            get { return archiveMarker; }
            set { archiveMarker = value; }
        }

        private Position robotPosition;
        public Position RobotPosition {
            get {
                return robotPosition;
            }
            set { robotPosition = value; }
        }

        /// <summary>
        /// Positive hm moves along the facing, negative hm moves backwards the same number of
        /// cells, and zero does nothing.
        /// </summary>
        public void Move(int hm) {
            if (hm > 0) {
                Move((uint)hm, Dir);
            } else if (hm < 0) {
                Move((uint)(-hm), Dir.Opposite());
            }
        }

        public void Move(uint hm, Direction dir) {
            // Steps one cell at a time, and gc.CheckPits runs after each step. The loop ends early
            // when a step is blocked or the robot is no longer alive this round.
            while (hm > 0 && aliveThisRound) {
                if (!Move(dir)) break;
                gc.CheckPits();
                --hm;
            }
        }

        /// <summary>
        /// Fails when a wall is on that side of the robot's cell. A robot in the target cell is
        /// pushed first by the same rule, recursively, and if that push fails neither robot moves.
        /// Pushed robots do not trigger CheckPits here.
        /// </summary>
        private bool Move(Direction dir) {
            if (gc.Map.HasWall(RobotPosition.X, RobotPosition.Y, dir)) {
                return false;
            }
            Position pos = dir.GetNextPos(RobotPosition);
            Robot r = gc.GetRobot(pos);
            if (r == null || r.Move(dir)) {
                RobotPosition = pos;
                return true;
            }
            return false;
        }

        public void Rotate(uint hm, bool cw) {
            // Reduces the turn to 0..3 clockwise quarter turns; e.g. 1 counter-clockwise becomes 3
            // clockwise, and 5 clockwise becomes 1. Images turn once by the whole angle unless
            // DontTurnPic is set, while direction steps NextCW hm times.
            hm = hm % 4;
            if (!cw) hm = (4 - hm) % 4;
            if (hm != 0) {
                RotateFlipType rft = RotateFlipType.Rotate90FlipNone;
                switch (hm) {
                    case 1: rft = RotateFlipType.Rotate90FlipNone; break;
                    case 2: rft = RotateFlipType.Rotate180FlipNone; break;
                    case 3: rft = RotateFlipType.Rotate270FlipNone; break;
                }
                if (!DontTurnPic) {
                    for (int i = 0; i < pics.Length; i++) {
                        pics[i].RotateFlip(rft);
                    }
                }
                while (hm != 0) {
                    direction = direction.NextCW();
                    hm--;
                }
            }
        }
        

        public int LaserHits {
            get { return laserHits; }
            set { laserHits = value; }
        }

        public int ShieldsUsed {
            get { return shieldsUsed; }
            set { shieldsUsed = value; }
        }

        public int Id { get { return id; } }

        /// <summary>
        /// The hash uses the id while Equals is reference equality, so a robot made by the copy
        /// constructor has the same hash but is not equal.
        /// </summary>
        public override int GetHashCode() {
            return id;
        }

        public Color GetColor() {
            return colors[id];
        }

        public override bool Equals(object obj) {
            return this == obj;
        }

        public void WriteToFileRecord(FileRecord fr) {
            // Field order here must match ReadFromFileRecord exactly; an empty register is written
            // as priority -1 and unlocked.
            fr.Reset();
            fr.Write(DontTurnPic);
            fr.Write(NextFlag);
            fr.Write(PlayersName);
            fr.Write(PowerDownNextRound);
            fr.Write(PowerDown);
            fr.Write(AliveThisRound);
            fr.Write(Lives);
            fr.Write(Damage);
            fr.Write(Shields);
            fr.Write(ArchiveMarker);
            fr.Write(RobotPosition);
            fr.Write((int)Dir);
            fr.Write(id);
            fr.Write(PCDriven);
            for (int i = 0; i < Registers.NUM_REGISTERS; i++) {
                Register reg = Registers[i];
                if (reg.Card != null) {
                    fr.Write(reg.Card.GetPriority());
                    fr.Write(reg.Locked);
                } else {
                    fr.Write(-1);
                    fr.Write(false);
                }
            }
        }

        public bool ReadFromFileRecord(FileRecord fr) {
            laserHits = 0;
            shieldsUsed = 0;
            DontTurnPic = fr.ReadBool();
            NextFlag = fr.ReadInt();
            PlayersName = fr.ReadString();
            PowerDownNextRound = fr.ReadBool();
            PowerDown = fr.ReadBool();
            AliveThisRound = fr.ReadBool();
            Lives = fr.ReadInt();
            // Writes the field directly, so the Damage setter does not lock registers or draw
            // cards while loading.
            damage = fr.ReadInt();
            Shields = fr.ReadInt();
            ArchiveMarker = fr.ReadPosition();
            RobotPosition = fr.ReadPosition();
            Dir = (Direction)fr.ReadInt();
            id = fr.ReadInt();

            // Setting Dir to Up turns the old images before they are disposed. The new images are
            // unrotated copies matching Up, and restoring Dir rotates them to the saved facing.
            // The id is read first, so the images come from the saved robot's set.
            Direction d = Dir;
            Dir = Direction.Up;
            for (int i = 0; i < BoardItem.ZOOMS; i++) {
                pics[i].Dispose();
                pics[i] = new Bitmap(robotPics[id][i]);
            }
            Dir = d;

            bool usesEngine = fr.ReadBool();
            // Each card is looked up by priority in gc.Cards and, when found, removed from the
            // package so it is not dealt again. With no GameCore or no match, the register is left
            // empty and unlocked. The loop does not stop at a match, so the last matching card is
            // used.
            for (int i = 0; i < Registers.NUM_REGISTERS; i++) {
                int prio = fr.ReadInt();
                bool locked = fr.ReadBool();
                Register reg = Registers[i];
                if (prio == -1) {
                    reg.Card = null;
                    reg.Locked = false;
                } else {
                    bool found = false;
                    if (gc != null) {
                        foreach (MotionCard mc in gc.Cards.GetEnumerator()) {
                            if (mc.GetPriority() == prio) {
                                found = true;
                                reg.Card = mc;
                                reg.Locked = locked;
                            }
                        }
                    }
                    if (!found) {
                        reg.Card = null;
                        reg.Locked = false;
                    } else {
                        gc.Cards.RemoveCard(reg.Card);
                    }
                }
            }
            // Only the flag saying whether an engine was attached is returned; no engine is
            // created here.
            return usesEngine;
        }
    }
}
