// Stand-in for Futile's FFacetType: the kind of facet a node draws (only quads are used).
public enum FFacetType
{
    Quad
}
