/*
 * Generic contract whose Clone returns a clone typed as T.
 */
using System;

namespace RoboRally
{
    public interface ICloneable<T>
    {
        // vrati klon
        T Clone();
    }
}
