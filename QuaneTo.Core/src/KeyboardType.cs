/*
 * Keyboard kinds for text input: default, whole numbers or decimals.
 */
using System;

namespace QuaneTo.Core
{
    public enum KeyboardType
    {
        Default,
        Numbers,
        Decimal
    }
}
