/*
 * Triggers an impression animation when equipment changes, choosing its number from the slot. This
 * happens only while the animator sits in its default idle state and is not in a transition.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class ImpressionIdlePicker : MonoBehaviour 
{
	private Animator animator;

	private int param_DoImpressionHash;
	private int param_ImpressionNumberHash;
	private int state_DefaultIdleHash;

	void Start () 
	{
		animator = GetComponent<Animator>();

		// Start must run before OnEquipmentChange, since the animator and these hashes are only
		// set here.
		param_DoImpressionHash = Animator.StringToHash("DoImpression");
		param_ImpressionNumberHash = Animator.StringToHash("ImpressionNumber");
		state_DefaultIdleHash = Animator.StringToHash("DefaultIdle");
	}
	
	public void OnEquipmentChange(EQUIP_SLOT slotType)
	{
		if(CanPlayNewAnimation())
		{
			animator.SetInteger(param_ImpressionNumberHash, GetImpressionNumberForSlotType(slotType));
			animator.SetTrigger(param_DoImpressionHash);
		}
	}

	int GetImpressionNumberForSlotType(EQUIP_SLOT slotType)
	{
		int result = 0;

		// Head slots give 1; chest, arms and hands give 2; legs give 3; feet give 4; any other
		// slot gives 0.
		switch(slotType)
		{
			case EQUIP_SLOT.Head: 
			case EQUIP_SLOT.Head_Item: { result = 1; break; }
			
			case EQUIP_SLOT.Chest_Short: 
			case EQUIP_SLOT.Chest_Long: { result = 2; break; }

			case EQUIP_SLOT.Arms: { result = 2; break; }
			case EQUIP_SLOT.Hands: { result = 2; break; }

			case EQUIP_SLOT.Legs: { result = 3; break; }
			case EQUIP_SLOT.Feet: { result = 4; break; }
			default: { result = 0; break; }
		}
		
		return result;
	}

	bool CanPlayNewAnimation()
	{
		AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);

		// Only the short state name is compared, so a state named DefaultIdle counts on layer 0
		// whatever its path.
		bool isDefaultIdling = info.shortNameHash == state_DefaultIdleHash;
		bool isTransitioning = animator.IsInTransition(0);

		return isDefaultIdling && !isTransitioning;
	}
}
