/*
 * Most tests load a shipped map into a fresh GameCore, place powered-down robots at chosen map
 * coordinates, and call one step of the game (ExecutePhases with a phase number, CheckPits,
 * IncDamage or a card's Apply) to check a single rule. The coordinates point at particular fields
 * of those maps, so editing a map file can break these tests. The last two tests check the card
 * package: its count, and how returned cards are dealt in a copied game.
 */
using System;
using System.IO;
using System.Linq;
using RoboRally;
using Xunit;

namespace RoboRally_Console.Tests
{
    // The board elements acting on a robot in GameCore, on the shipped maps, loaded the way RoboRally_Console loads them.
    public class GameRulesTests
    {
        private static GameCore NewGame(string mapName)
        {
            // LoadFromFile gets only a map name, so the current directory is set to the programs'
            // folder before loading.
            Directory.SetCurrentDirectory(ProgramRuns.Folder);
            BoardField bf = new BoardField(null);
            bf.BP = new BoardPanel(null);
            bf.LoadFromFile(mapName, false);
            return new GameCore(new Map(bf));
        }

        // A powered down robot plays no card, so only the board moves it.
        private static Robot PlaceRobot(GameCore gc, int x, int y, Direction dir = Direction.Up)
        {
            gc.AddRobot(new RobotStartInfo(gc.PlayingRobots.Count, "test", gc.PlayingRobots.Count + 1));
            // The new robot is the last one in PlayingRobots. Its start position is then replaced
            // by the given field and direction.
            Robot r = gc.PlayingRobots[gc.PlayingRobots.Count - 1];
            r.RobotPosition = new Position(x, y);
            r.Dir = dir;
            r.PowerDown = true;
            return r;
        }

        [Fact]
        public void LoadingAMapPlacesStartsAndFlagsInMapCoordinates()
        {
            GameCore gc = NewGame("Chop Shop Challenge");
            int x = 0, y = 0;

            Assert.True(gc.Map.GetStartPos(1, ref x, ref y));
            Assert.Equal((17, 35), (x, y));
            Assert.True(gc.Map.GetFlag(2, ref x, ref y));
            Assert.Equal((21, 19), (x, y));
            // There is no flag 3 on this map.
            Assert.False(gc.Map.GetFlag(3, ref x, ref y));
            Assert.True(gc.Map.IsPit(0, 0));
            Assert.IsType<Laser>(Assert.Single(gc.Map.GetItem(12, 15).Lasers()));
        }

        [Fact]
        public void ConveyorsMoveOneFieldAndExpressConveyorsTwo()
        {
            GameCore gc = NewGame("Chop Shop Challenge");
            Robot onBelt = PlaceRobot(gc, 20, 21);
            GameCore gc2 = NewGame("Risky Exchange");
            Robot onExpress = PlaceRobot(gc2, 16, 17);

            // In phase 1 the ordinary belt at (20,21) carries its robot one field left to (19,21).
            // The express belt at (16,17) carries its robot two fields right to (18,17).
            gc.ExecutePhases(1);
            gc2.ExecutePhases(1);

            Assert.Equal(new Position(19, 21), onBelt.RobotPosition);
            Assert.Equal(new Position(18, 17), onExpress.RobotPosition);
        }

        [Fact]
        public void GearsTurnTheRobotTheirWay()
        {
            GameCore gc = NewGame("Dizzy Dash");
            Robot cw = PlaceRobot(gc, 14, 14, Direction.Up);
            Robot ccw = PlaceRobot(gc, 20, 14, Direction.Up);

            // The gears at (14,14) and (20,14) turn a robot facing Up to Right and to Left.
            gc.ExecutePhases(0);

            Assert.Equal(Direction.Right, cw.Dir);
            Assert.Equal(Direction.Left, ccw.Dir);
        }

        [Fact]
        public void PushersPushOnlyInTheirRegisters()
        {
            GameCore gc = NewGame("Chop Shop Challenge");
            Robot r = PlaceRobot(gc, 14, 17);

            // The pusher acting on (14,17) does nothing in phase 1 and pushes the robot one field
            // right in phase 2.
            gc.ExecutePhases(1);
            Assert.Equal(new Position(14, 17), r.RobotPosition);
            gc.ExecutePhases(2);
            Assert.Equal(new Position(15, 17), r.RobotPosition);
        }

