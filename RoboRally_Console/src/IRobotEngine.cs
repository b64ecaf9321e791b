using System.Collections.Generic;

namespace RoboRally
{
    /// <summary>
    /// Interface pro robota, vsechny ovladace musi dedit z teto tridy
    /// SINGLETON na STRATEGY PATTERN
    /// </summary>
    public interface IRobotEngine
    {
        /// <summary>
        /// vraci jmeno ovlada?e, musi obsahovat i jmeno studenta
        /// </summary>
        /// <returns></returns>
        string GetName();

        /// <summary>
        /// inicializuje objekt. Vola se pred spustenim hry.
        /// </summary>
        /// <param name="gc">Ukazatel na objekt s hernim polem</param>
        /// <param name="r">ukazatel na robota, k nemu? je teto ovlada?e prirazen</param>
        void Initialize(GameCore gc, Robot r);

        /// <summary>
        /// primi zpravu, ze robot spadl do diry. Pokud ovlada? nepracuje s pamet?, tuto metodu nemusi implementovat.
        /// </summary>
        /// <param name="gc">ukazatel na objekt s hernim polem</param>
        /// <param name="r">Robot, kterehoz ovladac pravé spadl</param>
        /// <param name="availablePositions">Dostupne pozice pro polozeni robota, pokud by si zvolil pozici,
        /// ktera neni v seznamu, polozi se na nahodnou volnou.</param>
        void RobotDied(GameCore gc, Robot r, List<RobotPosition> availablePositions);

        /// <summary>
        /// tato metoda je volana herním jádrem, když přijde čas vybrat si karty, které se budou hrát v dalším kole.
        /// </summary>
        /// <param name="gc">ukazatel na objekt s hernim polem</param>
        /// <param name="r">robot, kterého ovladač právě vybírá karty</param>
        /// <param name="cards">5 karet, které jsou robotovi přiřazeny v dalším kole</param>
        /// <remarks>pokud je karta zakázaná (ForbiddenCard), nebo duplicitní (PriorityAntennasHaveFrozen), existuje možnost, že 
        /// nebudú v příštím kole provedeny vůbec</remarks>
        void ProgramRobot(GameCore gc, Robot r, List<MotionCard> cards);

        /// <summary>
        /// tato metoda je volana herním jádrem, když robota zasáhne laser
        /// </summary>
        /// <param name="gc">ukazatel na objekt s hernim polem</param>
        /// <param name="r">Robot, kterého laser právě zasáhl</param>
        void LaserHits(GameCore gc, Robot r);
    }

}
