/*
 * Four facing directions, numbered clockwise from Up to Left.
 */
using System.Windows.Forms;

namespace RoboRally
{
    public enum Direction
    {
        Up = 0,
        Right = 1,
        Down = 2,
        Left = 3
    }
}
