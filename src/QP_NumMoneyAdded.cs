/*
 * Sums Money Added events for one agent id and becomes true once the sum reaches numMoney. It
 * listens from construction until Dispose.
 */
using UnityEngine;
using GalnoLor;
using GalnoLor.QuestsLogic;

public class QP_NumMoneyAdded : QuestPredicate {
	public bool inited;
	public int curMoney;
	
	public QP_NumMoneyAdded(uint agent, int numMoney) : base(QuestPredicateTypes.MoneyAdded, true) {
		objects = new object[] {agent, numMoney};
		Messenger.AddListener<uint,int>("Money Added", MoneyAdded);
	}
	
	public override bool IsTrue() {
		if (curMoney >= (int)objects[1])
			return true;
		return false;
	}
	
	public override void Dispose() {
		Messenger.RemoveListener<uint,int>("Money Added", MoneyAdded);
		base.Dispose();
	}
	
	public void MoneyAdded(uint agent, int num)  {
		// The cast unboxes the uint the constructor stored in objects[0].
		if (agent == (uint)objects[0])
			curMoney += num;
	}
}
