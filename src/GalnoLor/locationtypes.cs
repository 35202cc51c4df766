// locations in game are discreet and defined here

namespace GalnoLor
{
    /// <summary>
    /// Stored as ushort, so at most 65536 locations.
    /// </summary>
    public enum LocationTypes : ushort
    {

        DogsLocation

    }
}
