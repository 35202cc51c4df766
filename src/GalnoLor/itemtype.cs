// define item types here
// name of the items should exactly match item class name
// for example screw class should be named Screw
// class screw: item {...} - Screw is constructed in Items.cs
// unsigned 16 bits -> maxValue 65535, minValue 0

namespace GalnoLor
{
    /// <summary>
    /// Member names must match item class names exactly, since items are built from them.
    /// </summary>
    public enum ItemType : ushort
    {
        None,
        Screw
    }
}