        [Fact]
        public void BoardLasersDamageARobotInTheBeamUntilAWallStopsIt()
        {
            GameCore gc = NewGame("Chop Shop Challenge");
            // (16,15) lies in a board laser's beam and takes one damage. (21,15) is behind a wall
            // and takes none.
            Robot inBeam = PlaceRobot(gc, 16, 15);
            Robot behindWall = PlaceRobot(gc, 21, 15);

            gc.ExecutePhases(0);

            Assert.Equal(1, inBeam.Damage);
            Assert.Equal(0, behindWall.Damage);
        }

        [Fact]
        public void ARobotOnAPitOrOffTheBoardDiesAndLosesALife()
        {
            GameCore gc = NewGame("Risky Exchange");
            Robot r = PlaceRobot(gc, 17, 19);
            int lives = r.Lives;

            // CheckPits alone kills a robot at (17,19): it is marked dead for the round and loses
            // one life.
            gc.CheckPits();

            Assert.False(r.AliveThisRound);
            Assert.Equal(lives - 1, r.Lives);
        }

        [Fact]
        public void ARobotReachingNineDamageLosesALifeAndGetsItsRegistersBack()
        {
            GameCore gc = NewGame("Dizzy Dash");
            Robot r = PlaceRobot(gc, 13, 13);
            // Damage 8 plus one reaches 9. The robot loses a life, its damage is set to 2, and all
            // of its registers are unlocked.
            r.Damage = 8;
            int lives = r.Lives;

            r.IncDamage();

            Assert.Equal(lives - 1, r.Lives);
            Assert.Equal(2, r.Damage);
            Assert.All(Enumerable.Range(0, Registers.NUM_REGISTERS), i => Assert.False(r.Registers[i].Locked));
        }

        [Fact]
        public void ABackUpCardPassesTheFieldBehindTheRobot()
        {
            GameCore gc = NewGame("Dizzy Dash");
            Robot r = PlaceRobot(gc, 13, 13);
            // The back-up card is the MoveCard with Move -1. It moves a robot facing Up from
            // (13,13) to (13,14), and the only passed position is that field.
            MoveCard backUp = gc.Cards.GetEnumerator().OfType<MoveCard>().First(c => c.Move == -1);

            Position[] passed = backUp.GetPassedPositions(gc.Map, r);
            backUp.Apply(r);

            Assert.Equal(new Position(13, 14), r.RobotPosition);
            Assert.Equal(new[] { r.RobotPosition }, passed);
        }

        [Fact]
        public void TouchingTheLastFlagMakesAChampion()
        {
            GameCore gc = NewGame("Dizzy Dash");
            int x = 0, y = 0;
            gc.Map.GetFlag(2, ref x, ref y);
            Robot r = PlaceRobot(gc, x, y);
            Robot other = PlaceRobot(gc, 13, 13);

            // Standing on flag 2 in phase 0 makes no champion while the robot's next flag is not
            // 2. Once NextFlag is 2, phase 1 makes it the only champion and removes it from the
            // playing robots.
            gc.ExecutePhases(0);
            Assert.Empty(gc.ChampionRobots);
            r.NextFlag = 2;
            gc.ExecutePhases(1);

            Assert.Same(r, Assert.Single(gc.ChampionRobots));
            Assert.DoesNotContain(r, gc.PlayingRobots);
        }

        [Fact]
        public void TheCardPackageHoldsEightyFourCardsAndTakesThemBack()
        {
            GameCore gc = NewGame("Dizzy Dash");
            int all = gc.Cards.NumCards;

            MotionCard c = gc.Cards.NextCard();
            int left = gc.Cards.NumCards;
            gc.Cards.ReturnCard(c);

            // The package holds 84 cards. Dealing one leaves 83, and returning it brings the count
            // back to 84.
            Assert.Equal(84, all);
            Assert.Equal(83, left);
            Assert.Equal(84, gc.Cards.NumCards);
        }

        [Fact]
        public void ACopiedGameDealsReturnedCardsOnlyAfterShuffling()
        {
            GameCore gc = NewGame("Dizzy Dash");
            // After one card is dealt and returned, the package counts 84 cards, but the returned
            // card is not among those that can be dealt.
            gc.Cards.ReturnCard(gc.Cards.NextCard());

            // The copy made by new GameCore(gc) keeps this state.
            CardPackage<MotionCard> copy = new GameCore(gc).Cards;
            for (int i = 0; i < 83; i++) copy.NextCard();

            // After 83 deals, the returned card is still counted but cannot be dealt, so the next
            // deal throws. After Shuffle it can be dealt again.
            Assert.Equal(1, copy.NumCards);
            Assert.ThrowsAny<Exception>(() => copy.NextCard());
            copy.Shuffle();
            Assert.NotNull(copy.NextCard());
        }
    }
}
