// Stand-in for Futile's RXMath: math helpers.
using System;

public static class RXMath
{
    // The remainder of dividend by divisor, always with the divisor's sign (Mod(-0.25, 1) is 0.75).
    public static float Mod(float dividend, float divisor)
    {
        float remainder = dividend % divisor;
        if (remainder != 0.0f && (remainder < 0.0f) != (divisor < 0.0f))
        {
            remainder += divisor;
        }
        return remainder;
    }
}
