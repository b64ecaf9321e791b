/*
 * Generic interface whose single Clone method returns a T.
 */
using System;

namespace RoboRally
{
    public interface ICloneable<T>
    {
        T Clone();
    }
}
