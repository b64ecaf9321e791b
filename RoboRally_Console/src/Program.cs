/*
 * Runs a whole game between computer-controlled robots from the command line and prints the
 * outcome. Arguments give the map (-m), an optional log file (-l) and, per robot, a start number,
 * an engine letter and an engine file (-r). The map must have every start position and at least
 * one flag. Each round deals cards, lets each engine choose on its own GameCore copy, moves the
 * chosen cards into the real registers, returns the rest and runs the phases. Output lists start
 * numbers of champions as they finish, then any sole survivor, a blank line and the dead robots.
 */
using System;
using System.Collections.Generic;
using RoboRally;
using System.Windows.Forms;
using System.IO;

namespace RoboRally_Console {
    class Program {
        /// <summary>
        /// Environment.Exit ends the process with code -1, so nothing after a Die call runs, even
        /// inside the try blocks below.
        /// </summary>
        private static void Die(String message) {
            Console.Error.WriteLine(message);
            Environment.Exit(-1);
        }
        static void Main(string[] args) {
            List<RobotStartInfo> startInfo = new List<RobotStartInfo>();
            List<String> engineFiles = new List<string>();
            List<char> types = new List<char>();
            String fileOfMap = null;
            String logFileName = null;

            try {
                // Options may come in any order and repeat; a repeated -m or -l keeps the last
                // value, and arguments matching no option are skipped.
                for (int i = 0; i < args.Length; i++) {
                    if (args[i] == "-m") {
                        if (++i < args.Length) {
                            fileOfMap = args[i];
                            continue;
                        } else {
                            Die("No arguments for option: -m");
                        }
                    }
                    if (args[i] == "-l") {
                        if (++i < args.Length) {
                            logFileName = args[i];
                            continue;
                        } else {
                            Die("No arguments for option: -l");
                        }
                    }
                    if (args[i] == "-r") {
                        // After ++i, i points at the start number; this check only guarantees that
                        // the engine letter exists, so a missing file name makes args[++i] throw
                        // and the catch reports "Bad arguments."
                        if (++i + 1 >= args.Length) {
                            Die("Not enough arguments for option: -r");
                        }

                        // A number that does not parse leaves startPos at 0, which the range check
                        // rejects.
                        Int32.TryParse(args[i], out int startPos);
                        bool duplicit = false;
                        for (int k = 0; k < startInfo.Count; k++) if (startInfo[k].StartPosNum == startPos) { duplicit = true; break; }
                        if (duplicit || startPos < 1 || startPos > Robot.NUM_ROBOTS) {
                            Die("Bad start position number.");
                        }
                        // Start numbers are 1-based and must be unique; e.g. "-r 3 D f" builds the
                        // info from 2, "3" and 3.
                        startInfo.Add(new RobotStartInfo(startPos - 1, startPos.ToString(), startPos));

                        // Only the first character counts, so "Mx" is accepted as 'M'; an empty
                        // argument throws and ends as "Bad arguments."
                        char type = args[++i][0];
                        if (type != 'M' &&
                            type != 'D') {
                            Die("Bad engine parameter");
                        }
                        // startInfo, types and engineFiles grow together, so index i names the
                        // same robot in all three.
                        types.Add(type);

                        String engineFile = args[++i];
                        engineFiles.Add(engineFile);
                    }
                }
            } catch (Exception) {
                Die("Bad arguments.");
            }

            Map map = null;
            try {
                // Any exception while loading or checking the map ends the program with "Map could
                // not be loaded."
                BoardPanel bp = new BoardPanel(null);
                BoardField bf = new BoardField(null);
                bf.BP = bp;
                bf.LoadFromFile(fileOfMap, false);
                map = new Map(bf);
                int x = 0, y = 0;
                // All NUM_STARTS positions must exist whatever the number of robots; x and y only
                // receive outputs and are not used.
                for (int i = 1; i <= StartPos.NUM_STARTS; i++)
                    if (!map.GetStartPos(i, ref x, ref y)) Die("Not all start positions are set in the given map.");

                bool hasFlag = false;
                for (int i = 1; i <= Flag.NUM_FLAGS; i++) if (map.GetFlag(i, ref x, ref y)) hasFlag = true;
                if(!hasFlag) Die("The map does not have any flag.");
            } catch (Exception) {
                Die("Map could not be loaded.");
            }

            GameCore gc = new GameCore(map);
            gc.Log.Logging = (logFileName != null);
            // idMap links each Robot object to its 1-based start number, which is the id printed
            // in the results.
            List<KeyValuePair<Robot, int>> idMap = new List<KeyValuePair<Robot, int>>();
            for (int i = 0; i < startInfo.Count; i++) {
                gc.AddRobot(startInfo[i]);
                idMap.Add(new KeyValuePair<Robot, int>(gc.PlayingRobots[i], startInfo[i].StartPosNum));
                switch (types[i]) {
                    case 'M':
                        gc.PlayingRobots[i].Engine =
                            new ManhattanDistanceEngine(engineFiles[i]);
                        break;
                    case 'D':
                        gc.PlayingRobots[i].Engine =
                            new DynaProgEngine(engineFiles[i]);
                        break;
                    default:
                        gc.PlayingRobots[i].Engine = null;
                        break;
                }
            }
            for (int i = 0; i < startInfo.Count; i++) {
                // Each engine is initialized with its own GameCore built from gc and with the
                // robot at the same index in that copy.
                GameCore tmpGC = new GameCore(gc);
                Robot tmpRobot = tmpGC.PlayingRobots[i];
                gc.PlayingRobots[i].Engine.Initialize(tmpGC, tmpRobot);
            }

            // Counts champions already printed, so each is printed once and in the order they
            // finished.
            int lastNumOfChampions = 0;

            List<MotionCard>[] dealed = new List<MotionCard>[gc.PlayingRobots.Count];
            for (int i = 0; i < dealed.Length; i++) dealed[i] = new List<MotionCard>();
            List<MotionCard> visCards = new List<MotionCard>();

            while (gc.PlayingRobots.Count > 1) {
                gc.Cards.Shuffle();
                List<Robot> robots = gc.PlayingRobots;
                for (int i = 0; i < robots.Count; i++) {
                    if (!robots[i].PowerDown) {
                        // Hand size is 9 minus damage, e.g. damage 3 deals 6 cards; powered-down
                        // robots get none.
                        int numCards = 9 - robots[i].Damage;
                        for (int j = 0; j < numCards; j++) {
                            dealed[i].Add(gc.Cards.NextCard());
                        }
                    }
                }
                for (int i = 0; i < robots.Count;) {
                    GameCore tmpGC = new GameCore(gc);
                    Robot tmpRobot = tmpGC.PlayingRobots[i];
                    // The engine gets a separate list of the dealt cards, so changes it makes to
                    // that list leave dealed[i] intact.
                    visCards.Clear();
                    visCards.AddRange(dealed[i]);
                    robots[i].Engine.ProgramRobot(tmpGC, tmpRobot, visCards);
                    // Of the copied robot's state, only the power-down choice is carried back.
                    robots[i].PowerDownNextRound = tmpRobot.PowerDownNextRound;
                    gc.Log.CardsDealed(robots[i], dealed[i]);
                    if (!robots[i].PowerDown) {
                        // Each unlocked register takes the dealt card equal (==) to what the
                        // engine put in the copy's register, and locked registers keep their card.
                        // A card that is not found throws an ApplicationException that nothing in
                        // Main catches.
                        for (int j = 0; j < Registers.NUM_REGISTERS; j++) if (!robots[i].Registers[j].Locked) {
                                MotionCard mc = dealed[i].Find((c) => c == tmpRobot.Registers[j].Card);
                                if (mc != null) {
                                    robots[i].Registers[j].Card = mc;
                                    // Removing the used card leaves only unchosen cards in
                                    // dealed[i], which are returned to the package below.
                                    dealed[i].Remove(mc);
                                } else {
                                    throw new ApplicationException("Robot engine did not program all registers.");
                                }
                            }
                    }
                    gc.Log.CardsChosen(robots[i]);
                    for (int j = 0; j < dealed[i].Count; j++) {
                        gc.Cards.ReturnCard(dealed[i][j]);
                    }
                    dealed[i].Clear();
                    i++;
                }

                gc.InitiateRound();
                // After each executed phase, if the next phase is "L2", robots that took laser
                // hits and still have shields get their engine's LaserHits call with the real game
                // rather than a copy.
                while (gc.ExecuteNextPhase()) {
                    if (gc.GetNextPhaseIdentifier() == "L2") {  //Shields after laser moves
                        for (int i = 0; i < gc.PlayingRobots.Count; i++) {
                            Robot r = gc.PlayingRobots[i];
                            if (r.LaserHits > 0 && r.Shields > 0)
                                r.Engine.LaserHits(gc, r);
                        }
                    }
                }

                // Newly finished champions are printed by start number and flushed one at a time,
                // so a reader of standard output sees each one at once.
                while (lastNumOfChampions < gc.ChampionRobots.Count) {
                    int id = idMap.Find((r) => r.Key == gc.ChampionRobots[lastNumOfChampions]).Value;
                    System.Console.WriteLine(id.ToString());
                    System.Console.Out.Flush();
                    lastNumOfChampions++;
                }
            }
            // The round loop ends with one or no robot playing. A sole survivor is printed after
            // the champions, and the empty line then separates the dead robots.
            if (gc.PlayingRobots.Count == 1) {
                int id = idMap.Find((r) => r.Key == gc.PlayingRobots[0]).Value;
                System.Console.WriteLine(id.ToString());
                System.Console.Out.Flush();
            }
            System.Console.WriteLine();
            for (int i = 0; i < gc.DeadRobots.Count; i++) {
                int id = idMap.Find((r) => r.Key == gc.DeadRobots[i]).Value;
                System.Console.WriteLine(id.ToString());
            }

            // The log is written only when -l was given; a write failure goes to standard error
            // and the program still ends normally.
            if (logFileName != null) {
                try {
                    StreamWriter log = new StreamWriter(logFileName);
                    for (int i = 0; i < gc.Log.Lines.Count; i++) {
                        log.WriteLine(gc.Log.Lines[i]);
                    }
                    log.Close();
                } catch (Exception) {
                    Console.Error.WriteLine("Unable to save log into log file.");
                }
            }
        }
    }
}
