/*
 * Holds four status images shared across the program, loaded from ./imgs relative to the working
 * directory when the class is first used.
 */
using System.Drawing;

namespace RoboRally
{
    class CommonBitmaps
    {
        private CommonBitmaps()
        {
        }
        public static Bitmap PowerDownOn = new Bitmap("./imgs/pd_on.png");
        public static Bitmap PowerDownOff = new Bitmap("./imgs/pd_off.png");
        public static Bitmap DamageToken = new Bitmap("./imgs/damage_token.png");
        public static Bitmap DamageTokenEmpty = new Bitmap("./imgs/damage_token_empty.png");
    }
}
