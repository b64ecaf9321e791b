using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace RoboRally
{
	/// <summary>
	/// Computer player. Initialize simulates every card from every cell and facing to build a move
	/// graph. ProgramRobot then searches card orders through that graph, weighing likely opponent
	/// positions.
	/// </summary>
	public abstract class BaseRobotEngine : IRobotEngine
	{
		protected const int NUM_CARDS = 7;
		protected const int NUM_DIRECTIONS = 4;

		protected int stepCost;
		protected int bottomlesspitCost;
		protected int[] damageCosts;
		protected int flagVal;
		protected int robotCost;
		protected int robotLaserCost;
		protected int shieldValue;
		protected int passingLaserCost;
		protected float diffValAddition;
		protected float powerDownCoefA;
		protected float powerDownCoefB;
		protected int initLaserCost;
		protected int initPitCost;
		protected int initNowhereCost;

		// some subclasses may keep track of robot hit probabilities - so we put this placeholder here
		protected abstract void InitiatePathCosts(int flagInd, GameCore gc);

		private string AddSpaces(string s, int width)
		{
			if (s.Length < width)
				return s + (new string(' ', width - s.Length));
			else
				return s;
		}

		public void SavePositionValuesToFile(string fileName, int flagInd)
		{
			// Debug dump. Each cell holds four position values for the given flag, one per facing.
			StreamWriter sw = new StreamWriter(fileName);
			PositionQuality[][,] arr = positionValues[flagInd];
			string horizLine = new string('-', 25);
			string stringFormat = "G6";
			for (int y = 0; y < Map.SIZE; ++y)
			{
				for (int x = 0; x < Map.SIZE; ++x)
				{
					sw.Write('+');
					sw.Write(horizLine);
				}
				sw.WriteLine();

				for (int x = 0; x < Map.SIZE; ++x)
				{
					sw.Write('|');
					sw.Write(AddSpaces("[" + x.ToString() + ", " + y.ToString() + "]", 25));
				}
				sw.WriteLine();

				for (int x = 0; x < Map.SIZE; ++x)
				{
					sw.Write('|');
					sw.Write(AddSpaces(arr[(int)Direction.Up][x, y].Value.ToString(stringFormat), 12));
					sw.Write(' ');
					sw.Write(AddSpaces(arr[(int)Direction.Right][x, y].Value.ToString(stringFormat), 12));
				}
				sw.WriteLine();
				for (int x = 0; x < Map.SIZE; ++x)
				{
					sw.Write('|');
					sw.Write(AddSpaces(arr[(int)Direction.Left][x, y].Value.ToString(stringFormat), 12));
					sw.Write(' ');
					sw.Write(AddSpaces(arr[(int)Direction.Down][x, y].Value.ToString(stringFormat), 12));
				}
				sw.WriteLine();
			}
			sw.Close();
		}

		public void SavePossibleRobotsAndLasersToFile(string fileName)
		{
			StreamWriter sw = new StreamWriter(fileName);
			string horizLine = new string('-', 15);
			string stringFormat = "G6";
			for (int y = 0; y < Map.SIZE; ++y)
			{
				for (int x = 0; x < Map.SIZE; ++x)
				{
					sw.Write('+');
					sw.Write(horizLine);
				}
				sw.WriteLine();

				for (int x = 0; x < Map.SIZE; ++x)
				{
					sw.Write('|');
					sw.Write(AddSpaces("[" + x.ToString() + ", " + y.ToString() + "]", 15));
				}
				sw.WriteLine();
				for (int reg = 0; reg < Registers.NUM_REGISTERS; ++reg)
				{
					string label = reg.ToString() + ": ";
					for (int x = 0; x < Map.SIZE; ++x)
					{
						sw.Write('|');
						sw.Write(AddSpaces(label + registerPositionVals[reg][x, y].ToString(stringFormat), 15));
					}
					sw.WriteLine();
				}
			}
			sw.Close();
		}

		private string CardInd2Str(int ind)
		{
			switch (ind)
			{
				case 0: return "M1";
				case 1: return "M2";
				case 2: return "M3";
				case 3: return "LT";
				case 4: return "RT";
				case 5: return "UT";
				case 6: return "BU";
				default: return "";
			}
		}

		private string Pos2Str(int x, int y, Direction d)
		{
			string dirStr = null;
			switch (d)
			{
				case Direction.Up:
					dirStr = "U";
					break;
				case Direction.Right:
					dirStr = "R";
					break;
				case Direction.Down:
					dirStr = "D";
					break;
				case Direction.Left:
					dirStr = "L";
					break;
			}
			return "[" + x.ToString() + ", " + y.ToString() + ", " + dirStr + "]";
		}

		private string NodePos2Str(Node n)
		{
			if (n == null)
				return "[NULL]";
			else if (n == Node.PIT)
				return "[PIT]";
			else
				return Pos2Str(n.X, n.Y, n.Direction);
		}

		private string Edge2Str(Node n, int edge, int flagInd)
		{
			// The successor probability comes from SuccessorProbability, which
			// InitiateEdgeProbabilities fills for non-pit nodes only.
			Node successor = n.Successors[edge];
			if (successor == null)
				return "[NULL]";
			else if (successor == Node.PIT)
				return "[PIT]";
			else
				return Pos2Str(successor.X, successor.Y, successor.Direction) +
					" " + positionValues[flagInd][(int)n.Direction][n.X, n.Y].SuccessorProbability[edge].ToString("G6");
		}

		private void WriteTwoNodes(StreamWriter sw, int y, Direction d1, Direction d2, string horizLine2,
			int halfCellWidth, int flagInd)
		{
			string stringFormat = "G6";
			for (int x = 0; x < Map.SIZE; ++x)
			{
				sw.Write('#');
				sw.Write('+');
				sw.Write(horizLine2);
				sw.Write('+');
				sw.Write(horizLine2);
				sw.Write('+');
			}
			sw.WriteLine();

			string line = "#|" + AddSpaces(d1.ToString(), halfCellWidth) + "|" + AddSpaces(d2.ToString(), halfCellWidth) + "|";
			for (int x = 0; x < Map.SIZE; ++x)
			{
				sw.Write(line);
			}
			sw.WriteLine();

			for (int x = 0; x < Map.SIZE; ++x)
			{
				sw.Write('#');
				sw.Write('|');
				sw.Write(AddSpaces(positionValues[flagInd][(int)d1][x, y].Value.ToString(stringFormat), halfCellWidth));
				sw.Write('|');
				sw.Write(AddSpaces(positionValues[flagInd][(int)d2][x, y].Value.ToString(stringFormat), halfCellWidth));
				sw.Write('|');
			}
			sw.WriteLine();

			for (int card = 0; card < NUM_CARDS; ++card)
			{
				for (int x = 0; x < Map.SIZE; ++x)
				{
					Node n1 = graph[(int)d1][x][y];
					Node n2 = graph[(int)d2][x][y];

					sw.Write('#');
					sw.Write('|');
					sw.Write(AddSpaces(CardInd2Str(card) + ": " + Edge2Str(n1, card, flagInd), halfCellWidth));
					sw.Write('|');
					sw.Write(AddSpaces(CardInd2Str(card) + ": " + Edge2Str(n2, card, flagInd), halfCellWidth));
					sw.Write('|');
				}
				sw.WriteLine();
			}

			for (int x = 0; x < Map.SIZE; ++x)
			{
				Node n1 = graph[(int)d1][x][y];
				Node n2 = graph[(int)d2][x][y];

				sw.Write('#');
				sw.Write('|');
				sw.Write(AddSpaces("PD: " + NodePos2Str(n1.PowerDownSuccessor), halfCellWidth));
				sw.Write('|');
				sw.Write(AddSpaces("PD: " + NodePos2Str(n2.PowerDownSuccessor), halfCellWidth));
				sw.Write('|');
			}
			sw.WriteLine();
		}

		public void SaveGraphToFile(string fileName, int flagInd, Map map)
		{
			StreamWriter sw = new StreamWriter(fileName);
			string horizLine1 = new string('=', 63), horizLine2 = new string('-', 30);
			for (int y = 0; y < Map.SIZE; ++y)
			{
				for (int x = 0; x < Map.SIZE; ++x)
				{
					sw.Write('+');
					sw.Write(horizLine1);
				}
				sw.WriteLine();

				for (int x = 0; x < Map.SIZE; ++x)
				{
					sw.Write('+');
					sw.Write(horizLine1);
				}
				sw.WriteLine();

				for (int x = 0; x < Map.SIZE; ++x)
				{
					sw.Write('#');
					sw.Write(' ');
					sw.Write(AddSpaces("[" + x.ToString() + ", " + y.ToString() + "]", 30));
					sw.Write(' ');
					sw.Write(AddSpaces("", 30));
					sw.Write(' ');
				}
				sw.WriteLine();

				for (int x = 0; x < Map.SIZE; ++x)
				{
					sw.Write('#');
					sw.Write(' ');
					BoardItem b = map.GetItem(x, y);
					if (b == null)
						sw.Write(AddSpaces("NULL", 30));
					else
					{
						sw.Write(AddSpaces(b.ToString(), 30));
					}
					sw.Write(' ');
					sw.Write(AddSpaces("", 30));
					sw.Write(' ');
				}
				sw.WriteLine();

				WriteTwoNodes(sw, y, Direction.Up, Direction.Right, horizLine2, 30, flagInd);
				WriteTwoNodes(sw, y, Direction.Left, Direction.Down, horizLine2, 30, flagInd);

				for (int x = 0; x < Map.SIZE; ++x)
				{
					sw.Write('#');
					sw.Write('+');
					sw.Write(horizLine2);
					sw.Write('+');
					sw.Write(horizLine2);
					sw.Write('+');
				}
				sw.WriteLine();
			}
			sw.Close();
		}

		public string GetName()
		{
			return "Clever robot";
		}

		protected struct FlagInfo
		{
			public int Num, X, Y;
			public FlagInfo(int num, int x, int y)
			{
				Num = num;
				X = x;
				Y = y;
			}
		}
		protected class Node
		{
			/// <summary>
			/// Represents a pit. Whenever a node is (successfully) set to this value, it should be treated as a graph leaf.
			/// </summary>
			public static readonly Node PIT = new Node(255, 255, Direction.Up);

			public Direction Direction;
			public byte X, Y;

			/// <summary>
			/// The successor graph node of this node, when particular motion card is played. If motion card cannot be
			/// played from this node, it's value is NULL. If the robot falls into a pit after playing the motion card,
			/// this value is PIT.
			/// </summary>
			public Node[] Successors;

			/// <summary>
			/// Array of laser board positions that are passed (but not hit), when one of the possible motion cards was played.
			/// Note: this array does not contain position, where opposing robot is standing on, when this node is active.
			/// 1st index indicates what card is played, 2nd is index of the passed position.
			/// </summary>
			public Position[][] PassedPositions;
			
			/// <summary>
			/// The node that is the successor graph node when the robot chooses to power down.
			/// </summary>
			public Node PowerDownSuccessor = null;

			public Node(byte x, byte y, Direction d)
			{
				Successors = new Node[NUM_CARDS];
				PassedPositions = new Position[NUM_CARDS][];
				for (int i = 0; i < Successors.Length; ++i)
				{
					Successors[i] = null;
					PassedPositions[i] = null;
				}

				this.X = x;
				this.Y = y;
				this.Direction = d;
			}
		}

		protected class ReverseNode
		{
			public Direction Direction;
			public byte X, Y;

			public List<KeyValuePair<ReverseNode, float>> Predecessors; // these are pairs (predecessor, probability of arriving from this predecessor by using some card)

			public ReverseNode(byte x, byte y, Direction d)
			{
				this.X = x;
				this.Y = y;
				this.Direction = d;

				Predecessors = new List<KeyValuePair<ReverseNode, float>>(NUM_CARDS);
			}
		}

		protected struct PositionQuality
		{
			public float Value;
			public float[] SuccessorProbability; // we'll use the opponent's card probabilities to estimate the probabilities of moving to individual successors.
		}

		/// <summary>
		/// This method is given some card and should identify what index should be hold
		/// </summary>
		private bool Card2Index(MotionCard mc, ref int ind)
		{
			// The exact type is compared, so subclasses of MoveCard or RotationCard are not
			// recognised. On false, ind is left unchanged.
			if (mc.GetType() == typeof(MoveCard))
			{
				MoveCard mvc = (MoveCard)mc;
				switch (mvc.Move)
				{
					case 1: ind = CDI_MOVE1; break;
					case 2: ind = CDI_MOVE2; break;
					case 3: ind = CDI_MOVE3; break;
					case -1: ind = CDI_BACKUP; break;
					default:
						return false;
				}
				return true;
			}
			else if (mc.GetType() == typeof(RotationCard))
			{
				RotationCard rc = (RotationCard)mc;
				switch (rc.Rotation)
				{
					case 1: ind = CDI_RIGHT; break;
					case -1: ind = CDI_LEFT; break;
					// Both rotation directions by two map to the same U-turn index.
					case 2: case -2: ind = CDI_UTURN; break;
					default:
						return false;
				}
				return true;
			}
			else
				return false;
		}
		private MotionCard Index2Card(int ind)
		{
			// Returns shared template cards. Callers only reference them and must not hand them
			// out.
			return tmpCards[ind];
		}
		private MotionCard[] tmpCards;
		private bool IsIndexWithMove2or3Card(int ind)
		{
			return ind == CDI_MOVE2 || ind == CDI_MOVE3;
		}

		/// <summary>
		/// Index evaluating probabilities of the individual cards.
		/// </summary>
		private int CDI_MOVE1 = 0, CDI_MOVE2 = 1, CDI_MOVE3 = 2, CDI_LEFT = 3, CDI_RIGHT = 4,
			CDI_UTURN = 5, CDI_BACKUP = 6;

		private int[] flagOrder = new int[Flag.NUM_FLAGS];
		private int[] nextFlagInd = new int[Flag.NUM_FLAGS];
		protected float[] cardProbs = new float[NUM_CARDS];

		/// <summary>
		/// Stack for iterative search - this is a bit faster than recursive method, or the method that generates
		/// some temporary containers to store unexplored nodes and indices.
		/// </summary>
		private Stack<Node> nodeStack = new Stack<Node>();
		private List<int> possibleCardsInds = new List<int>();
		private List<bool> cardsUse = new List<bool>();
		private int[] bestCards = new int[Registers.NUM_REGISTERS];

		protected Node[][][] graph; // [direction][x][y] 4x36x36
		protected ReverseNode[][][] reversedGraph;
		protected PositionQuality[][][,] positionValues; // [flag][direction][x][y], 8x4x36x36
		protected List<FlagInfo> flags;
		private float[][,] registerPositionVals;


		private Map frbMap;
		private PositionQuality[][,] frbQualities;
		private Robot frbRobot;

		private int[] actCards = new int[Registers.NUM_REGISTERS];
		private float[] possibleValsCumul = new float[Registers.NUM_REGISTERS + 1];
		private int[] laserCumul = new int[Registers.NUM_REGISTERS + 1];
		List<MotionCard> possibleCards;
		Robot myRobot;
		float bestVal;
		Map map;

		public BaseRobotEngine()
		{
			positionValues = new PositionQuality[Flag.NUM_FLAGS][][,];
			flags = new List<FlagInfo>();

			tmpCards = new MotionCard[NUM_CARDS];
			tmpCards[CDI_MOVE1] = new MoveCard(1000, 1, null);
			tmpCards[CDI_MOVE2] = new MoveCard(1000, 2, null);
			tmpCards[CDI_MOVE3] = new MoveCard(1000, 3, null);
			tmpCards[CDI_BACKUP] = new MoveCard(1000, -1, null);

			tmpCards[CDI_LEFT] = new RotationCard(1000, -1, null);
			tmpCards[CDI_RIGHT] = new RotationCard(1000, 1, null);
			tmpCards[CDI_UTURN] = new RotationCard(1000, 2, null);

			registerPositionVals = new float[Registers.NUM_REGISTERS][,];
			for (int i = 0; i < Registers.NUM_REGISTERS; ++i)
				registerPositionVals[i] = new float[Map.SIZE,Map.SIZE];

			// initialize default values
			stepCost = -2902; bottomlesspitCost = -18110;
			damageCosts = new int[10];
			int linDamCost = -29436, quadDamCost = -22568;
			for (int i = 0; i < damageCosts.Length; ++i)
				damageCosts[i] = i * i * linDamCost + i * quadDamCost;
			flagVal = 62793;
			robotCost = -5873; robotLaserCost = 0; shieldValue = 10990;
			passingLaserCost = -31027;
			diffValAddition = -1549.1f; powerDownCoefA = 0.15942383f; powerDownCoefB = -58318f;
			initLaserCost = -3000; initPitCost = -33118; initNowhereCost = -17795;
		}

		public BaseRobotEngine(string fileName) : this()
		{
			StreamReader sr = new StreamReader(fileName);
			// One integer per line, in this fixed order. A missing or unparsable line reads as 0.
			// Most values are stored as positive magnitudes and negated here.
			stepCost = -ReadWord(sr);
			bottomlesspitCost = -ReadWord(sr);
			int linDamCost = -ReadWord(sr), quadDamCost = -ReadWord(sr);
			for (int i = 0; i < damageCosts.Length; ++i)
				damageCosts[i] = i * i * linDamCost + i * quadDamCost;
			flagVal = ReadWord(sr);
			// Stored with an offset of 32768, so a stored 32768 gives robotCost 0.
			robotCost = ReadWord(sr) - 32768; robotLaserCost = -ReadWord(sr); shieldValue = ReadWord(sr);
			passingLaserCost = -ReadWord(sr);
			// Stored in tenths with an offset of 32768. A stored 17277 gives -1549.1.
			diffValAddition = (ReadWord(sr) - 32768) / 10f;
			// Stored as a fraction of 32768. A stored 5224 gives about 0.1594.
			powerDownCoefA = ReadWord(sr) / 32768f; powerDownCoefB = -ReadWord(sr);
			initLaserCost = -ReadWord(sr); initPitCost = -ReadWord(sr); initNowhereCost = -ReadWord(sr);
			sr.Close();
		}

		private int ReadWord(StreamReader sr)
		{
			string s = sr.ReadLine();
			if (s == null)
				return 0;
			else
			{
				int val;
				if (int.TryParse(s, out val))
					return val;
				else
					return 0;
			}
		}

		/// <summary>
		/// Uses gc as a simulator. It shuffles the pack, runs rounds and leaves gc.PlayingRobots
		/// holding only r.
		/// </summary>
		public void Initialize(GameCore gc, Robot r)
		{
			// disable logging
			gc.Log.Logging = false;
			r.DontTurnPic = true;
			for (int i = 0; i < gc.PlayingRobots.Count; ++i)
				gc.PlayingRobots[i].DontTurnPic = true;

			CardPackage<MotionCard> cards = gc.Cards;
			cards.Shuffle();
			int numCards = cards.NumCards;
			int[] cardInds = new int[cardProbs.Length];
			Array.Clear(cardInds, 0, cardInds.Length);
			// Each card is returned after counting, so the pack ends as large as it started. Any
			// card Card2Index cannot map throws.
			for (int i = 0; i < numCards; ++i)
			{
				MotionCard mc = cards.NextCard();
				int ind = 0;
				if (Card2Index(mc, ref ind))
					++cardInds[ind];
				else
				{
					throw new Exception("Found unrecognized card");
				}
				cards.ReturnCard(mc);
			}
			for (int i = 0; i < cardProbs.Length; ++i)
				cardProbs[i] = (float)cardInds[i] / numCards;

			Map map = gc.Map;
			int flagX = 0, flagY = 0;
			for (int i = 0; i < Flag.NUM_FLAGS; ++i)
			{
				// Flags are numbered from 1, so flag number n lives in slot n - 1. Flags absent
				// from the map leave a null slot.
				if (map.GetFlag(i + 1, ref flagX, ref flagY))
				{
					flags.Add(new FlagInfo(i + 1, flagX, flagY));
					positionValues[i] = new PositionQuality[NUM_DIRECTIONS][,];
					for (int j = 0; j < NUM_DIRECTIONS; ++j)
						positionValues[i][j] = new PositionQuality[Map.SIZE, Map.SIZE];
				}
				else
					positionValues[i] = null;
			}

			Array.Clear(flagOrder, 0, flagOrder.Length);
			Array.Clear(nextFlagInd, 0, nextFlagInd.Length);
			// Flags are added in ascending number, so flags[i + 1] is the next flag. With flags 1,
			// 2 and 3, nextFlagInd is 1, 2 and -1. flagOrder holds each flag's place in that list.
			int sortedNum = flags.Count - 1;
			for(int i = 0; i < flags.Count; ++i)
			{
				int order = flags[i].Num - 1;
				flagOrder[order] = i;
				if (i < sortedNum)
					nextFlagInd[order] = flags[i + 1].Num - 1; // next flag after the i-th
				else
					nextFlagInd[order] = -1; // no flag is after the i-th flag
			}

			graph = new Node[NUM_DIRECTIONS][][];
			for (int dir = 0; dir < NUM_DIRECTIONS; ++dir)
			{
				graph[dir] = new Node[Map.SIZE][];
				for (int x = 0; x < Map.SIZE; ++x)
				{
					graph[dir][x] = new Node[Map.SIZE];
					for (int y = 0; y < Map.SIZE; ++y)
						graph[dir][x][y] = new Node((byte)x, (byte)y, (Direction)dir);
				}
			}

			gc.PlayingRobots.Clear();
			gc.PlayingRobots.Add(r);
			gc.Cards.Shuffle();
			for (int dir = 0; dir < NUM_DIRECTIONS; ++dir)
			{
				for (int x = 0; x < Map.SIZE; ++x)
				{
					for (int y = 0; y < Map.SIZE; ++y)
					{
						if (map.IsPit(x, y))
						{
							graph[dir][x][y] = Node.PIT;
						}
						else
						{
							for (int cardInd = 0; cardInd < cardProbs.Length; ++cardInd)
							{
								// The robot is restored before every card, so each successor
								// reflects exactly one card from a clean state.
								ResetRobot(r, x, y, dir);
								MotionCard mc = Index2Card(cardInd); // dont take the card, just reference it
								// Passed positions are taken from the reset start, before the
								// round moves the robot.
								graph[dir][x][y].PassedPositions[cardInd] = mc.GetPassedPositions(gc.Map, r);

								r.Registers[0].Card = mc;
								gc.PlayingRobots.Clear();
								gc.PlayingRobots.Add(r);
								gc.InitiateRound();
								gc.ExecutePhases(0);
								// ResetRobot sets Lives to 3, so any life lost in the single phase
								// marks the successor as PIT.
								if (r.Lives < 3)
									graph[dir][x][y].Successors[cardInd] = Node.PIT;
								else
									graph[dir][x][y].Successors[cardInd] = graph[(int)r.Dir][r.RobotPosition.X][r.RobotPosition.Y];
							}
							// for power down nodes
							ResetRobot(r, x, y, dir);
							r.Registers[0].Card = null;
							// A power-down step plays no card. The successor is wherever one phase
							// of board movement leaves the robot.
							r.PowerDown = true;
							gc.PlayingRobots.Clear();
							gc.PlayingRobots.Add(r);
							gc.InitiateRound();
							gc.ExecutePhases(0);
							if (r.Lives < 3)
								graph[dir][x][y].PowerDownSuccessor = Node.PIT;
							else
								graph[dir][x][y].PowerDownSuccessor = graph[(int)r.Dir][r.RobotPosition.X][r.RobotPosition.Y];
						}
					}
				}
			}

			// The reversed graph is built only after every successor has been filled.
			reversedGraph = CreateReversedGraph();

			// iterate from the last flag to the first
			for (int i = flags.Count - 1; i >= 0; --i)
			{
				int order = flags[i].Num - 1;
				InitiatePathCosts(order, gc);
			}
			// Reads the Value fields filled by InitiatePathCosts, so it must run after them.
			InitiateEdgeProbabilities(gc.Map);
		}

		private void InitiateEdgeProbabilities(Map map)
		{
			float[] diffPosVal = new float[NUM_CARDS];
			for (int i = 0; i < flags.Count; ++i)
			{
				int flagInd = flags[i].Num - 1;
				PositionQuality[][,] val = positionValues[flagInd];
				for (int dir = 0; dir < NUM_DIRECTIONS; ++dir)
				{
					for (int x = 0; x < Map.SIZE; ++x)
					{
						for (int y = 0; y < Map.SIZE; ++y)
						{
							Node n = graph[dir][x][y];
							float prob0Val = val[dir][x, y].Value;
							// PIT nodes get no SuccessorProbability array; it stays null.
							if (n != Node.PIT)
							{
								float probSum = 0;
								for (int edge = 0; edge < NUM_CARDS; ++edge)
								{
									Node successor = n.Successors[edge];
									// Pit edges get zero weight, so opponents are assumed never to
									// choose them.
									if (successor == Node.PIT)
										diffPosVal[edge] = 0; // nodes leading to pit are treated as if they had value 0
									else
									{
										// An edge's gain is the value change to the successor plus
										// diffValAddition and the passing-laser term. Negative
										// gains are clipped to 0.
										diffPosVal[edge] = diffValAddition + //prior to subtracting the position value, add this to the node probability
											val[(int)successor.Direction][successor.X, successor.Y].Value - prob0Val
											- map.GetItem(successor.X, successor.Y).GetNumPassingLasers() * passingLaserCost; // value of reaching a bad position...
										if (diffPosVal[edge] <= 0)
											diffPosVal[edge] = 0;
										probSum += diffPosVal[edge] * cardProbs[edge]; // we'll add the "0" constant at the beginning
									}
								}
								// now calculate probabilities
								float[] probs = val[dir][x, y].SuccessorProbability = new float[NUM_CARDS];
								if (probSum > 0)
								{
									for (int j = 0; j < NUM_CARDS; ++j)
									{
										// Probabilities are proportional to gain times draw
										// probability. Gains of 100 and 300 with equal draw
										// probabilities give 0.25 and 0.75. If every gain is 0,
										// all probabilities stay 0.
										probs[j] = diffPosVal[j] * cardProbs[j] / probSum;
									}
								}
								else
								{
									for (int j = 0; j < NUM_CARDS; ++j)
									{
										probs[j] = 0;
									}
								}
							}
						}
					}
				}
			}
		}

		private ReverseNode[][][] CreateReversedGraph()
		{
			ReverseNode[][][] result = new ReverseNode[graph.Length][][];
			for (int dir = 0; dir < result.Length; ++dir)
			{
				result[dir] = new ReverseNode[graph[dir].Length][];
				for (int x = 0; x < result[dir].Length; ++x)
				{
					result[dir][x] = new ReverseNode[graph[dir][x].Length];
					for (int y = 0; y < result[dir][x].Length; ++y)
						result[dir][x][y] = new ReverseNode((byte)x, (byte)y, (Direction)dir);
				}
			}

			for (int dir = 0; dir < graph.Length; ++dir)
			{
				for (int x = 0; x < graph[dir].Length; ++x)
				{
					for (int y = 0; y < graph[dir][x].Length; ++y)
					{
						Node n = graph[dir][x][y];
						for (int i = 0; i < NUM_CARDS; ++i)
						{
							Node successor = n.Successors[i];
							if (successor != null && successor != Node.PIT)
							{
								// Each predecessor is weighted by the card's draw probability.
								// Edges to null or PIT are left out.
								result[(int)successor.Direction][successor.X][successor.Y].Predecessors.Add(
									new KeyValuePair<ReverseNode, float>(
										result[(int)n.Direction][n.X][n.Y], cardProbs[i]
									)
								);
							}
						}
					}
				}
			}

			return result;
		}

		private void ResetRobot(Robot r, int x, int y, int dir)
		{
			r.Dir = (Direction)dir;
			r.RobotPosition = new Position(x, y);
			// Lives of 3 is the baseline Initialize compares against to detect a fall.
			r.Lives = 3;
			r.Damage = 0;
			r.Shields = 0;
			r.PowerDown = false;
			r.PowerDownNextRound = false;
			r.AliveThisRound = true;
			r.NextFlag = -10;
		}

		public void RobotDied(GameCore gc, Robot r, List<RobotPosition> availablePositions)
		{
			// compute what is the value of respawning at the available position; take one with the highest value.
			if (availablePositions.Count > 0)
			{
				float bestVal = float.MinValue;
				int flagInd = r.NextFlag - 1;
				// Picks the respawn position with the highest value toward the robot's next flag.
				// Ties keep the earliest position.
				RobotPosition bestPos = availablePositions[0];
				for (int i = 0; i < availablePositions.Count; ++i)
				{
					RobotPosition rp = availablePositions[i];
					float rpVal = positionValues[flagInd][(int)rp.Direction][rp.Position.X, rp.Position.Y].Value;
					if (rpVal > bestVal)
					{
						bestVal = rpVal;
						bestPos = rp;
					}
				}
				r.RobotPosition = bestPos.Position;
				r.Dir = bestPos.Direction;

				Node node = graph[(int)bestPos.Direction][bestPos.Position.X][bestPos.Position.Y];
				// Respawning on the next flag means the value is counted toward the following
				// flag.
				flagInd = UpdateFlagInd(node, flagInd);
				r.PowerDownNextRound = false;
				if (node != Node.PIT)
				{
					float pdVal = ComputeProbablePowerdownValue(node, gc.Map, flagInd, r.Shields);
					float noPdVal = ComputeProbablePositionValue(node, r.Damage, 0, flagInd);

					// float.MinValue means a power-down path ends in a pit or with too much
					// damage, so the robot then never powers down.
					if (pdVal != float.MinValue)
					{
						float val = pdVal - noPdVal;
						if (val > 0)
						{
							// Power down only if the gain clears a linear threshold. With the
							// defaults, the gain must exceed about 365800.
							if (val * powerDownCoefA + powerDownCoefB > 0)
								r.PowerDownNextRound = true;
						}
					}
				}
			}
			else
				throw new Exception("No available positions, for robot to return");
		}

		private void ClearRegPosVals()
		{
			for (int i = 0; i < registerPositionVals.Length; ++i)
				Array.Clear(registerPositionVals[i], 0, Map.SIZE * Map.SIZE);
		}

		private void SetRegPosVals(GameCore gc, Robot myR)
		{
			// Rebuilt from scratch on every call, so values never carry over between rounds.
			ClearRegPosVals();

			// find all opposing robots
			List<Robot> pr = gc.PlayingRobots;
			for (int robi = 0; robi < pr.Count; ++robi)
			{
				Robot robot = pr[robi];
				// Own robot is skipped by reference.
				if (robot == myR)
					continue;

				// A powered-down robot is assumed to stay put, so its cell gets robotCost in every
				// register.
				if (robot.PowerDown)
				{
					Node node = graph[(int)robot.Dir][robot.RobotPosition.X][robot.RobotPosition.Y];
					for (int i = 0; i < Registers.NUM_REGISTERS; ++i)
					{
						if (node == Node.PIT)
							break;
						registerPositionVals[i][node.X, node.Y] = robotCost;
					}
				}
				else
				{
					nodeStack.Clear();
					frbMap = gc.Map;
					frbRobot = robot;
					// An opponent's card choices are estimated toward its own next flag.
					frbQualities = positionValues[robot.NextFlag - 1];
					FindRobotPositions(graph[(int)robot.Dir][robot.RobotPosition.X][robot.RobotPosition.Y], 0, 1);
				}
			}
		}

		private void FindRobotPositions(Node node, int depth, float prob)
		{
			if (depth == Registers.NUM_REGISTERS)
				return;

			int nextDepth = depth + 1;
			// The card in a locked register is known, so the branch goes on with unchanged
			// probability. A pit ends the branch.
			if (frbRobot.Registers[depth].Locked)
			{
				int cardInd = 0;
				Card2Index(frbRobot.Registers[depth].Card, ref cardInd);
				Node succ = node.Successors[cardInd];
				if (succ == Node.PIT)
					return;
				FindRobotPositions(succ, nextDepth, prob);
			}
			else
			{
				float[] posProbs = frbQualities[(int)node.Direction][node.X, node.Y].SuccessorProbability;
				for (int cardInd = 0; cardInd < node.Successors.Length; ++cardInd)
				{
					Node succ = node.Successors[cardInd];
					if (succ == Node.PIT)
						continue;

					// A branch's probability is the product of the card probabilities along its
					// path.
					float succProb = prob * posProbs[cardInd];
					float val = succProb * robotCost;
					// add a possibility of hitting robot standing on a passing position
					if (node.PassedPositions[cardInd] != null)
						for (int i = 0; i < node.PassedPositions[cardInd].Length; ++i)
							registerPositionVals[depth][node.PassedPositions[cardInd][i].X, node.PassedPositions[cardInd][i].Y] += val;

					// add robot hit possibility over all specified registers
					Direction dir = succ.Direction;
					Position pos = new Position(succ.X, succ.Y);
					float val2 = succProb * robotLaserCost;
					// Traces from the successor along its facing until a wall or pit. Each cell
					// passed collects the branch's share of robotLaserCost, which is 0 by default.
					while (!frbMap.HasWall(pos.X, pos.Y, succ.Direction))
					{
						pos = succ.Direction.GetNextPos(pos);
						if (frbMap.IsPit(pos.X, pos.Y))
							break;
						registerPositionVals[depth][pos.X, pos.Y] += val2;
					}

					FindRobotPositions(succ, nextDepth, succProb);
				}
			}
		}

		/// <summary>
		/// Calculates value of the flag at the index, as if the robot were at some other flag position. For deciding whether
		/// the robot should move forward.
		/// </summary>
		private float EvalFlag(int flagInd)
		{
			if (flagInd == -1)
				return flagVal * flags.Count;
			// flagInd -1 means every flag is taken, worth flagVal for each flag. Otherwise the
			// value is flagVal times the flag's place in the list. With the next flag second in
			// the list, that is 62793.
			return flagVal * flagOrder[flagInd];
		}

		/// <summary>
		/// Calculates value of the current position of the robot.
		/// </summary>
		private float EvalPosition(int flagInd, Node node, int damage, int shields)
		{
			// Shields absorb damage first. Damage 3 with 1 shield becomes damage 2 with 0 shields.
			int shieldUtil = Math.Min(damage, shields);
			damage -= shieldUtil;
			shields -= shieldUtil; // don't evaluate my shields on the final position
			// Too much damage or a pit is an invalid outcome. Callers test for float.MinValue.
			if (damage > Robot.MAX_DAMAGE || node == Node.PIT)
				return float.MinValue;

			float val;
			if (flagInd == -1)
				val = 0;
			else
				val = positionValues[flagInd][(int)node.Direction][node.X, node.Y].Value;
			val += EvalFlag(flagInd);
			bool repair = false;
			// A repair site or a flag removes one damage point. A repair site also adds a shield.
			if (map.IsRepairSite(node.X, node.Y, ref repair) || map.HasFlag(node.X, node.Y))
			{
				if (damage > 0)
					--damage;
				if (repair)
					++shields; // shields cannot exceed 9 at the end of the round, but this is not evaluated
			}

			val += shields * shieldValue;

			val += damageCosts[damage];

			return val;
		}

		private void PrepareSearch(GameCore gc, Robot r, List<MotionCard> cards)
		{
			possibleCardsInds.Clear();
			possibleCards = cards;
			cardsUse.Clear();
			for (int i = 0; i < cards.Count; ++i)
			{
				int cardInd = 0;
				if (!Card2Index(cards[i], ref cardInd))
					throw new Exception("Card unrecognized");
				possibleCardsInds.Add(cardInd);
				cardsUse.Add(false);
			}

			for (int i = 0; i < bestCards.Length; ++i)
				bestCards[i] = i;

			bestVal = float.MinValue;
			laserCumul[0] = 0;
			possibleValsCumul[0] = 0;
			map = gc.Map;
			myRobot = r;
		}

		private int UpdateFlagInd(Node node, int flagInd)
		{
			// figure out if the robot has already next_flag; if so, recalculate the flagInd
			int flagX = 0, flagY = 0;
			// Standing on the flag at flagInd advances to the next flag index. An index of -1
			// stays -1.
			if (flagInd != -1 && map.GetFlag(flagInd + 1, ref flagX, ref flagY) && flagX == node.X && flagY == node.Y)
				return nextFlagInd[flagInd];
			else
				return flagInd;
		}

		/// <summary>
		/// Searches for an optimal robot program for the "current" player. The best program found is stored in bestCards and bestVal.
		/// </summary>
		private void Search(Node node, int depth, int flagInd)
		{
			if (depth == Registers.NUM_REGISTERS)
			{
				// At a leaf, the damage is the current damage plus the lasers passed along the
				// path.
				int damage = myRobot.Damage + laserCumul[depth];
				float evResult = EvalPosition(flagInd, node, damage, myRobot.Shields);
				if (evResult == float.MinValue)
					return;

				// evResult already takes updated myNode and flagInd into account
				evResult += possibleValsCumul[depth];

				// Only a strictly better value replaces the best, so the first program found wins
				// ties.
				if (evResult > bestVal)
				{
					bestVal = evResult;
					for (int i = 0; i < Registers.NUM_REGISTERS; ++i)
						bestCards[i] = actCards[i];
				}
			}
			else
			{
				int nextDepth = depth + 1;
				possibleValsCumul[nextDepth] = possibleValsCumul[depth];
				laserCumul[nextDepth] = laserCumul[depth];

				// A locked register uses its fixed card, consumes no hand card and leaves
				// actCards[depth] unwritten.
				if (myRobot.Registers[depth].Locked)
				{
					int cardInd = 0;
					Card2Index(myRobot.Registers[depth].Card, ref cardInd);
					Node successor = node.Successors[cardInd];
					// A pit successor prunes the branch, so a program through a pit is never kept.
					if (successor != Node.PIT)
					{
						Position[] somePos = node.PassedPositions[cardInd];
						if (somePos != null)
							for (int i = 0; i < somePos.Length; ++i)
								possibleValsCumul[nextDepth] += registerPositionVals[depth][somePos[i].X, somePos[i].Y];
						laserCumul[nextDepth] += map.GetItem(successor.X, successor.Y).GetNumPassingLasers();
						Search(successor, nextDepth, UpdateFlagInd(successor, flagInd));
					}
				}
				else
				{
					for (int i = 0; i < possibleCardsInds.Count; ++i)
					{
						if (!cardsUse[i])
						{
							// cardsUse marks the hand cards already in this program. It is cleared
							// on backtrack, so each hand card is used at most once. With 9 cards
							// and 5 free registers there are 9 * 8 * 7 * 6 * 5 = 15120 orders.
							cardsUse[i] = true;
							actCards[depth] = i;
							int cardInd = possibleCardsInds[i];
							Node successor = node.Successors[cardInd];
							if (successor != Node.PIT)
							{
								Position[] somePos = node.PassedPositions[cardInd];
								if (somePos != null)
									for (int j = 0; j < somePos.Length; ++j)
										possibleValsCumul[nextDepth] += registerPositionVals[depth][somePos[j].X, somePos[j].Y];
								laserCumul[nextDepth] += map.GetItem(successor.X, successor.Y).GetNumPassingLasers();
								Search(successor, nextDepth, UpdateFlagInd(successor, flagInd));
							}
							cardsUse[i] = false;
						}
					}
				}
			}
		}

		public void ProgramRobot(GameCore gc, Robot r, List<MotionCard> cards)
		{
			SetRegPosVals(gc, r);

			// effectively, this method is just looping through registers, assigning them value, and determining the quality
			// of resulting robot position

			// (simplified for non-random robot) for each register, test all possible robot positions, evaluate motion cards for reaching them,
			// then assigning 0 or more resulting motion cards. When a card needs not be assigned in a register, or all are assigned,
			// determine the robot quality.

			Node positionNode, startNode = graph[(int)r.Dir][r.RobotPosition.X][r.RobotPosition.Y];
			int flagInd;
			int laserHits;
			positionNode = startNode;
			r.PowerDownNextRound = false;

			// A powered-down robot is not programmed; only the power-down choice for the next
			// round is decided.
			if (r.PowerDown) // don't program - the robot is already powered down
			{
				positionNode = startNode;
				flagInd = r.NextFlag - 1;
				laserHits = 0;
			}
			else
			{
				PrepareSearch(gc, r, cards);
				Search(startNode, 0, r.NextFlag - 1); // current state is updated to bestCards

				for (int i = 0; i < Registers.NUM_REGISTERS; ++i)
				{
					// Stops at the first locked register; later registers are left untouched.
					if (!r.Registers[i].Locked)
						r.Registers[i].Card = cards[bestCards[i]];
					else
						break;
				}

				// now, calculate robot information in dependence on the programming
				flagInd = r.NextFlag - 1;
				laserHits = 0;
				// Replays the chosen program through the graph to find the final node, flag and
				// laser hits.
				for (int i = 0; i < Registers.NUM_REGISTERS; ++i)
				{
					MotionCard mc = r.Registers[i].Card;
					int cardInd = 0;
					Card2Index(mc, ref cardInd);
					positionNode = positionNode.Successors[cardInd];
					if (positionNode != Node.PIT)
					{
						flagInd = UpdateFlagInd(positionNode, flagInd);
						laserHits += gc.Map.GetItem(positionNode.X, positionNode.Y).GetNumPassingLasers();
					}
					else
						break;
				}
			}

			if (positionNode != Node.PIT)// is the robot powered down
			{
				float pdVal = ComputeProbablePowerdownValue(positionNode, gc.Map, flagInd, r.Shields);
				float noPdVal = ComputeProbablePositionValue(positionNode, r.Damage + laserHits, 0, flagInd);

				if (pdVal != float.MinValue)
				{
					float val = pdVal - noPdVal;
					if (val > 0)
					{
						if (val * powerDownCoefA + powerDownCoefB > 0)
							r.PowerDownNextRound = true;
					}
				}
			}
		}

		/// <summary>
		/// Assume that a robot powers down at certain position; we'll follow its power down successors
		/// and return the quality of the position reached, or float.MinValue if it falls into a pit.
		/// </summary>
		private float ComputeProbablePowerdownValue(Node node, Map m, int flagInd, int shields)
		{
			if (node != Node.PIT)
			{
				int totalLaserHits = 0;
				for (int i = 0; i < Registers.NUM_REGISTERS; ++i)
				{
					// Follows power-down successors for up to NUM_REGISTERS steps. It stops early
					// at a pit or once the last flag is taken.
					node = node.PowerDownSuccessor;
					if (node != Node.PIT)
					{
						totalLaserHits += m.GetItem(node.X, node.Y).GetNumPassingLasers();
                        flagInd = UpdateFlagInd(node, flagInd);
						if (flagInd == -1)
							break; // already at the last flag
					}
					else
						break;
				}
				if (node != Node.PIT && totalLaserHits <= Robot.MAX_DAMAGE)
					return EvalPosition(flagInd, node, totalLaserHits, shields);
			}
            return float.MinValue;
		}
		/// <summary>
		/// Assume that a robot follows the currently unprogrammed registers, and compute the expected value of the 
		/// position reached.
		/// </summary>
		private float ComputeProbablePositionValue(Node node, int damage, int depth, int flagInd)
		{
			if (depth == Registers.NUM_REGISTERS || flagInd == -1)
			{
				float result = EvalPosition(flagInd, node, damage, myRobot.Shields);
				if (result == float.MinValue)
					return // failed to reach terminal node. Substitute a robot reached bottomlespit.
						EvalPosition(flagInd, graph[(int)myRobot.Dir][myRobot.ArchiveMarker.X][myRobot.ArchiveMarker.Y], 2, myRobot.Shields) + bottomlesspitCost;
				return result;
			}
			else
			{
				int nextDepth = depth + 1;
				int reqLaserHits = Robot.MAX_DAMAGE - damage;
				// Once depth reaches MAX_DAMAGE minus the damage, the programmed card is followed.
				// Below that, the result is the average over card kinds weighted by draw
				// probability.
				if (depth >= reqLaserHits)
				{
					// we know exactly where the robot goes from now on
					int cardInd = 0;
					Card2Index(myRobot.Registers[depth].Card, ref cardInd);
					Node successor = node.Successors[cardInd];
					if (successor != Node.PIT)
						return ComputeProbablePositionValue(successor, damage + map.GetItem(successor.X, successor.Y).GetNumPassingLasers(), nextDepth, UpdateFlagInd(successor, flagInd));
					else
						return // failed to reach terminal node. Substitute a robot reached bottomlespit.
						EvalPosition(flagInd, graph[(int)myRobot.Dir][myRobot.ArchiveMarker.X][myRobot.ArchiveMarker.Y], 2, myRobot.Shields) + bottomlesspitCost;
				}
				else
				{
					// examine tree; return expected value from all sources 
					float sum = 0;
					for (int i = 0; i < NUM_CARDS; ++i)
					{
						if (cardProbs[i] > 0)
						{
							Node successor = node.Successors[i];
							if (successor != Node.PIT)
								sum += cardProbs[i] * ComputeProbablePositionValue(successor,
									damage + map.GetItem(successor.X, successor.Y).GetNumPassingLasers(), nextDepth, UpdateFlagInd(successor, flagInd));
							else
								sum += cardProbs[i] * (EvalPosition(flagInd, graph[(int)myRobot.Dir][myRobot.ArchiveMarker.X][myRobot.ArchiveMarker.Y], 2, myRobot.Shields) + bottomlesspitCost);
						}
					}
					return sum;
				}
			}
		}

		public void LaserHits(GameCore gc, Robot r)
		{
			// Shields absorb up to the number of hits. Two shields against three hits use both.
			r.ShieldsUsed = Math.Min(r.Shields, r.LaserHits);
		}
	}
}
