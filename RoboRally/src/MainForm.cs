/*
 * Runs a RoboRally game on top of a GameCore that is rebuilt on each new or loaded game. A private
 * state value steps through a cycle: Programming, then Executing, then sometimes ChoosingItem,
 * then Programming again. In Programming, each Next click stores the previous robot's program and
 * deals cards to the next robot. The last click starts the round, and further clicks or the play
 * timer execute one phase at a time. When the round ends, robots not alive this round are placed
 * back by map clicks before programming resumes. Saving and loading write and read the board, the
 * settings and each robot as a sequence of FileRecords.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace RoboRally
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Used as a 1-based index into the five zoom menu items, so it must stay within 1..5; the
        /// value 3 checks the item labelled "3".
        /// </summary>
        private int DEFAULT_ZOOM = 3;

        private MapViewer mapView = null;
        private GameCore gc = null;
        private RobotPanel rPanel = null;
        private RegisterPanel regPanel = null;
        private RobotsList rList = null;

        /// <summary>
        /// While programming, this indexes rList.Robots and -1 means no robot has been dealt to
        /// yet. In ChoosingItem it holds the index into gc.PlayingRobots that ReturnNextRobotToGame
        /// set.
        /// </summary>
        private int choosingPlayer = -1;
        private Robot choosingRobot = null;
        /// <summary>
        /// Holds the position and direction pairs allowed for the robot being put back. MapClick
        /// accepts a click only when both the cell and the chosen direction match one entry.
        /// </summary>
        private List<RobotPosition> returnPositions = new List<RobotPosition>();
        /// <summary>
        /// Holds the cards dealt to the current robot, for the log and for returning the cards a
        /// computer-driven robot did not use.
        /// </summary>
        private List<MotionCard> tmpCards = new List<MotionCard>();
        /// <summary>
        /// Reused one-element list that centres the map on the robot being programmed.
        /// </summary>
        private List<Position> tmpPositions = new List<Position>();

        public MainForm()
        {
            InitializeComponent();

            // Two separate timers are used: timer counts down the programming time once a second,
            // and playTimer drives automatic register playback.
            timer = new Timer();
            timer.Tick += new EventHandler(TimerTick);
            playTimer = new Timer();
            playTimer.Tick += new EventHandler(PlayTimerTick);

            // Every dialog is created once here and reused for the whole session; dialog results
            // are read from these instances after each ShowDialog.
            makeBoardFieldForm = new MakeBoardFieldForm();
            robotsForm = new ChooseRobotsForm();
            chooseDirectionForm = new ChooseDirectionForm();
            laserForm = new LaserForm();
            conclusionForm = new ConclusionForm();
            thinkingForm = new ThinkingForm();
            logForm = new LogForm();
            logForm.Visible = false;
            saveGameForm = new SaveGameForm();
            saveGameForm.MainForm = this;
            loadGameForm = new LoadGameForm();

            GC.WaitForPendingFinalizers();

            // The tabs stay hidden until InitGame shows them, so no robot, card or minimap tab
            // appears before a game exists.
            tabControl1.Visible = false;
            rPanel = new RobotPanel();
            rPanel.Parent = this;
            rPanel.Left = 0;
            rPanel.Top = 450;
            rPanel.Visible = false;
            regPanel = new RegisterPanel();
            regPanel.Parent = this;
            regPanel.Left = 0;
            regPanel.Top = 450;
            regPanel.Visible = false;

            rList = new RobotsList();
            rList.Parent = tabControl1.TabPages[0];
            rList.Left = 0;
            rList.Top = 0;
            // In Programming only the panel content changes, and editing is enabled only for the
            // robot currently being programmed; a null selection is ignored there. In other
            // states, selecting a robot shows the robot panel, and clearing the selection switches
            // back to the register panel.
            rList.RobotSelected += delegate(Robot r)
            {
                if (State == mfState.Programming)
                {
                    if (r != null) rPanel.SetRobot(r, r == choosingRobot);
                }
                else
                {
                    if (r != null)
                    {
                        rPanel.SetRobot(r, false);
                        rPanel.Visible = true;
                        regPanel.Visible = false;
                    }
                    else
                    {
                        rPanel.SetRobot(null, false);
                        rPanel.Visible = false;
                        regPanel.Visible = true;
                    }
                }
            };

            // Nine holders cover the largest hand, which is 9 cards at zero damage, laid out in a
            // 3x3 grid. For example, i = 5 gives Left = 2 * 84 = 168 and Top = 1 * 114 = 114.
            holders = new CardHolder[9];
            for (int i = 0; i < 9; i++)
            {
                holders[i] = new CardHolder();
                holders[i].Parent = this.tabControl1.TabPages[1];
                holders[i].Left = (i % 3) * 84;
                holders[i].Top = (i / 3) * 114;
            }

            miniMap = new MiniMap();
            miniMap.Parent = tabControl1.TabPages[2];
            miniMap.Left = 0;
            miniMap.Top = 0;

            // Lays out the panels now that rPanel and regPanel exist; the handler returns early
            // while rPanel is still null.
            MainForm_Resize(this, new EventArgs());

            // Each zoom item stores its level in Tag. The click handler unchecks the item at
            // mapView.Zoom - 1, so it needs a live mapView; the Zoom menu is disabled by the
            // designer code and by CloseGame, and only InitGame enables it.
            for (int i = 1; i <= 5; ++i)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(i.ToString());
                zoomToolStripMenuItem.DropDownItems.Add(item);
                item.Tag = i;
               
                item.Click += delegate(object sender, EventArgs e)
                {
                    ToolStripMenuItem m = (ToolStripMenuItem)sender;
                    ((ToolStripMenuItem)this.zoomToolStripMenuItem.DropDownItems[mapView.Zoom - 1]).Checked = false;
                    m.Checked = true;
                    this.mapView.Zoom = (int)m.Tag;
                };
            }
            ((ToolStripMenuItem)this.zoomToolStripMenuItem.DropDownItems[DEFAULT_ZOOM - 1]).Checked = true;
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The robot dialog is shown only after the board dialog returns OK. Both results are
        /// checked again because robotsForm can still hold an OK from an earlier game when it was
        /// skipped this time.
        /// </summary>
        private void newGameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            makeBoardFieldForm.ShowDialog();
            if (makeBoardFieldForm.DialogResult == DialogResult.OK)
                robotsForm.ShowDialog();
            if (makeBoardFieldForm.DialogResult == DialogResult.OK && robotsForm.DialogResult == DialogResult.OK)
            {
                StartGame(makeBoardFieldForm.BoardField, robotsForm.Robots);
            }
        }

        /// <summary>
        /// Stores the board as a string so SaveGame can write it later, then builds the map and
        /// core and adds the robots. Lives and starting direction come from the board dialog and
        /// are applied to every playing robot. A programming time of 0 turns the countdown off.
        /// </summary>
        public void StartGame(BoardField bf, List<RobotStartInfo> robots)
        {
            timer.Enabled = false;
            boardFieldSave = bf.SaveToString();

            Map m = new Map(bf);
            gc = new GameCore(m);
            for (int i = 0; i < robots.Count; i++)
            {
                gc.AddRobot(robots[i]);
            }
            for (int i = 0; i < gc.PlayingRobots.Count; i++)
            {
                gc.PlayingRobots[i].Lives = makeBoardFieldForm.Lives;
                gc.PlayingRobots[i].Dir = makeBoardFieldForm.Direction;
            }
            
            programmingTime = makeBoardFieldForm.TimeForProgramming;

            InitGame();
        }

        /// <summary>
        /// Empties every card slot and repaints it, so no card from a previous hand or game stays
        /// visible.
        /// </summary>
        private void CleanCardHolders()
        {
            for (int i = 0; i < holders.Length; ++i)
            {
                holders[i].Card = null;
                holders[i].Invalidate();
            }
        }

        /// <summary>
        /// Shared by StartGame and LoadGame, so it must rebuild every view from gc alone.
        /// </summary>
        private void InitGame()
        {
            CleanCardHolders();

            for (int i = 0; i < gc.PlayingRobots.Count; ++i)
            {
                // A computer-driven robot's engine is given a separate GameCore built from gc,
                // together with the robot at the same index in that instance.
                if (gc.PlayingRobots[i].PCDriven)
                {
                    GameCore tmp = new GameCore(gc);
                    gc.PlayingRobots[i].Engine.Initialize(tmp, tmp.PlayingRobots[i]);
                }
            }

            // The previous viewer is disposed before its replacement is made; the Click handler is
            // attached to the new viewer further down.
            if (mapView != null) mapView.Dispose();
            mapView = new MapViewer(this, gc);
            mapView.Left = 0;
            mapView.Top = 30;
            mapView.Zoom = DEFAULT_ZOOM;
            miniMap.MapViewer = mapView;

            choosingPlayer = -1;
            choosingRobot = null;
            rPanel.SetRobot(null, false);
            rPanel.Visible = true;
            regPanel.SetRobots(null);
            regPanel.Visible = false;
            tabControl1.Visible = true;
            tabControl1.SelectedIndex = 0;
            rList.SetRobots(gc.GetAlive());
            button1.Visible = true;
            button1.Text = RrApp.GetString("MF_NextRound");
            timer.Enabled = false;
            playTimer.Enabled = false;
            timeLabel.Text = "";
            label1.Text = "";
            playRegisterButton.Visible = false;
            logForm.ClearLog();
            logForm.Visible = false;

            State = mfState.Programming;
            MainForm_Resize(this, new EventArgs());
            // Clears every zoom check mark and then checks only the item that matches the new
            // viewer's zoom.
            for (int i = 0; i < zoomToolStripMenuItem.DropDownItems.Count; ++i)
            {
                ToolStripMenuItem item = (ToolStripMenuItem)zoomToolStripMenuItem.DropDownItems[i];
                item.Checked = false;
            }
            ((ToolStripMenuItem)this.zoomToolStripMenuItem.DropDownItems[mapView.Zoom - 1]).Checked = true;
            zoomToolStripMenuItem.Enabled = true;
            mapView.Click += new MapViewer.MapClickEvent(MapClick);
            conclusionForm.GameCore = gc;
            conclusionForm.Reset();
            saveGameToolStripMenuItem.Enabled = true;
            
            rList.Invalidate();
        }

        /// <summary>
        /// Reverses InitGame and is used when a load fails. It leaves Zoom and Save disabled so
        /// neither handler can run while mapView and gc are null.
        /// </summary>
        private void CloseGame()
        {
            if (mapView != null)
            {
                mapView.Dispose();
                mapView = null;
            }
            gc = null;
            miniMap.MapViewer = null;
            choosingPlayer = -1;
            choosingRobot = null;
            rPanel.SetRobot(null, false);
            rPanel.Visible = false;
            regPanel.SetRobots(null);
            regPanel.Visible = false;
            tabControl1.Visible = false;
            rList.Robots.Clear();
            button1.Visible = false;
            playRegisterButton.Visible = false;
            logForm.ClearLog();
            logForm.Visible = false;

            State = mfState.Programming;
            zoomToolStripMenuItem.Enabled = false;
            saveGameToolStripMenuItem.Enabled = false;
            CleanCardHolders();
            rList.Invalidate();
        }

        /// <summary>
        /// Acts only in ChoosingItem and only on a highlighted cell. If the direction dialog is
        /// cancelled nothing changes, and the player can click again.
        /// </summary>
        void MapClick(MapViewer mw, Position pos)
        {
            if (State == mfState.ChoosingItem && mapView.IsSelected(pos))
            {
                chooseDirectionForm.ShowDialog();
                if (chooseDirectionForm.DialogResult == DialogResult.OK)
                {
                    Direction d = chooseDirectionForm.ChosenDirection;
                    bool allowed = false;
                    for (int i = 0; i < returnPositions.Count; ++i)
                    {
                        if (returnPositions[i].Position == pos && returnPositions[i].Direction == d)
                        {
                            allowed = true;
                            break;
                        }
                    }

                    if (allowed)
                    {
                        // On a valid choice the robot is placed and marked alive, every return
                        // highlight is removed, and control passes to the next robot waiting to
                        // return.
                        choosingRobot.RobotPosition = pos;
                        choosingRobot.Dir = d;
                        choosingRobot.AliveThisRound = true;
                        for (int i = 0; i < returnPositions.Count; ++i)
                        {
                            mapView.UnselectItem(returnPositions[i].Position);
                        }

                        // The power-down chosen earlier for the next round now takes effect and is
                        // then cleared.
                        choosingRobot.PowerDown = choosingRobot.PowerDownNextRound;
                        choosingRobot.PowerDownNextRound = false;

                        ReturnNextRobotToGame();
                    }
                    else
                    {
                        MessageBox.Show(RrApp.GetString("MF_RobotCannotFace"));
                    }
                }
            }
        }

        /// <summary>
        /// Save is disabled as soon as play advances; ReturnNextRobotToGame enables it again once
        /// the board is back in Programming. A running countdown is stopped here both for a manual
        /// click and for the automatic click made by TimerTick.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            saveGameToolStripMenuItem.Enabled = false;
            if (timer.Enabled) // stop: it is being clicked
            {
                timer.Enabled = false;
                timeLabel.Text = "";
            }

            if (State == mfState.Programming)
            {
                ProgramAnotherRobot();
            }
            else if (State == mfState.Executing)
            {
                // Before the phase identified as "L2" runs, robots get the chance to sacrifice
                // shields.
                if (gc.GetNextPhaseIdentifier() == "L2") AskShieldSacrificing();
                // A false result means the round's last phase has run, so the round-end cleanup
                // runs instead of the per-phase update.
                bool hasNextPhase = gc.ExecuteNextPhase();
                mapView.Refresh();
                miniMap.Refresh();
                FocusOnNextMove(false);
                if (hasNextPhase)
                {
                    CleanAfterPhaseExecuted();
                }
                else
                {
                    CleanAfterAllRegsExecuted();
                }
                // The log is appended after each phase, so the log window follows play step by
                // step.
                logForm.AppendLog(gc.Log.Lines);
            }
            rList.UnselectRobot();
        }

        /// <summary>
        /// Programming also covers the pause between rounds. In ChoosingItem button1 is disabled,
        /// and only map clicks move play forward.
        /// </summary>
        private enum mfState
        {
            Programming,
            Executing,
            ChoosingItem
        }

        /// <summary>
        /// Each Next click in Programming runs this method once. With three alive robots: click 1
        /// moves choosingPlayer from -1 to 0 and deals; click 2 stores robot 0 and deals to robot
        /// 1; click 3 stores robot 1 and deals to robot 2, and the button reads Execute; click 4
        /// stores robot 2 and starts execution.
        /// </summary>
        private void ProgramAnotherRobot()
        {
            // if we've already programmed another robot
            if (choosingPlayer != -1)
            {
                // move all cards from holders including fixed to temporary list
                List<MotionCard> list = new List<MotionCard>();
                for (int i = 0; i < holders.Length; i++)
                {
                    if (holders[i].Card != null)
                    {
                        list.Add(holders[i].Card);
                        holders[i].Card = null;
                    }
                }
                rPanel.SetRobot(null, false);

                // save cards to robot if power on
                if (!choosingRobot.PowerDown)
                {
                    // Each register still empty is filled from the end of the gathered list. At
                    // least as many cards as empty registers must be present; with fewer, list[j]
                    // is read at index -1 and throws.
                    for (int i = 0; i < Registers.NUM_REGISTERS; ++i)
                    {
                        if (choosingRobot.Registers[i].Card == null)
                        {
                            int j = list.Count - 1;
                            choosingRobot.Registers[i].Card = list[j];
                            list.RemoveAt(j);
                        }
                    }
                    gc.Log.CardsChosen(choosingRobot);
                }

                // Cards that reached no register go back to the deck through ReturnCard.
                for (int i = 0; i < list.Count; i++)
                {
                    gc.Cards.ReturnCard(list[i]);
                }
            }

            // The count of gc.GetAlive() is the number of entries in rList.Robots that this method
            // walks through.
            if (choosingPlayer != gc.GetAlive().Count - 1)
            {
                ++choosingPlayer;
                // The next-round power-down choice is cleared so it is made fresh for each robot
                // this round.
                rList.Robots[choosingPlayer].PowerDownNextRound = false;
                choosingRobot = rList.Robots[choosingPlayer];
                for (int i = 0; i < holders.Length; ++i)
                {
                    holders[i].Invalidate();
                }
                
                // Centres the map on the robot about to be programmed and highlights only its
                // cell.
                tmpPositions.Clear();
                tmpPositions.Add(choosingRobot.RobotPosition);
                mapView.TargetPositions(tmpPositions.AsReadOnly());
                mapView.UnselectAll();
                mapView.SelectItem(choosingRobot.RobotPosition);
                mapView.Refresh();
                
                // A human player is called to the screen and the Cards tab is shown. The
                // one-second countdown starts only when a time limit is set and the robot has no
                // engine.
                if (!choosingRobot.PCDriven)
                {
                    MessageBox.Show(RrApp.GetString("MF_WaitingFor") + choosingRobot.FullName);
                    tabControl1.SelectedIndex = 1;
                    if (programmingTime != 0 && choosingRobot.Engine == null)
                    {
                        timer.Interval = 1000;
                        remainingTime = programmingTime;
                        timeLabel.Text = remainingTime.ToString();
                        timer.Enabled = true;
                    }
                }

                // deal cards if power on
                if (!rList.Robots[choosingPlayer].PowerDown)
                {
                    int cardCount = 9 - choosingRobot.Damage;
                    tmpCards.Clear();

                    for (int i = 0; i < cardCount; i++)
                    {
                        MotionCard card = gc.Cards.NextCard();
                        if (!choosingRobot.PCDriven)
                        {
                            holders[i].Card = card;
                        }
                        tmpCards.Add(card);
                    }
                    gc.Log.CardsDealed(rList.Robots[choosingPlayer], tmpCards);
                }

                for (int i = 0; i < holders.Length; i++)
                {
                    holders[i].Invalidate();
                }

                // change button's text accordigly to remaining players
                if (choosingPlayer == gc.GetAlive().Count - 1)
                {
                    button1.Text = RrApp.GetString("MF_Execute");
                }
                else
                {
                    button1.Text = RrApp.GetString("MF_NextPlayer");
                }

                // A computer-driven robot is programmed on a separate GameCore and on that
                // instance's robot at the same alive index. The chosen power-down and the register
                // cards are then moved onto the live robot.
                if (!choosingRobot.PCDriven)
                {
                    rPanel.SetRobot(choosingRobot, true);
                }
                else
                {
                    rPanel.SetRobot(null, false);
                    GameCore gcCpy = new GameCore(gc);
                    Robot robotCpy = gcCpy.GetAlive()[choosingPlayer];
                    // Refresh repaints the form right away, because the engine call blocks the UI
                    // thread until it returns.
                    Refresh();
                    thinkingForm.Show();
                    thinkingForm.Refresh();
                    choosingRobot.Engine.ProgramRobot(gcCpy, robotCpy, tmpCards);
                    thinkingForm.Hide();

                    // return cards that has not been assigned
                    choosingRobot.PowerDownNextRound = robotCpy.PowerDownNextRound;
                    if (!choosingRobot.PowerDown)
                    {
                        for (int i = 0; i < Registers.NUM_REGISTERS; ++i)
                        {
                            choosingRobot.Registers[i].Card = robotCpy.Registers[i].Card.Clone();
                        }

                        // Each dealt card that does not equal the card in an unlocked register
                        // goes back to the deck. For example, 7 cards dealt into 5 unlocked
                        // registers returns 2 cards.
                        for (int i = 0; i < tmpCards.Count; ++i)
                        {
                            bool found = false;
                            for (int j = 0; j < Registers.NUM_REGISTERS; ++j)
                            {
                                if (tmpCards[i].Equals(choosingRobot.Registers[j].Card) && !choosingRobot.Registers[j].Locked)
                                {
                                    found = true;
                                    break;
                                }
                            }
                            if (!found)
                            {
                                gc.Cards.ReturnCard(tmpCards[i]);
                            }
                        }
                    }
                }
            }
            else if (choosingPlayer == gc.GetAlive().Count - 1)
            {
                choosingPlayer = -1;
                choosingRobot = null;
                rPanel.SetRobot(null, false);
                rPanel.Visible = false;
                regPanel.SetRobots(gc.PlayingRobots);
                regPanel.Visible = true;
                gc.InitiateRound();
                playRegisterButton.Visible = true;
                button1.Text = gc.GetNextPhaseName();
                label1.Text = RrApp.GetString("MF_Registr") + "0";
                for (int i = 0; i < holders.Length; i++)
                {
                    holders[i].Invalidate();
                }

                State = mfState.Executing;
                rPanel.ShowCards(true);
                rPanel.SelectCard(0);
                rPanel.Invalidate();
                mapView.UnselectAll();
                mapView.Refresh();
                FocusOnNextMove(false);
                logForm.AppendLog(gc.Log.Lines);
            }
        }

        /// <summary>
        /// Finds the first playing robot not alive this round and puts it into ChoosingItem, with
        /// its return cells highlighted and button1 disabled. MapClick calls back here after each
        /// placement, so dead robots are handled one at a time in PlayingRobots order. When none is
        /// left, the board returns to Programming and button1 and Save are enabled again.
        /// </summary>
        private void ReturnNextRobotToGame()
        {
            for (int i = 0; i < gc.PlayingRobots.Count; ++i)
            {
                Robot r = gc.PlayingRobots[i];
                if (!r.AliveThisRound)
                {
                    State = mfState.ChoosingItem;
                    choosingRobot = r;
                    rPanel.SetRobot(r, true);
                    choosingPlayer = i;
                    returnPositions = gc.GetPossibleReturnPositions(r);

                    List<Position> positions = new List<Position>();
                    for (int j = 0; j < returnPositions.Count; ++j)
                    {
                        positions.Add(returnPositions[j].Position);
                        mapView.SelectItem(returnPositions[j].Position);
                    }
                    button1.Enabled = false;
                    mapView.Refresh();
                    mapView.TargetPositions(positions.AsReadOnly());
                    MessageBox.Show(RrApp.GetString("MF_WaitingFor") + r.FullName + RrApp.GetString("MF_ReturnDeadRobot"));
                    return;
                }
            }

            rPanel.SetRobot(null, false);
            State = mfState.Programming;
            choosingRobot = null;
            choosingPlayer = -1;
            button1.Enabled = true;
            mapView.Refresh();
            saveGameToolStripMenuItem.Enabled = true;
        }

        /// <summary>
        /// The dialog opens only if some robot has both laser hits and shields. Engines of
        /// computer-driven robots decide first, working on the live gc, and then the dialog shows
        /// every playing robot.
        /// </summary>
        private void AskShieldSacrificing()
        {
            bool ask = false;
            for (int i = 0; i < gc.PlayingRobots.Count; ++i)
            {
                if (gc.PlayingRobots[i].LaserHits > 0 && gc.PlayingRobots[i].Shields > 0)
                {
                    ask = true;
                    break;
                }
            }
            if (ask)
            {
                for (int i = 0; i < gc.PlayingRobots.Count; ++i)
                {
                    if (gc.PlayingRobots[i].PCDriven)
                    {
                        gc.PlayingRobots[i].Engine.LaserHits(gc, gc.PlayingRobots[i]);
                    }
                }
                laserForm.Robots = gc.PlayingRobots;
                laserForm.ShowDialog();
            }
        }

        /// <summary>
        /// Highlights in the register panel the robot whose card runs next, but only when the next
        /// phase is "MOVE".
        /// </summary>
        private void SelectNextCard()
        {
            if (gc.GetNextPhaseIdentifier() == "MOVE")
            {
                regPanel.SelectRobot(gc.GetAffectedRobot());
            }
            else
            {
                regPanel.SelectRobot(null);
            }
        }

        /// <summary>
        /// Brings the register panel, the label and the selected card in line with the register
        /// that is now executing.
        /// </summary>
        private void CleanAfterPhaseExecuted()
        {
            regPanel.ShowRegister(gc.GetActExecutingRegister());
            button1.Text = gc.GetNextPhaseName();
            label1.Text = RrApp.GetString("MF_Registr") + gc.GetActExecutingRegister().ToString();
            rPanel.SelectCard(gc.GetActExecutingRegister());
            rPanel.InvalidateHolders();
        }

        /// <summary>
        /// Ends a round and returns to programming with the list of remaining playing robots. If no
        /// robots remain, the Next button is hidden. The result dialog opens only when HasChanged
        /// reports a change. The method ends by putting dead robots back, which can enter
        /// ChoosingItem.
        /// </summary>
        private void CleanAfterAllRegsExecuted()
        {
            rPanel.SelectCard(-1);
            rPanel.ShowCards(false);
            rList.SetRobots(gc.PlayingRobots);
            regPanel.SetRobots(null);
            regPanel.Visible = false;
            rPanel.SetRobot(null, false);
            rPanel.Visible = true;
            State = mfState.Programming;
            mapView.UnselectAll();
            mapView.Refresh();
            if (rList.Robots.Count == 0)
            {
                button1.Visible = false;
            }
            button1.Text = RrApp.GetString("MF_NextRound");
            playRegisterButton.Visible = false;
            label1.Text = "";
            timeLabel.Text = "";
            if (conclusionForm.HasChanged())
            {
                conclusionForm.ShowDialog();
            }

            ReturnNextRobotToGame();
        }

        /// <summary>
        /// Pins the controls to the edges of the form. With the designer's 1062x612 client area, a
        /// 24-pixel menu, 260-pixel tabs and a 146-pixel button: tabs Left = 802; button1 at (916,
        /// 512); the play button at Top 482; the time label at Top 472; label1 at 512 + 23 + 20 =
        /// 555. The map gets the remaining 802-pixel width.
        /// </summary>
        private void MainForm_Resize(object sender, EventArgs e)
        {
            if (rPanel == null) return; // Mono scales the form inside InitializeComponent, before the panels exist
            int top = menuStrip1.Height;

            this.regPanel.Left = this.rPanel.Left = 0;
            this.regPanel.Top = this.rPanel.Top = this.ClientSize.Height - this.rPanel.Height;
            tabControl1.Left = ClientSize.Width - tabControl1.Width;
            tabControl1.Top = top;
            tabControl1.Height = rPanel.Top - top;
            button1.Left = ClientSize.Width - button1.Width;
            button1.Top = ClientSize.Height - 100;
            playRegisterButton.Left = button1.Left;
            playRegisterButton.Top = button1.Top - 30;
            label1.Left = button1.Left;
            label1.Top = button1.Bottom + 20;
            timeLabel.Left = button1.Left;
            timeLabel.Top = button1.Top - 40;

            if (mapView != null)
            {
                mapView.Left = 0;
                mapView.Top = top;
                mapView.Size = new Size(ClientSize.Width - tabControl1.Width, tabControl1.Height);
                mapView.Invalidate();
            }
            this.Invalidate();
        }

        private void viewLogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            logForm.Visible = true;
            logForm.Focus();
        }

        /// <summary>
        /// Asks for confirmation only while a game has playing robots; any answer other than Yes
        /// cancels the close.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (gc != null && gc.PlayingRobots.Count > 0)
            {
                e.Cancel = DialogResult.Yes != MessageBox.Show(
                    RrApp.GetString("MF_AreYouSureToClose"), RrApp.GetString("MF_Closing"), MessageBoxButtons.YesNo);
            }
        }

        /// <summary>
        /// Writes one record for the name, one for the board string, and one for the time limit and
        /// the three robot counts. One record per robot follows, in the order playing, champions,
        /// dead. LoadGame reads in exactly this order, so the two methods must change together.
        /// FileMode.Create overwrites an existing file.
        /// </summary>
        public void SaveGame(string savedGameFileName, string saveGameName)
        {
            if (gc != null)
            {
                FileRecord fr = new FileRecord();

                try
                {
                    BinaryWriter bw = new BinaryWriter(File.Open(savedGameFileName, FileMode.Create));

                    fr.Reset();
                    fr.Write(saveGameName);
                    fr.WriteToFile(bw);

                    fr.Reset();
                    fr.Write(boardFieldSave);
                    fr.WriteToFile(bw);

                    fr.Reset();
                    fr.Write(programmingTime);
                    fr.Write(gc.PlayingRobots.Count);
                    fr.Write(gc.ChampionRobots.Count);
                    fr.Write(gc.DeadRobots.Count);
                    fr.WriteToFile(bw);

                    List<Robot> robots = new List<Robot>();
                    robots.AddRange(gc.PlayingRobots);
                    robots.AddRange(gc.ChampionRobots);
                    robots.AddRange(gc.DeadRobots);

                    for (int i = 0; i < robots.Count; ++i)
                    {
                        fr.Reset();
                        robots[i].WriteToFileRecord(fr);
                        fr.WriteToFile(bw);
                    }

                    bw.Close();
                }
                catch (Exception)
                {
                    MessageBox.Show("Unable to save game.");
                }
            }
        }

        /// <summary>
        /// Turns a failed record read into a FormatException, so that LoadGame's catch handles it
        /// like any other error.
        /// </summary>
        private void ReadFileRecord(BinaryReader br, FileRecord fr)
        {
            if (!fr.ReadFromFile(br)) throw new FormatException();
        }

        /// <summary>
        /// Reads the records in SaveGame's order. The board is restored into the board dialog's
        /// BoardField, so that dialog's current board is replaced. Any exception resets the UI
        /// through CloseGame.
        /// </summary>
        public void LoadGame(string savedGameFileName)
        {
            FileRecord fr = new FileRecord();

            try
            {
                BinaryReader br = new BinaryReader(File.Open(savedGameFileName, FileMode.Open));

                ReadFileRecord(br, fr);
                // The second read replaces the name record with the board record, so the saved
                // name is skipped.
                ReadFileRecord(br, fr); // we do not use first string

                boardFieldSave = fr.ReadString();
                StringReader sr = new StringReader(boardFieldSave);
                makeBoardFieldForm.BoardField.LoadFromStream(sr);
                sr.Close();
                Map m = new Map(makeBoardFieldForm.BoardField);
                gc = new GameCore(m);

                ReadFileRecord(br, fr);
                programmingTime = fr.ReadInt();
                int playingCount = fr.ReadInt();
                int championsCount = fr.ReadInt();
                int deadCount = fr.ReadInt();

                int totalCount = playingCount + championsCount + deadCount;

                // The saved counts divide the robots by position. For counts 2, 1 and 1, indexes 0
                // and 1 become playing, 2 becomes champion and 3 becomes dead. A true result from
                // ReadFromFileRecord gives the robot a DynaProgEngine.
                for (int i = 0; i < totalCount; ++i)
                {
                    Robot r = new Robot(0, gc);
                    ReadFileRecord(br, fr);
                    if (r.ReadFromFileRecord(fr))
                    {
                        r.Engine = new DynaProgEngine();
                    }
                    if (i < playingCount)
                    {
                        gc.PlayingRobots.Add(r);
                    }
                    else if (i < playingCount + championsCount)
                    {
                        gc.ChampionRobots.Add(r);
                    }
                    else
                    {
                        gc.DeadRobots.Add(r);
                    }
                }

                br.Close();

                InitGame();
            }
            catch (Exception)
            {
                CloseGame();
                MessageBox.Show("Unable to load saved game.");
            }
        }
        
        private void saveGameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (gc != null)
            {
                saveGameForm.ShowDialog();
            }
        }

        /// <summary>
        /// The saved-game list comes from the save dialog. Confirmation is asked only when a game
        /// is already in progress.
        /// </summary>
        private void loadGameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            loadGameForm.SetSavedGames(saveGameForm.GetSavedGames());
            if (loadGameForm.ShowDialog() == DialogResult.OK)
            {
                if (loadGameForm.GameToLoad != null)
                {
                    if (gc == null || MessageBox.Show("Are you sure you want to load new game.", "RoboRally", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        LoadGame(loadGameForm.GameToLoad.SaveFileName);
                    }
                }
            }
        }

        /// <summary>
        /// Counts down one step per tick. For example, a limit of 30 ends after 30 ticks. At zero
        /// the countdown stops, a message is shown and a Next click is simulated, which stores the
        /// current cards and moves on.
        /// </summary>
        private void TimerTick(object sender, EventArgs e)
        {
            if (timer.Enabled)
            {
                if (remainingTime > 0)
                {
                    --remainingTime;
                    timeLabel.Text = remainingTime.ToString();
                    if (remainingTime == 0)
                    {
                        timer.Enabled = false;
                        timeLabel.Text = "";
                        MessageBox.Show("Time expired!");
                        button1_Click(this, new EventArgs());
                    }
                }
            }
        }

        private Timer timer;
        private int programmingTime;
        private MakeBoardFieldForm makeBoardFieldForm;
        private ChooseRobotsForm robotsForm;
        private LogForm logForm;
        private ChooseDirectionForm chooseDirectionForm;
        private LaserForm laserForm;
        /// <summary>
        /// The board serialized when a game starts or loads; SaveGame writes it as the second
        /// record.
        /// </summary>
        private String boardFieldSave;
        private int remainingTime;
        private ConclusionForm conclusionForm;
        private ThinkingForm thinkingForm;
        private SaveGameForm saveGameForm;
        private LoadGameForm loadGameForm;
        private CardHolder[] holders;
        private MiniMap miniMap;

        private volatile mfState State;
        private Timer playTimer;
        /// <summary>
        /// The first tick fires after 100 ms and PlayTimerTick then sets 1500 ms. Both buttons stay
        /// disabled until a register finishes. The first tick only highlights.
        /// </summary>
        private void playRegisterButton_Click(object sender, EventArgs e)
        {
            playTimer.Interval = 100;
            playTimer.Enabled = true;
            playRegisterButton.Enabled = false;
            button1.Enabled = false;
            selectOnly = true;
        }

        /// <summary>
        /// The timer is paused during the shield dialog because ShowDialog keeps processing
        /// messages, and ticks could otherwise re-enter this method.
        /// </summary>
        private void ExecutePhaseInTimer()
        {
            if (gc.GetNextPhaseIdentifier() == "L2")
            {
                playTimer.Enabled = false;
                AskShieldSacrificing();
                playTimer.Enabled = true;
            }

            // A change in the executing register index means a register has finished. The timer
            // then stops and the buttons come back, so each use of the play button plays exactly
            // one register.
            int actReg = gc.GetActExecutingRegister();
            bool hasNextPhase = gc.ExecuteNextPhase();
            if (actReg != gc.GetActExecutingRegister())
            {
                playTimer.Enabled = false;
                playRegisterButton.Enabled = true;
                button1.Enabled = true;
                mapView.UnselectAll();
                regPanel.SelectRobot(null);
            }
            if (hasNextPhase)
            {
                CleanAfterPhaseExecuted();
            }
            else
            {
                CleanAfterAllRegsExecuted();
            }
        }

        /// <summary>
        /// A null from GetAffectedPositions means the next phase has nothing to show. When
        /// focusAffectedPos is true, the map is also centred on the affected cells.
        /// </summary>
        private void FocusOnNextMove(bool focusAffectedPos)
        {
            Position[] affectedPositions = gc.GetAffectedPositions();
            mapView.UnselectAll();
            if (affectedPositions != null)
            {
                if (focusAffectedPos)
                {
                    mapView.TargetPositions(Array.AsReadOnly(affectedPositions));
                }
                mapView.SelectItems(affectedPositions);
                miniMap.Refresh();
            }
            mapView.Refresh();
            SelectNextCard();
        }

        /// <summary>
        /// Flips on every play tick, so that highlighting the next move and executing it take
        /// turns.
        /// </summary>
        private bool selectOnly;

        /// <summary>
        /// Resetting the interval on each tick means only the first tick uses 100 ms. A highlight
        /// tick first runs the phases that affect no cells, then highlights the next move unless a
        /// robot is being put back. An execute tick runs one phase and then the following empty
        /// ones. Both loops stop when ExecutePhaseInTimer disables the timer at a register change.
        /// </summary>
        private void PlayTimerTick(object sender, EventArgs e)
        {
            playTimer.Interval = 1500;
            if (playTimer.Enabled)
            {
                if (selectOnly)
                {
                    while (playTimer.Enabled && gc.GetAffectedPositions() == null)
                    {
                        ExecutePhaseInTimer();
                    }

                    if (State != mfState.ChoosingItem) FocusOnNextMove(true);
                }
                else
                {
                    // execute phase
                    ExecutePhaseInTimer();

                    // skip phases with no affected positions
                    while (playTimer.Enabled && gc.GetAffectedPositions() == null)
                    {
                        ExecutePhaseInTimer();
                    }

                    mapView.Refresh();
                }
                selectOnly = !selectOnly;
            }
        }
    }
}
