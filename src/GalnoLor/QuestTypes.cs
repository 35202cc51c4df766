// this is all kind of quest model types
// all types of all quests predicates to be unique !!! for proper hash indexing

namespace GalnoLor
{
    namespace QuestsLogic
    {
        /// <summary>
        /// Values must stay unique across all predicates because they are used as hash keys.
        /// </summary>
        public enum QuestPredicateTypes : ushort
        {
            PlayerDead,
            AgentDead,
            MoneyAdded,
            QuestDone,
            AgentDrunk,
        }

        /// <summary>
        /// Steps run in order between Started and Done; adding members before Done changes the
        /// stored byte values.
        /// </summary>
        public enum QuestState : byte
        {
            WaitingForStart,
            Started,
            Step1,
            Step2,
            Step3,
            Step4,
            Step5,
            Step6,
            Step7,
            Step8,
            Step9,
            Step10,
            Done,
            Fail
        }
    }
}
