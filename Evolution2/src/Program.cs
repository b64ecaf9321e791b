/*
 * Runs a genetic algorithm that tunes integer parameter vectors for a robot engine by playing
 * games through an external console program. Main parses options, creates or loads a population,
 * and then handles each generation. PlayGames and MatchPopulations queue Game objects in the
 * shared Games list, and GamePlayer runs them on worker threads that each start the console
 * process. The finishing order read from that process's output is turned into prices, which are
 * summed into Fitness. Subjects are then sorted, the best are saved and matched against earlier
 * best sets, and elites plus roulette-selected, crossed and mutated offspring form the next
 * population, which is saved to disk.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Threading;

namespace Evolution2
{
	/// <summary>
	/// Holds all run settings as static fields, which Main may overwrite from the command line
	/// before any games are queued; nested types read some of them directly, such as
	/// gameTimeCoefA/B in Game, mutationMult in EngineSettings, and RoboRallyFN and usedEngine in
	/// the worker threads.
	/// </summary>
	class Program
	{
        /// <summary>
        /// Path of the console program started for every game; its directory also becomes the
        /// working directory of each started process. Set with -P.
        /// </summary>
        private static String RoboRallyFN = ".\\RoboRally_Console.exe";
        /// <summary>
        /// Scale of the normal random step added to a parameter on mutation; with 2000, a draw of
        /// 1.3 changes a value by 2600 before clamping to 0..65535. Set with -M.
        /// </summary>
        private static Double mutationMult = 2000;
        
        /// <summary>
        /// Kept a multiple of 8 so every subject fits into whole 2-, 4- and 8-player games each
        /// round; -s rounds it down to that.
        /// </summary>
        private static Int32 populationSize = 80;
        /// <summary>
        /// Length of every parameter vector; loaded files must hold exactly this many lines.
        /// </summary>
        private static Int32 numParameters = 15;
        private static Log log = new Log();
        /// <summary>
        /// Root for per-generation folders named by the six-digit population number, such as
        /// 000012, which hold parameter files, fitness lists and logs.
        /// </summary>
        private static String directory = "./manhattan_dist_eng3/";
        
        /// <summary>
        /// Score by finishing place: index 0 goes to the first robot reported by the console, and
        /// the last entry is also the default for robots that are not reported. In a 2-player game
        /// the winner gets 4 and the other 0.
        /// </summary>
        private static List<Int32> prices2 = new List<Int32>{ 4, 0 };
        /// <summary>
        /// Same scheme for 4 and 8 players; with 8 players the places give 16, 8, 4, 2, 1, 1 and
        /// the two unplaced robots get 0.
        /// </summary>
        private static List<Int32> prices4 = new List<Int32>{ 8, 4, 1, 0 };
        private static List<Int32> prices8 = new List<Int32>{ 16, 8, 4, 2, 1, 1, 0, 0 };

        /// <summary>
        /// Games of each size every subject plays per generation; their sum (20 by default) divides
        /// the summed prices into an average fitness, so it must not be zero.
        /// </summary>
        private static Int32 num2gamesPerSubject = 4;
        private static Int32 num4gamesPerSubject = 8;
        private static Int32 num8gamesPerSubject = 8;
        /// <summary>
        /// Games per round when two sets of best subjects are compared; each best subject plays
        /// this many games of each size.
        /// </summary>
        private static Int32 num2matchGamesPerSubject = 4;
        private static Int32 num4matchGamesPerSubject = 8;
        private static Int32 num8matchGamesPerSubject = 8;

        /// <summary>
        /// The time limit per game is gameTimeCoefA * players + gameTimeCoefB milliseconds, so
        /// 5000*4+5000 = 25000 for 4 players; a process still running after that is killed.
        /// </summary>
        private static Int32 gameTimeCoefA = 5000;
        private static Int32 gameTimeCoefB = 5000;
        
        /// <summary>
        /// Map lists by player count; each queued game picks one uniformly at random.
        /// </summary>
        private static List<String> maps2 = new List<string> { 
            "Risky Exchange", "Dizzy Dash", "Island Hop", "Chop Shop Challenge", 
            "Bloodbath Chess", "Death Trap", "Pilgrimage" };

        private static List<String> maps4 = new List<string> { 
            "Risky Exchange", "Dizzy Dash", "Island Hop", "Chop Shop Challenge", 
            "Bloodbath Chess", "Death Trap", "Pilgrimage" };

        private static List<String> maps8 = new List<string> { 
            "Risky Exchange", "Checkmate", "Dizzy Dash", "Island Hop",
            "Twister", "Around the World", "Pilgrimage" };

        /// <summary>
        /// Shared random source used for selection, seating, map choice and, by the worker threads,
        /// for shuffling seats.
        /// </summary>
        private static Random r = new Random();
        /// <summary>
        /// Queue of games for the current batch; cleared before each fitness pass and each
        /// comparison.
        /// </summary>
        private static Games games = new Games();
        /// <summary>
        /// Runs queued games on this many threads; -t replaces it.
        /// </summary>
        private static GamePlayer gamePlayer = new GamePlayer(4);
        /// <summary>
        /// Engine code passed to the console for every robot; option parsing accepts only M, A or
        /// D.
        /// </summary>
        private static Char usedEngine = 'D';
        
        // COMPARE VARIABLES
        private static Int32 bestCount = 4;
        /// <summary>
        /// Reused buffer for the best subjects loaded from the population being compared against.
        /// </summary>
        private static List<EngineSettings> secondPopulation = new List<EngineSettings>();
        private static Stopwatch matchPopulationSW = new Stopwatch();
        /// <summary>
        /// Reused list of players for the game being assembled; Game copies it into its own array,
        /// so clearing it for the next game does not affect queued games.
        /// </summary>
        private static List<EngineSettings> gamePlayers = new List<EngineSettings>();

        /// <summary>
        /// Reports a fatal error on standard error and ends the process with exit code -1; every
        /// I/O failure in this program goes through here.
        /// </summary>
        private static void Die(String error)
		{
			Console.Error.WriteLine(error);
			System.Environment.Exit(-1);
		}

		/// <summary>
		/// Writes the first count subjects as files named prefix plus two-digit Number into
		/// dirName/NNNNNN/, creating the folder, and records each full path in FileName for later
		/// use as a console argument. With saveFitness it also writes prefix+fitnesses.txt listing
		/// all of population, not just count. For example, prefix best, population 12 and Number 3
		/// give .../000012/best03.
		/// </summary>
		private static void SavePopulation(List<EngineSettings> population,
			Int32 count, String dirName, String prefix, Int32 populNumber, Boolean saveFitness)
		{
			try
			{
				String dir = dirName + "/" + populNumber.ToString("D6") + "/";
				DirectoryInfo di = new DirectoryInfo(dir);
				di.Create();
				for (int i = 0; i < count; ++i)
				{
					// Uses Number rather than i, so Number must match the list index for
					// LoadPopulation, which names files by index, to find them again.
					String fn = Path.GetFullPath(dir + prefix + population[i].Number.ToString("D2"));
					population[i].FileName = fn;
					population[i].SaveToFile(fn);
				}

				if (saveFitness)
				{
					String fn = dir + prefix + "fitnesses.txt";
					StreamWriter sw = new StreamWriter(fn);
					for (int i = 0; i < population.Count; ++i)
						sw.WriteLine(population[i].Number.ToString("D2") + ": "
							+ population[i].Fitness);
					sw.Close();
				}
			}
			catch (Exception)
			{
				Die("Cannot save population number " + populNumber);
			}
		}

		/// <summary>
		/// Replaces the list's contents with count subjects read from files named prefix plus
		/// two-digit index, giving each its index as Number and a name from CreateName. A missing
		/// file, or a file with the wrong number of lines, ends the process through Die. Fitness
		/// starts at 0.
		/// </summary>
		private static void LoadPopulation(List<EngineSettings> population,
			Int32 count, String dirName, String prefix, Int32 populNumber, Int32 settingsWidth)
		{
			try
			{
				population.Clear();
				String dir = dirName + "/" + populNumber.ToString("D6") + "/";
				for (int i = 0; i < count; ++i)
				{
					String fn = Path.GetFullPath(dir + prefix + i.ToString("D2"));
					EngineSettings es = new EngineSettings(settingsWidth, fn);
					es.FileName = fn;
					es.Number = i;
					es.Name = EngineSettings.CreateName(populNumber, i, prefix);
					population.Add(es);
				}
			}
			catch (Exception)
			{
				Die("Cannot load population number " + populNumber);
			}
		}
		
		/// <summary>
		/// Roulette-wheel selection: draws a point in [0, fitnessSum) and returns the first subject
		/// whose running fitness total reaches it, so each subject's chance is proportional to its
		/// fitness. With fitnesses 1 and 3, sum 4 and draw 2.5, the running totals are 1 then 4, so
		/// index 1 is returned. Fitnesses must be non-negative and fitnessSum must be their total.
		/// </summary>
		private static Int32 getRandomSubjectIndex(List<EngineSettings> population, Double fitnessSum)
		{
			Double r = Program.r.NextDouble() * fitnessSum;
			Double f = 0;
			for (int i = 0; i < population.Count; ++i)
			{
				f += population[i].Fitness;
				if (f >= r)
					return i;
			}
			// Reached only if rounding leaves the running total just below the draw; the last
			// subject is then taken.
			return population.Count - 1;
		}

        /// <summary>
        /// Writes one line with the subject's name, current fitness and all parameters.
        /// </summary>
        private static void LogSubject(EngineSettings es)
        {
            log.Write(es.Name + "\t" + es.Fitness + ":\t");
            es.Print(log);
            log.WriteLine();
        }

        /// <summary>
        /// Writes every run setting to the log, including the time limits derived for 2, 4 and 8
        /// players.
        /// </summary>
        private static void LogInfo(Int32 elites, Double mutProb, Double crossProb, Int32 actPop)
        {
            log.WriteLine("Number of elite subjects, that go automatically to new population: {0}", elites);
            log.WriteLine("Mutation probability: {0}", mutProb);
            log.WriteLine("Crossover probablity: {0}", crossProb);
            log.WriteLine("Population number: {0}", actPop);
            log.WriteLine("Path to RoboRally_Console: {0}", RoboRallyFN);
            log.WriteLine("Directory for saving populations: {0}", directory);
        
            log.WriteLine("Population size: {0}", populationSize);
            log.WriteLine("Number of parameters: {0}", numParameters);
            log.WriteLine("Used robot engine: {0}", 
                (usedEngine == 'M' ? "ManhattanDistanceEngine" :
                    (usedEngine == 'A' ? "AverageDistanceEngine" : "DynaProgEngine")));
            log.WriteLine("Number of best players used for comparing two populations: {0}", bestCount);
            log.WriteLine("Prices in 2-players games: {0}", String.Join(", ", prices2.ToArray()));
            log.WriteLine("Prices in 4-players games: {0}", String.Join(", ", prices4.ToArray()));
            log.WriteLine("Prices in 8-players games: {0}", String.Join(", ", prices8.ToArray()));
            log.WriteLine("Maps used in 2-players games: {0}", String.Join(", ", maps2.ToArray()));
            log.WriteLine("Maps used in 4-players games: {0}", String.Join(", ", maps4.ToArray()));
            log.WriteLine("Maps used in 8-players games: {0}", String.Join(", ", maps8.ToArray()));
            log.WriteLine("Number of 2-players games per subject in fitnessing: {0}", num2gamesPerSubject);
            log.WriteLine("Number of 4-players games per subject in fitnessing: {0}", num4gamesPerSubject);
            log.WriteLine("Number of 8-players games per subject in fitnessing: {0}", num8gamesPerSubject);
            log.WriteLine("Number of 2-players games per subject when comparing 2 populations: {0}", num2matchGamesPerSubject);
            log.WriteLine("Number of 4-players games per subject when comparing 2 populations: {0}", num4matchGamesPerSubject);
            log.WriteLine("Number of 8-players games per subject when comparing 2 populations: {0}", num8matchGamesPerSubject);
            log.WriteLine("Number of threads used: {0}", gamePlayer.GetNumThreads());
            log.WriteLine("Multiplicand of the random variable which gives mutation (and is from normal distribution): {0}", mutationMult);
            log.WriteLine("Time limit for games (Number of players: time limit):");
            for (int i = 2; i <= 8; i *= 2)
                log.WriteLine("{0}: {1}", i, gameTimeCoefA * i + gameTimeCoefB);
            log.WriteLine();
        }

        /// <summary>
        /// Options are read as a flag followed by its values: each flag consumes the following
        /// arguments via ++i, so a flag missing a value throws and is reported as bad parameters.
        /// Afterwards Main either compares two saved best sets once, or runs gameCount generations.
        /// </summary>
        private static void Main(String[] args)
        {
            // Elite count, starting population number, number of generations to run and the two
            // probabilities; -p sets the population to resume from, and -1 means starting with
            // random subjects.
            Int32 elites = 4;
            Int32 actPop = 0;
            Int32 gameCount = 100000;
            Int32 oldPopulation = -1;
            Double crossProb = 0.7;
            Double mutProb = 0.07;
            Boolean compareMode = false;
            
            Int32 comparePopul1 = 0;
            Int32 comparePopul2 = 0;

            // Parsing parameters
            for (int i = 0; i < args.Length; ++i )
            {
                try
                {
                    switch (args[i])
                    {
                        case "-p":
                            oldPopulation = Int32.Parse(args[++i]);
                            break;
                        
                        case "-m":
                            mutProb = Double.Parse(args[++i]);
                            break;

                        case "-c":
                            crossProb = Double.Parse(args[++i]);
                            break;

                        case "-t":
                            gamePlayer = new GamePlayer(Int32.Parse(args[++i]));
                            break;

                        case "-e":
                            elites = Int32.Parse(args[++i]);
                            // Clears the lowest bit so the count is even, turning 5 into 4;
                            // offspring are added in pairs, so an even elite count lets the new
                            // population reach populationSize exactly.
                            elites &= ~1;
                            break;

                        case "-s":
                            // Rounds down to a multiple of 8 with 8 as the minimum, so 83 gives 80
                            // and 5 gives 8.
                            populationSize = Math.Abs(Int32.Parse(args[++i]));
                            populationSize -= populationSize % 8;
                            if (populationSize == 0)
                                populationSize = 8;
                            break;

                        case "-d":
                            directory = args[++i];
                            break;

                        case "-M":
                            mutationMult = Int32.Parse(args[++i]);
                            break;
                        case "-R":
                            gameCount = Math.Abs(Int32.Parse(args[++i]));
                            break;
                        case "-T":
                            gameTimeCoefA = Math.Abs(Int32.Parse(args[++i]));
                            gameTimeCoefB = Math.Abs(Int32.Parse(args[++i]));
                            break;
                        case "-P":
                            RoboRallyFN = args[++i];
                            break;
                        case "compare":
                            compareMode = true;
                            comparePopul1 = Math.Abs(Int32.Parse(args[++i]));
                            comparePopul2 = Math.Abs(Int32.Parse(args[++i]));
                            break;
                        case "fitnessGames":
                            num2gamesPerSubject = Math.Abs(Int32.Parse(args[++i]));
                            num4gamesPerSubject = Math.Abs(Int32.Parse(args[++i]));
                            num8gamesPerSubject = Math.Abs(Int32.Parse(args[++i]));
                            // All zero is rejected because the fitness average divides by this
                            // sum.
                            if ((num2gamesPerSubject + num4gamesPerSubject + num8gamesPerSubject) == 0)
                                throw (new Exception()); 
                            break;
                        case "compareGames":
                            num2matchGamesPerSubject = Math.Abs(Int32.Parse(args[++i]));
                            num4matchGamesPerSubject = Math.Abs(Int32.Parse(args[++i]));
                            num8matchGamesPerSubject = Math.Abs(Int32.Parse(args[++i]));
                            break;
                        case "-E":
                            String engine = args[++i];
                            if ((engine.Length != 1) || ((engine[0] != 'M') && (engine[0] != 'D') && (engine[0] != 'A')))
                                throw (new Exception());
                            usedEngine = engine[0];
                            break;

                        default:
                            // Unknown words, like failed parsing, end the program before anything
                            // runs.
                            throw (new Exception());
                    }
                }
                catch (Exception)
                {
                    Console.Error.WriteLine("Bad parameters");
                    return;
                }
            }

            // Compare mode loads the best four of comparePopul1 from disk and plays them against
            // those of comparePopul2, writing its logs into the root directory.
            if (compareMode)
            {
                LogInfo(elites, mutProb, crossProb, actPop);

                List<EngineSettings> p1 = new List<EngineSettings>();
                LoadPopulation(p1, bestCount, directory, "best", comparePopul1, numParameters);
                MatchPopulationWith(p1, comparePopul1, comparePopul2, directory);
            }
            else
            {
                List<EngineSettings> pop = new List<EngineSettings>(),
                    newpop = new List<EngineSettings>();
                EngineSettings es;

                // A fresh run saves generation 0 at once, so its subjects have files for the
                // console and the folder exists before the log is opened in it.
                if (oldPopulation == -1)
                {
                    // Generating random first population
                    for (int i = 0; i < populationSize; ++i)
                    {
                        es = new EngineSettings(numParameters);
                        es.Number = i;
                        es.Name = EngineSettings.CreateName(actPop, i, "");
                        pop.Add(es);
                    }
                    SavePopulation(pop, pop.Count, directory, "", actPop, false);
                }
                else
                {
                    // Loading population
                    LoadPopulation(pop, populationSize, directory, "", oldPopulation, numParameters);
                    // Resuming continues numbering from the loaded population.
                    actPop = oldPopulation;
                }

                Stopwatch sw = new Stopwatch();
                while (gameCount > 0)
                {
                    // Opens this generation's log; the folder was created when the population was
                    // saved.
                    log.LogToFile(directory + "/" + actPop.ToString("D6") + "/log.txt");
                    LogInfo(elites, mutProb, crossProb, actPop);
                    log.WriteLine("\nPopulation number: {0}\n", actPop);
                    sw.Restart();
                    LogPopulationParameters(pop, false);

                    // Initialize fitnesses
                    for (int i = 0; i < pop.Count; ++i)
                        pop[i].Fitness = 0;

                    // Each subject is queued for the configured numbers of 2-, 4- and 8-player
                    // games, and then all are played together; fitness accumulates raw prices, so
                    // it must start at 0.
                    games.Clear();

                    PlayGames(2, pop, maps2, prices2, num2gamesPerSubject, games);
                    PlayGames(4, pop, maps4, prices4, num4gamesPerSubject, games);
                    PlayGames(8, pop, maps8, prices8, num8gamesPerSubject, games);
                    
                    gamePlayer.PlayGames(games);

                    games.Print(log);

                    // CompareTo orders by descending fitness, so pop[0] is the best.
                    pop.Sort();

                    // Copies of the top bestCount subjects keep their fitness and are saved with
                    // prefix best; these files are what later comparisons load.
                    List<EngineSettings> bestPop = new List<EngineSettings>();
                    for (int i = 0; i < bestCount; ++i)
                    {
                        es = new EngineSettings(pop[i]);
                        es.Name = EngineSettings.CreateName(actPop, i, "best");
                        es.Number = i;
                        es.Fitness = pop[i].Fitness;
                        bestPop.Add(es);
                    }
                    SavePopulation(bestPop, bestPop.Count, directory, "best", actPop, true);
                    // The whole population is saved again with its fitness list; since files are
                    // named by Number, the sorted order still rewrites the same files with
                    // unchanged parameters.
                    SavePopulation(pop, pop.Count, directory, "", actPop, true);
                    LogPopulationParameters(pop, true);

                    // Turns summed prices into the average per game; 60 over 20 games gives 3.
                    Double min = Double.MaxValue;
                    pop.ForEach(delegate(EngineSettings _es)
                    {
                        _es.Fitness = _es.Fitness / (num2gamesPerSubject + num4gamesPerSubject + num8gamesPerSubject);
                        if (_es.Fitness < min)
                            min = _es.Fitness;
                    });

                    Double fitnessSum = 0;
                    // Shifting by min - 1 makes the weakest subject's fitness exactly 1 and every
                    // fitness positive, which roulette selection needs. Averages 3 and 5 give min
                    // 2, so the fitnesses become 1 and 3 with sum 4.
                    min -= 1;
                    pop.ForEach(delegate(EngineSettings _es)
                    {
                        _es.Fitness -= min;
                        fitnessSum += _es.Fitness;
                    });

                    newpop.Clear();

                    sw.Stop();
                    log.WriteLine("Fitnessing population time: {0}", sw.Elapsed);
                    log.WriteLine();

                    // Generate new population
                    log.WriteLine("Keeping elite subjects");
                    // The top elites are copied unchanged into the next generation; the copy
                    // constructor does not copy name, number or fitness, so these are set here.
                    for (int i = 0; i < elites; ++i)
                    {
                        newpop.Add(new EngineSettings(pop[i]));
                        newpop[i].Number = i;
                        newpop[i].Name = EngineSettings.CreateName(actPop + 1, i, "");
                        LogSubject(newpop[i]);
                    }

                    while (newpop.Count < populationSize)
                    {
                        // Two distinct parents are drawn by roulette; every fitness is at least 1,
                        // so this loop ends as long as the population has two subjects.
                        Int32 f1 = getRandomSubjectIndex(pop, fitnessSum);
                        Int32 f2 = f1;
                        while (f1 == f2)
                            f2 = getRandomSubjectIndex(pop, fitnessSum);

                        log.WriteLine("Following:");
                        LogSubject(pop[f1]);
                        LogSubject(pop[f2]);
                        
                        EngineSettings[] offspring = new EngineSettings[2];
                        CrossoverType[] ct = new CrossoverType[2] { 
                            CrossoverType.SimpleCrossover, 
                            CrossoverType.SimpleCrossover };
                        
                        // With probability crossProb, both orderings of a crossover are produced
                        // and each child is mutated; otherwise the parents are copied unchanged.
                        if (r.NextDouble() < crossProb)
                        {
                            offspring[0] = pop[f1].Cross(pop[f2], out ct[0]);
                            offspring[1] = pop[f2].Cross(pop[f1], out ct[1]);
                            log.WriteLine("created (by: {0}, {1}):", ct[0], ct[1]);
                            LogSubject(offspring[0]);
                            LogSubject(offspring[1]);

                            offspring[0].Mutate(mutProb);
                            offspring[1].Mutate(mutProb);
                            log.WriteLine("mutated into:");
                        }
                        else
                        {
                            log.WriteLine("were kept as:");
                            offspring[0] = new EngineSettings(pop[f1]);
                            offspring[1] = new EngineSettings(pop[f2]);
                        }
                        
                        // The children take the next two indices, which also decide their file
                        // names when the generation is saved.
                        offspring[0].Number = newpop.Count;
                        offspring[0].Name = EngineSettings.CreateName(actPop + 1, offspring[0].Number, "");
                        offspring[1].Number = newpop.Count + 1;
                        offspring[1].Name = EngineSettings.CreateName(actPop + 1, offspring[1].Number, "");

                        newpop.Add(offspring[0]);
                        newpop.Add(offspring[1]);
                        LogSubject(offspring[0]);
                        LogSubject(offspring[1]);
                        log.WriteLine();
                    }

                    // Compares the current best set with the one saved at the latest multiple of
                    // 30; for population 47 that is 30, and at 30 itself it meets its own saved
                    // copy. From population 2 on it is also compared with the previous population.
                    // Both calls reset bestPop fitness, which was already saved.
                    MatchPopulationWith(bestPop, actPop, actPop - (actPop % 30), null);
                    if (actPop > 1)
                        MatchPopulationWith(bestPop, actPop, Math.Max(0, actPop - 1), null);

                    --gameCount;
                    ++actPop;

                    // Swaps the lists so the old list is reused for the next generation's
                    // offspring.
                    pop.Clear();
                    List<EngineSettings> tmp = newpop;
                    newpop = pop;
                    pop = tmp;

                    // Saving after the increment gives the new generation its files and folder
                    // before its fitness pass.
                    SavePopulation(pop, pop.Count, directory, "", actPop, false);
                }

                // Closes any log file still open once gameCount generations are done.
                log.DisableLogToFile();
            }

            return;
        }

        /// <summary>
        /// Writes each subject on its own line, with fitness if requested, and then flushes so the
        /// log on disk is up to date.
        /// </summary>
        private static void LogPopulationParameters(List<EngineSettings> population, Boolean logFitness)
        {
            log.WriteLine();
            for (int i = 0; i < population.Count; ++i)
            {
                if (logFitness)
                    log.Write(population[i].Name + "\t" + population[i].Fitness + ":\t");
                else
                    log.Write(population[i].Name + ":\t");
                population[i].Print(log);
                log.WriteLine();
            }

            log.WriteLine();
            log.Flush();
        }

        /// <summary>
        /// Writes the fitness total of a set, followed by each subject's fitness.
        /// </summary>
        private static void LogPopulationFitness(List<EngineSettings> population, Int32 populNum)
        {
            Double sum = 0;
            for (int i = 0; i < population.Count; ++i)
                sum += population[i].Fitness;
            log.WriteLine(String.Format("population {0} fitness sum: {1}", populNum, sum));

            for (int i = 0; i < population.Count; ++i)
                log.WriteLine(population[i].Name + ":\t" + population[i].Fitness);
        }

        /// <summary>
        /// Loads the best bestCount subjects of population matchTo, zeroes the fitness of both
        /// sets, and plays them against each other in mixed games of 2, 4 and 8 players. Output
        /// goes first to log_AvsB.txt and then to fitness_AvsB.txt in logDir, which defaults to
        /// this population's folder; afterwards no log file is open. population must have at least
        /// bestCount subjects.
        /// </summary>
        private static void MatchPopulationWith(List<EngineSettings> population, Int32 populNum,
            Int32 matchTo, String logDir = null)
        {
            matchPopulationSW.Restart();
            
            // Builds the tag used in the log file names, such as 47vs30.
            String str = populNum.ToString() + "vs" + matchTo.ToString();
            if (logDir == null)
                logDir = directory + "/" + populNum.ToString("D6");
            log.LogToFile(logDir + "/log_" + str + ".txt");

            secondPopulation.Clear();
            LoadPopulation(secondPopulation, bestCount, directory, "best", matchTo, numParameters);

            for (int i = 0; i < bestCount; ++i)
                population[i].Fitness = secondPopulation[i].Fitness = 0;

            log.WriteLine("Matching {2} best subjects from populations: {0} and {1}\n",
                populNum, matchTo, bestCount);
            log.WriteLine();

            LogPopulationParameters(population, false);
            log.WriteLine();
            LogPopulationParameters(secondPopulation, false);
            log.WriteLine();

            games.Clear();
            MatchPopulations(population, secondPopulation, maps2, 2, num2matchGamesPerSubject, prices2, games);
            MatchPopulations(population, secondPopulation, maps4, 4, num4matchGamesPerSubject, prices4, games);
            MatchPopulations(population, secondPopulation, maps8, 8, num8matchGamesPerSubject, prices8, games);

            gamePlayer.PlayGames(games);

            games.Print(log);

            matchPopulationSW.Stop();
            log.WriteLine();
            log.WriteLine("Elapsed time: {0}", matchPopulationSW.Elapsed);

            LogPopulationParameters(population, true);
            log.WriteLine();
            LogPopulationParameters(secondPopulation, true);
            log.WriteLine();

            log.LogToFile(logDir + "/fitness_" + str + ".txt");

            LogPopulationFitness(population, populNum);
            log.WriteLine();
            LogPopulationFitness(secondPopulation, matchTo);

            log.Flush();
            log.DisableLogToFile();
        }

        // Plays gamesPerSubject games with every subject in population
        private static void PlayGames(Int32 numplayers, List<EngineSettings> population,
            List<String> maps, List<Int32> prices, Int32 gamesPerSubjects, Games games)
        {
            // GameCounter counts games of this size per subject. A subject may join a game only
            // while its counter is not past the current round, so each subject plays exactly once
            // per round when the population divides evenly by numplayers, as the multiple-of-8
            // size ensures.
            for (int i = 0; i < population.Count; ++i)
                population[i].GameCounter = 0;

            Int32 numberOfGames = population.Count / numplayers;

            for (int gameIndex = 0; gameIndex < gamesPerSubjects; ++gameIndex)
            {
                for (int game = 0; game < numberOfGames; ++game)
                {
                    gamePlayers.Clear();
                    while (gamePlayers.Count < numplayers)
                    {
                        // Starts at a random subject and walks forward cyclically to the next one
                        // still free this round; with 4 subjects and subject 2 already seated, a
                        // draw of 2 moves on to 3. A subject seated in this game has counter
                        // gameIndex+1, so it cannot be picked twice.
                        Int32 plindex = r.Next() % population.Count;
                        while (population[plindex].GameCounter > gameIndex)
                            plindex = (plindex + 1) % population.Count;

                        gamePlayers.Add(population[plindex]);
                        population[plindex].GameCounter++;
                    }

                    // prices is passed as a read-only wrapper shared by all games of this size.
                    games.AddGame(gamePlayers, maps[r.Next() % maps.Count], prices.AsReadOnly());
                }
            }
        }

        // For every subject in population 1 makes games vs subjects in population 2
        private static void MatchPopulations(List<EngineSettings> pop1,
            List<EngineSettings> pop2, List<String> maps, int playersPerGame, Int32 rounds,
            List<Int32> prices, Games games)
        {
            // Half the seats of each game go to each set. With 4 best subjects a round is 4 games
            // of 1 vs 1, 2 games of 2 vs 2, or 1 game of 4 vs 4.
            Int32 endPlayersPerPopulationGame = playersPerGame / 2;
            Int32 popsize = pop1.Count;
            Int32 gamesPerRound = popsize / endPlayersPerPopulationGame;

            List<EngineSettings>[] pop = new List<EngineSettings>[]{ pop1, pop2 };

            // The asserts state the preconditions: an even seat count, equal set sizes, and a set
            // size divisible by half the seats.
            Debug.Assert((playersPerGame & 1) == 0);
            Debug.Assert(pop1.Count == pop2.Count);
            Debug.Assert(pop1.Count % endPlayersPerPopulationGame == 0);

            for (int i = 0; i < popsize; ++i)
                pop1[i].GameCounter = pop2[i].GameCounter = 0;

            for (int round = 0; round < rounds; ++round)
            {
                for (int gameIndex = 0; gameIndex < gamesPerRound; ++gameIndex)
                {
                    gamePlayers.Clear();
                    for (int pindex = 0; pindex < 2; ++pindex)
                    {
                        for (int player = 0; player < endPlayersPerPopulationGame; ++player)
                        {
                            Int32 plindex = r.Next() % popsize;
                            // Uses equality with the round: subjects already seated this round
                            // have counter round+1 and are skipped by walking forward.
                            while (pop[pindex][plindex].GameCounter != round)
                                plindex = (plindex + 1) % popsize;

                            gamePlayers.Add(pop[pindex][plindex]);
                            pop[pindex][plindex].GameCounter++;
                        }
                    }

                    games.AddGame(gamePlayers, maps[r.Next() % maps.Count], prices.AsReadOnly());
                }
            }
        }

        // Represents one game played by RoboRally_Console (code).
        private class Game
        {
            /// <summary>
            /// Filled by the worker thread: how long the console process ran and whether it was
            /// killed at the limit.
            /// </summary>
            public TimeSpan TimeElapsed = new TimeSpan();
            /// <summary>
            /// Limit for this game, fixed at construction from the player count and the two time
            /// coefficients.
            /// </summary>
            public Int32 MaxTimeMillis;

            public EngineSettings[] Players = null;
            public String Map = "";
            public ReadOnlyCollection<Int32> Prices = null;
            /// <summary>
            /// Price gained by each seat, aligned with Players; it starts as the last price and is
            /// overwritten from the console output.
            /// </summary>
            public Int32[] GainedFitness = null;

            public Boolean TimeExceeded = false;

            /// <summary>
            /// Copies the player list so the caller's reused list can be cleared.
            /// </summary>
            public Game(List<EngineSettings> es, String map, ReadOnlyCollection<Int32> prices)
            {
                Players = new EngineSettings[es.Count];
                GainedFitness = new Int32[es.Count];
                es.CopyTo(Players);
                Map = map;
                Prices = prices;
                MaxTimeMillis = es.Count * Program.gameTimeCoefA + Program.gameTimeCoefB;
            }
            
            // Logs rusults.
            public void Print(Log log)
            {
                log.Write(this.ToString());
            }

            // String representation of game and its result.
            public override String ToString()
            {
                // Builds three lines (player count and map, seated players, and each player's
                // score), followed by the elapsed or exceeded time.
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(String.Format("Number players in game: {0}; Map: {1}",
                    Players.Length, Map));

                sb.Append("Players:\t");
                for (int p = 0; p < Players.Length; ++p)
                    sb.Append(Players[p].Name + ", ");
                sb.AppendLine();

                sb.Append("Score:\t");
                for (int p = 0; p < Players.Length; ++p)
                    sb.Append(Players[p].Name + ":" + GainedFitness[p] + ",   ");
                sb.AppendLine();

                if (TimeExceeded)
                    sb.AppendLine(String.Format("Time EXCEEDED: {0}", this.TimeElapsed));
                else
                    sb.AppendLine(String.Format("Time elapsed: {0}", this.TimeElapsed));
                
                return sb.ToString();
            }
        }

        /// <summary>
        /// Game queue shared by the worker threads, which take games in order under padlock;
        /// numGames mirrors games.Count for reading.
        /// </summary>
        private class Games
        {
            private List<Game> games = new List<Game>();
            private Object padlock = new Object();
            private volatile Int32 numGames = 0;
            /// <summary>
            /// Index of the next game to hand out; each game goes to exactly one caller of
            /// GetNextUnplayedGame.
            /// </summary>
            private volatile Int32 nextUnplayedGame = 0;

            public void AddGame(List<EngineSettings> es, String map, ReadOnlyCollection<Int32> prices)
            {
                Game g = new Game(es, map, prices);
                lock (padlock)
                {
                    ++numGames;
                    games.Add(g);
                }
            }

            /// <summary>
            /// Returns the next game not yet handed out, or null once all are taken, which ends a
            /// worker thread's loop.
            /// </summary>
            public Game GetNextUnplayedGame()
            {
                lock (padlock)
                {
                    if (nextUnplayedGame < numGames)
                        return games[nextUnplayedGame++];
                }
                return null;
            }

            public Int32 GetNumGames()
            {
                return numGames;
            }

            public Game GetGame(Int32 i)
            {
                lock (padlock)
                {
                    return games[i];
                }
            }

            public void Print(Log log)
            {
                lock (padlock)
                {
                    for (int i = 0; i < games.Count; ++i)
                    {
                        games[i].Print(log);
                        log.WriteLine();
                        log.WriteLine();
                    }
                }
                log.Flush();
            }

            /// <summary>
            /// Empties the list and resets both counters; this must happen before a new batch is
            /// queued, because PlayGames credits prices for every game in the list.
            /// </summary>
            public void Clear()
            {
                lock (padlock)
                {
                    games.Clear();
                    numGames = 0;
                    nextUnplayedGame = 0;
                }
            }
        }

        /// <summary>
        /// Runs a batch of games on a fixed set of worker threads and then credits the prices to
        /// the players.
        /// </summary>
        private class GamePlayer
        {
            private List<GameThread> threads = new List<GameThread>();
            private Int32 numthreads;

            public Int32 GetNumThreads()
            {
                return numthreads;
            }

            public GamePlayer(Int32 numThreads)
            {
                numthreads = numThreads;
                for (int i = 0; i < numThreads; ++i)
                    threads.Add(new GameThread());
            }

            /// <summary>
            /// Starts every thread on the same Games queue, waits for all of them to finish, and
            /// then adds each game's GainedFitness to its players on the calling thread, so Fitness
            /// is not written from several threads.
            /// </summary>
            public void PlayGames(Games games)
            {
                try
                {
                for (int i = 0; i < numthreads; ++i)
                {
                    threads[i].Games = games;
                    threads[i].Start();
                }

                for (int i = 0; i < threads.Count; ++i)
                    threads[i].Join();
                    
                // Players and GainedFitness are indexed alike, including after the worker has
                // shuffled the seats.
                for (int i = 0; i < games.GetNumGames(); ++i)
                {
                    Game g = games.GetGame(i);
                    for (int j = 0; j < g.Players.Length; ++j)
                        g.Players[j].Fitness += g.GainedFitness[j];
                }
                }
                catch (Exception)
                {
                    Die("Unable to play games. Is path to RoboRally_Console set properly?");
                }
            }

            /// <summary>
            /// Worker that repeatedly takes a game from the queue, runs the console process for it
            /// and records the result; its buffers and process settings are reused for every game
            /// it plays.
            /// </summary>
            private class GameThread
            {
                private Thread th = null;
                private List<KeyValuePair<Int32, EngineSettings>> randomizer = 
                    new List<KeyValuePair<int, EngineSettings>>();
                private StringBuilder sb = new StringBuilder();
                private Games games;
                private Stopwatch sw = new Stopwatch();
                private ProcessStartInfo psi = new ProcessStartInfo(RoboRallyFN);

                public Games Games
                {
                    get
                    {
                        return games;
                    }
                    set
                    {
                        games = value;
                    }
                }

                public GameThread()
                {
                }

                /// <summary>
                /// Creates a new Thread on each call, so a GameThread can be started again for each
                /// batch after Join.
                /// </summary>
                public void Start()
                {
                    th = new Thread(new ThreadStart(ThreadMeth));
                    th.Start();
                }

                public void Join()
                {
                    if (th != null)
                        th.Join();
                }

                // Random permutation,
                // example: [P1, P2, P3] could result in [P3, P2, P1], etc
                private void Shuffle(EngineSettings[] ess)
                {
                    // Pairs each player with a random key and sorts by key; the order of the keys
                    // becomes the new seat order.
                    randomizer.Clear();
                    for (int i = 0; i < ess.Length; ++i)
                        randomizer.Add(new KeyValuePair<int, EngineSettings>(r.Next(), ess[i]));

                    randomizer.Sort(delegate(KeyValuePair<int, EngineSettings> x,
                        KeyValuePair<int, EngineSettings> y)
                    {
                        return x.Key - y.Key;
                    });

                    for (int i = 0; i < ess.Length; ++i)
                        ess[i] = randomizer[i].Value;

                    randomizer.Clear();
                }

                /// <summary>
                /// Seat i becomes robot number i+1 in the arguments and uses the subject's saved
                /// parameter file, so subjects must be saved before their games are played.
                /// Shuffling per game makes the robot number a subject gets vary from game to game.
                /// </summary>
                public void ThreadMeth()
                {
                    // The path is reread from the static field when the thread starts, so a -P
                    // value given after this object was built is used.
                    psi.FileName = RoboRallyFN;
                    psi.WorkingDirectory = Path.GetDirectoryName(RoboRallyFN);
                    psi.RedirectStandardOutput = true;
                    psi.UseShellExecute = false;

                    Game act;
                    while ( (act = Games.GetNextUnplayedGame()) != null )
                    {
                        Shuffle(act.Players);

                        sb.Clear();
                        sb.Append("-m \"" + act.Map + "\"");
                        for (int i = 0; i < act.Players.Length; ++i)
                        {
                            // Every seat starts with the lowest price; only seats reported in the
                            // output get more.
                            act.GainedFitness[i] = act.Prices[act.Prices.Count - 1];
                            sb.Append(" -r " + (i + 1) + " " + usedEngine + " \"" + act.Players[i].FileName + "\" ");
                        }
                        psi.Arguments = sb.ToString();

                        sw.Reset();
                        sw.Start();
                        Process p = Process.Start(psi);
                        
                        StreamReader sr = p.StandardOutput;
                        // Waits up to the game's limit; if the process ends in time, the second
                        // WaitForExit without a timeout lets the redirected output finish.
                        // Otherwise the process is killed, ignoring errors if it has already
                        // ended, and the game is marked as exceeded.
                        if (p.WaitForExit(act.MaxTimeMillis))
                        {
                            p.WaitForExit();
                            sw.Stop();
                            act.TimeElapsed = sw.Elapsed;
                            act.TimeExceeded = false;
                        }
                        else
                        {
                            try
                            {
                                p.Kill();
                            }
                            catch(System.ComponentModel.Win32Exception){ 
                            }
                            catch(System.InvalidOperationException){ }

                            try
                            {
                                p.WaitForExit();
                            }
                            catch (System.ComponentModel.Win32Exception) { }
                            
                            sw.Stop();
                            act.TimeElapsed = sw.Elapsed;
                            act.TimeExceeded = true;
                        }

                        String line;
                        Int32 index = 0;
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (line.Length != 1)
                                break;

                            Int32 plIndex = line[0] - '1';
                            act.GainedFitness[plIndex] = act.Prices[index];
                            ++index;
                        }

                        // Reading the rest of file
                        while (sr.Read() != -1) ;

                        // Reports the command arguments and the game's result on standard error.
                        Console.Error.WriteLine(psi.Arguments + "\nGame completed: {0}", act.ToString());
                    }
                }
            }
        }
        
        // Simple log class
		private class Log
		{
			/// <summary>
			/// Optional file copy of the log; when it is null, output goes only to the console.
			/// </summary>
			private StreamWriter sw = null;

			/// <summary>
			/// Closes any previous file before opening the new one, so only one log file is open at
			/// a time; an existing file with that name is overwritten.
			/// </summary>
			public void LogToFile(String fileName)
			{
				try
				{
					if (sw != null)
						sw.Close();
					sw = new StreamWriter(fileName);
				}
				catch (Exception)
				{
					Die("Cannot open log file.");
				}
			}

			public void DisableLogToFile()
			{
				try
				{
					if (sw != null)
						sw.Close();
					sw = null;
				}
				catch (Exception)
				{
					Die("Cannot close log file.");
				}
			}

			public void Flush()
			{
				try
				{
					Console.Out.Flush();
					if (sw != null)
						sw.Flush();
				}
				catch (Exception)
				{
					Die("Cannot flush log file.");
				}
			}

			/// <summary>
			/// Writes the same formatted text to the console and, if one is open, to the file; any
			/// failure ends the process.
			/// </summary>
			public void Write(String s, params Object[] objs)
			{
				try
				{
					Console.Write(s, objs);
					if (sw != null)
						sw.Write(s, objs);
				}
				catch (Exception)
				{
					Die("Cannot write to log file.");
				}
			}

			public void WriteLine(String s, params Object[] objs)
			{
				try
				{
					Console.WriteLine(s, objs);
					if (sw != null)
						sw.WriteLine(s, objs);
				}
				catch (Exception)
				{
					Die("Cannot write to log file.");
				}
			}

			public void WriteLine()
			{
				try
				{
					Console.WriteLine();
					if (sw != null)
						sw.WriteLine();
				}
				catch (Exception)
				{
					Die("Cannot write to log file.");
				}
			}
		}

        private class EngineSettings : IComparable<EngineSettings>
        {
            /// <summary>
            /// The vector being evolved; after random generation or mutation every value lies in
            /// 0..65535.
            /// </summary>
            public List<Int32> Parameters
            {
                get
                {
                    return parameters;
                }
                private set
                {
                    parameters = value;
                }
            }
            public Double Fitness
            {
                get
                {
                    return fitness;
                }
                set
                {
                    fitness = value;
                }
            }
            /// <summary>
            /// Full path of the saved parameter file, passed to the console for this subject.
            /// </summary>
            public String FileName = null;
            public Int32 Number = 0;
            /// <summary>
            /// Games played in the current round of seating; reset by PlayGames and
            /// MatchPopulations.
            /// </summary>
            public Int32 GameCounter = 0;
            public String Name = "NoName";
            private Int32 width;
            private List<Int32> parameters;
            private Double fitness;

            /// <summary>
            /// Its own random source for generation, crossover and mutation, separate from
            /// Program.r.
            /// </summary>
            private static Random r = new Random();

            /// <summary>
            /// Starts with width random values.
            /// </summary>
            public EngineSettings(Int32 w)
            {
                Parameters = new List<Int32>();
                width = w;
                GenerateRandomParams();
            }

            /// <summary>
            /// Reads the values from a file; a count different from w throws IOException.
            /// </summary>
            public EngineSettings(Int32 w, String fileName)
            {
                Parameters = new List<Int32>();
                width = w;
                LoadFromFile(fileName);
            }

            /// <summary>
            /// Copies only width and the values; Fitness, Name, Number and FileName keep their
            /// defaults.
            /// </summary>
            public EngineSettings(EngineSettings es)
            {
                Parameters = new List<Int32>();
                width = es.width;
                for (int i = 0; i < es.Parameters.Count; ++i)
                    Parameters.Add(es.Parameters[i]);
            }

            /// <summary>
            /// Picks one of the four crossover kinds at random and reports the choice to the
            /// caller.
            /// </summary>
            public EngineSettings Cross(EngineSettings es, out CrossoverType ct)
            {
                ct = (CrossoverType)(r.Next() % 4);
                return Cross(es, ct);
            }

            /// <summary>
            /// Builds a child from this and es, which must have the same length; where positions
            /// are split, the leading part comes from this. The child is created with random values
            /// and cleared before being filled.
            /// </summary>
            public EngineSettings Cross(EngineSettings es, CrossoverType ct)
            {
                Debug.Assert(es.width == this.width);

                EngineSettings res = new EngineSettings(width);
                res.Parameters.Clear();

                if (ct == CrossoverType.UniformCrossover)
                {
                    for (int i = 0; i < this.Parameters.Count; ++i)
                    {
                        if (r.NextDouble() < 0.5)
                            res.Parameters.Add(this.Parameters[i]);
                        else
                            res.Parameters.Add(es.Parameters[i]);
                    }
                }
                else if (ct == CrossoverType.AverageCrossover)
                {
                    for (int i = 0; i < this.Parameters.Count; ++i)
                    {
                        // Integer mean, truncated toward zero, so 3 and 6 give 4.
                        res.Parameters.Add((this.Parameters[i] + es.Parameters[i]) / 2);
                    }
                }
                else if (ct == CrossoverType.SimpleCrossover)
                {
                    // One cut in 1..Count-1, so each parent gives at least one value; with 15
                    // values and cut 6, positions 0-5 come from this and 6-14 from es.
                    Int32 index = r.Next() % (this.Parameters.Count - 1) + 1;
                    for (int i = 0; i < this.Parameters.Count; ++i)
                    {
                        if (i < index)
                            res.Parameters.Add(this.Parameters[i]);
                        else
                            res.Parameters.Add(es.Parameters[i]);
                    }
                }
                else if (ct == CrossoverType.SimpleCrossover2)
                {
                    // Two distinct cuts in 1..Count-1; the segment between them comes from es and
                    // both ends come from this. With cuts 4 and 9, positions 4-8 come from es.
                    Int32 index1 = r.Next() % (this.Parameters.Count - 1) + 1,
                        index2 = index1;
                    while (index1 == index2)
                        index2 = r.Next() % (this.Parameters.Count - 1) + 1;

                    if (index1 > index2)
                    {
                        Int32 tmp = index1;
                        index1 = index2;
                        index2 = tmp;
                    }

                    for (int i = 0; i < this.Parameters.Count; ++i)
                    {
                        if (i < index1)
                            res.Parameters.Add(this.Parameters[i]);
                        else if (i < index2)
                            res.Parameters.Add(es.Parameters[i]);
                        else
                            res.Parameters.Add(this.Parameters[i]);
                    }
                }

                return res;
            }

            /// <summary>
            /// Each value is uniform in 0..65535.
            /// </summary>
            public void GenerateRandomParams()
            {
                Parameters.Clear();
                for (int i = 0; i < width; ++i)
                    Parameters.Add(r.Next() % (1 << 16));
            }

            public void Print(Log log)
            {
                for (int i = 0; i < Parameters.Count; ++i)
                {
                    log.Write(Parameters[i].ToString());
                    log.Write(" ");
                }
            }

            /// <summary>
            /// Box–Muller transform: two uniform draws give one standard normal value.
            /// </summary>
            private Double GenerateFromNormalDistr()
            {
                return Math.Sqrt(-2 * Math.Log(r.NextDouble()))
                    * Math.Sin(2 * Math.PI * r.NextDouble());
            }

            /// <summary>
            /// Each value changes independently with probability prob, by mutationMult times a
            /// normal draw truncated to an integer, and is then clamped to 0..65535. 65000 plus
            /// 2000*0.9 gives 66800, which is clamped to 65535.
            /// </summary>
            public void Mutate(Double prob)
            {
                for (int i = 0; i < this.Parameters.Count; ++i)
                {
                    if (r.NextDouble() < prob)
                    {
                        Int32 value = Parameters[i] + (Int32)(Program.mutationMult * GenerateFromNormalDistr());
                        if (value < 0)
                            value = 0;
                        else if (value >= (1 << 16))
                            value = (1 << 16) - 1;

                        this.Parameters[i] = value;
                    }
                }
            }

            /// <summary>
            /// Reversed order: higher fitness compares as smaller, so List.Sort puts the best
            /// first.
            /// </summary>
            public Int32 CompareTo(EngineSettings other)
            {
                if (this.Fitness < other.Fitness)
                    return 1;
                else if (this.Fitness > other.Fitness)
                    return -1;
                else
                    return 0;
            }

            /// <summary>
            /// Reads one integer per line, and a line that does not parse adds 0. A count different
            /// from width throws IOException after reading, which LoadPopulation turns into Die.
            /// </summary>
            public void LoadFromFile(String fn)
            {
                StreamReader sr = new StreamReader(fn);
                Parameters.Clear();
                String line;

                while ((line = sr.ReadLine()) != null)
                {
                    Int32 parsed;
                    Int32.TryParse(line, out parsed);
                    Parameters.Add(parsed);
                }
                sr.Close();

                if (width != Parameters.Count)
                    throw new IOException();
            }

            /// <summary>
            /// Writes one value per line, the format LoadFromFile reads.
            /// </summary>
            public void SaveToFile(String fn)
            {
                StreamWriter sw = new StreamWriter(fn);
                for (int i = 0; i < Parameters.Count; ++i)
                    sw.WriteLine(Parameters[i].ToString());
                sw.Close();
            }

            /// <summary>
            /// Population 3, number 5 and prefix best give best_p3s5; an empty prefix gives _p3s5.
            /// </summary>
            public static String CreateName(Int32 population, Int32 number, String prefix)
            {
                return String.Format("{2}_p{0}s{1}", population, number, prefix);
            }
        }

        private enum CrossoverType
        {
            /// <summary>
            /// Order matters: Cross casts a random 0..3 to this enum.
            /// </summary>
            UniformCrossover,
            SimpleCrossover,
            SimpleCrossover2,
            AverageCrossover
        }
	}
}
