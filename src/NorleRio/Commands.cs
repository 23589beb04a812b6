namespace NorleRio
{
    /// <summary>
    /// Version bytes (the byte after the command char) of the stop completion records: 'Z'
    /// pickup and 'S' delivery. The server's values are not known here; these were chosen to
    /// differ from every other version byte the program sends (1, 4, 5, 6, 8, 9, 11, 18).
    /// </summary>
    public enum Commands
    {
        HHPICKUP = 12,
        HHDELIVERY = 13
    }
}
