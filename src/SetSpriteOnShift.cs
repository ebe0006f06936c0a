/*
 * Swaps this sprite between two names while either Shift key is held, once gameplay has started.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class SetSpriteOnShift : MonoBehaviour
{
	public string unheldShiftSprite = "ControlInfo_Right_PC";
	public string heldShiftSprite = "ControlInfo_Right_PC-2";

	private bool isHeld = false;

	private UISprite uiSprite;

	private void OnEnable()
	{
		uiSprite = GetComponent<UISprite>();
	}

	private void Update()
	{
		if(!SceneSetup.gameplayStarted)
			return;

		if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
		{
			// isHeld makes the swap and MakePixelPerfect run only on the frame the key state
			// changes, not every frame.
			if(!isHeld)
			{
				isHeld = true;

				uiSprite.spriteName = heldShiftSprite;
				uiSprite.MakePixelPerfect();
			}
		}
		else
		{
			if(isHeld)
			{
				isHeld = false;

				uiSprite.spriteName = unheldShiftSprite;
				uiSprite.MakePixelPerfect();
			}
		}
	}

}
