/*
 * Keeps one AgentParameters object per agent type code, so all agents of a type share a single
 * instance. The Dog constructors use it as lookup-or-create: they call GotParameters, then either
 * GetParameters or AddParameters. Each enum overload casts to ushort, so both overloads of a
 * method use the same key.
 */
namespace GalnoLor
{
	public class AgentParametersByType : LeopotamGroup.Common.UnitySingleton<AgentParametersByType>
	{
		public SerializableDictionary<ushort, AgentParameters> list;
		
		protected override void Awake()
		{
			base.Awake();
			// The map is created in Awake, so no agent may be constructed before this singleton
			// wakes.
			list = new SerializableDictionary<ushort, AgentParameters>();
		}
		
		protected override void OnDestroy()
		{
			// Cleared and nulled on destroy; any later lookup through this instance fails.
			list.Clear();
			list = null;
			base.OnDestroy();
		}
		
		public AgentParameters GetParameters(AgentTypes agentType)
		{
			return list[(ushort)agentType];
		}
		
		public AgentParameters GetParameters(ushort agentType)
		{
			return list[agentType];
		}
		
		public bool GotParameters(AgentTypes agentType)
		{
			return list.ContainsKey((ushort)agentType);
		}
		
		public bool GotParameters(ushort agentType)
		{
			return list.ContainsKey(agentType);
		}
		
		public void AddParameters(AgentTypes agentType, AgentParameters parameters)
		{
			list.Add((ushort)agentType, parameters);
		}
		
		public void AddParameters(ushort agentType, AgentParameters parameters)
		{
			list.Add(agentType, parameters);
		}
	}
}
