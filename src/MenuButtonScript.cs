using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One button of the action menu (Move, Act, Skill, Do it). Its Animator and Button sit on the
/// same GameObject; the state goes to the Animator's "UIStatus" integer, like the skill buttons
/// that ActionMenuScript drives directly.
/// </summary>
public class MenuButtonScript : MonoBehaviour
{
	/// <summary>
	/// Last state given to a first-menu button (Move, Act, Skill).
	/// </summary>
	public UIFirstMenuStatus FirstMenuStatus;
	/// <summary>
	/// Last state given to the Do it button.
	/// </summary>
	public UIActMenuStatus ActMenuStatus;

	/// <summary>
	/// idle and Pressed match the skill buttons' 0 and 1; MoveToAct slides the icon to the used
	/// column and MoveToOrigin brings it back.
	/// </summary>
	public void SetNewState(UIFirstMenuStatus status)
	{
		FirstMenuStatus = status;
		GetComponent<Animator>().SetInteger("UIStatus", (int)status);
	}

	/// <summary>
	/// The Do it button can only be pressed while it is Active.
	/// </summary>
	public void SetNewState(UIActMenuStatus status)
	{
		ActMenuStatus = status;
		GetComponent<Animator>().SetInteger("UIStatus", (int)status);
		GetComponent<Button>().interactable = status == UIActMenuStatus.Active;
	}
}
