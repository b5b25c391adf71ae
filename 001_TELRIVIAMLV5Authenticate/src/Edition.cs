namespace TELRIVIA.MLV5.Authenticate
{
    /// <summary>
    /// Edition named by a product code (letter at place 3: E, P, S, L).
    /// </summary>
    public enum Edition
    {
        Enterprise,
        Plus,
        Standard,
        Lite
    }
}
