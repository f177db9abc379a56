using System;

/// <summary>
/// Random numbers for the game, from one shared generator.
/// </summary>
public static class NMRandom
{
    private static Random _random = new Random();

    /// <summary>
    /// A whole number from 0 to n - 1; 0 when n is 1 or less.
    /// </summary>
    public static int Int(int n)
    {
        if (n <= 1)
        {
            return 0;
        }

        return _random.Next(n);
    }

    /// <summary>
    /// A number between a and b, which may come in either order.
    /// </summary>
    public static float Range(float a, float b)
    {
        return a + (b - a) * (float)_random.NextDouble();
    }

    /// <summary>
    /// A whole number between a and b, both included, in either order: Range(-5, 5) is one of the
    /// eleven values -5 .. 5.
    /// </summary>
    public static int Range(int a, int b)
    {
        int min = Math.Min(a, b);
        int max = Math.Max(a, b);

        return min + _random.Next(max - min + 1);
    }

    /// <summary>
    /// A number from 0 up to max.
    /// </summary>
    public static float Float(float max)
    {
        return max * (float)_random.NextDouble();
    }
}
