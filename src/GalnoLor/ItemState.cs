// all item states are defined here
// ItemManager class checks items states by itself by polling

namespace GalnoLor
{
    public enum ItemState : byte
    {
        None,
        Dead,
        Fly,
        OnGround,
        /// <summary>
        /// InHands objects are not driven by physics.
        /// </summary>
        InHands // not physics
    }
}
