// Stand-in for Futile's FutileException: what Futile throws for a missing element, font or atlas.
using System;

public class FutileException : Exception
{
    public FutileException(string message) : base(message)
    {
    }
}
