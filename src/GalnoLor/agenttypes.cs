// defines what type of agent, it is
// name of the enum should match Agent class name

namespace GalnoLor
{
    /// <summary>
    /// Member names are meant to match agent class names.
    /// </summary>
    public enum AgentTypes : ushort
    {
    
        Player,
        Dog,
        DogWeak,
        DogNormal,
        DogStrong,

    }
}
