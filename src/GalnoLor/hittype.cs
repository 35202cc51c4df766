// this is wound type
// that specifies which organ being hit
// unsigned byte

namespace GalnoLor
{
    /// <summary>
    /// Stored as a byte, so at most 256 values.
    /// </summary>
    public enum HitType : byte
    {

        Wound

    }
}
