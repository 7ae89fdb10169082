/// <summary>
/// The five regular polyhedra, numbered 0 to 4 in order of increasing face count.
/// </summary>
public enum RegularPolyhedron {
    Tetrahedron,
    Hexahedron,
    Octahedron,
    Dodecahedron,
    Icosahedron
}
