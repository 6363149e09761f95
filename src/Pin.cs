/*
 * Drives one pin of the lock puzzle and its push button on the pin's end piece. InitStart greys
 * out and disables the button and hooks its press event. InitActive then spawns a draggable slider
 * and turns the button on; Update depends on InitStart having set m_PushButton. While unlocked,
 * each button press toggles the slider between this transform and m_InsidePos and reports the move
 * to MagicLockPuzzle. The sprite marks the state: grey inactive, red locked, yellow unlocked,
 * green pushed in.
 */
using UnityEngine;

public class Pin : MonoBehaviour
{
	/// <summary>
	/// Defaults to Inactive (0) until InitActive runs.
	/// </summary>
	private EPinStatus m_Status;
	public Transform m_InsidePos;
	private DragableBlock m_DragSetup;
	private UIButton m_PushButton;
	
	public bool m_IsActive;
	
	private GameObject m_PinObject;
	public GameObject m_EndPiece;
	
	public bool m_IsLeft = true;
	
	/// <summary>
	/// Starts locked, so presses only play the cannot-push sound until SetLocked(false).
	/// </summary>
	private bool m_IsLocked = true;
	private bool m_PushedIn = false;


	public static string laufey = "YOUR_PUBLIC_KEY_PART";

	public enum EPinStatus
	{
		Inactive 	= 0,
		Active 		= 1,
	}
	
	public void InitStart()
	{

		m_PushButton = m_EndPiece.GetComponent<UIButton>();
		m_PushButton.normalSprite = "pinpusher_grey";
		m_PushButton.isEnabled = false;
		m_PushButton.enabled = false;
		UIButtonScale scaler = m_EndPiece.GetComponent<UIButtonScale>();
		scaler.enabled = false;
		m_PushButton.SetState(UIButtonColor.State.Disabled, true); 
		RegisterAsButtonListener();
	}
	
	void Update()
	{
		if(m_Status == EPinStatus.Active)
		{
			// Green is applied every frame while pushed in. SetLocked(false) on a pushed-in pin
			// sets yellow, and the next frame puts green back.
			if(m_PushedIn)
			{
				if( m_PushButton.normalSprite != "pinpusher_green")
					m_PushButton.normalSprite = "pinpusher_green";
			}

		}
	}

	public bool IsActive()
	{
		return m_Status == EPinStatus.Active;
	}
	public void SetLocked(bool locked)
	{
		m_IsLocked = locked;
		if(m_EndPiece != null)
		{
			UIButton button = m_EndPiece.GetComponent<UIButton>();
			button.normalSprite = locked ? "pinpusher_red" : "pinpusher_yellow";
		}
		
		// A null slider means InitActive never ran, so only the sprite changes.
		if(m_PinObject == null)
		{
			return;
		}
		
		if(locked)
		{
			m_DragSetup.SetMovementAbilities(null, null);
			if(m_PushedIn)
			{
				m_PinObject.transform.position = this.transform.position;
				OnSliderPulledOut();
			}
		}

	}
	
	public bool IsInside()
	{
		return m_PushedIn;
	}
	
	public void InitActive()
	{
		// Without this guard a second call would spawn another slider and subscribe the handlers
		// twice.
		if(IsActive())
			return;
		m_Status = EPinStatus.Active;
		// For example, with m_IsLeft true this loads "PuzzleElements/Pin_Slider_Left".
		m_PinObject = Instantiate(Resources.Load("PuzzleElements/Pin_Slider_" + (m_IsLeft ? "Left" : "Right"))) as GameObject; 
		m_PinObject.transform.parent = this.transform;
		m_PinObject.transform.position = this.transform.position;
		m_PinObject.transform.localScale = this.transform.localScale;
		
		m_DragSetup = m_PinObject.GetComponent<DragableBlock>();
		// Drag snaps reach the same handlers as button presses. Only presses go on to call
		// MagicLockPuzzle.OnPinMoved.
		m_DragSetup.OnSnapToMin += new DragableBlock.CallbackFunc(OnSliderPulledOut);
		m_DragSetup.OnSnapToMax += new DragableBlock.CallbackFunc(OnSliderPushedIn);
		
		UIButton endPieceButton = m_EndPiece.GetComponent<UIButton>();
		endPieceButton.normalSprite = "pinpusher_red";
		endPieceButton.SetState(UIButtonColor.State.Normal, true);
		endPieceButton.isEnabled = true;
		UIButtonScale scaler = m_EndPiece.GetComponent<UIButtonScale>();
		scaler.enabled = true;
	}
	
	public void OnSliderPulledOut()
	{
		MagicLockPuzzle.PlayPushedPinSFX();
		m_PushedIn = false;
	}
	
	public void OnSliderPushedIn()
	{
		UIButton b = m_EndPiece.GetComponent<UIButton>();
		b.normalSprite = "pinpusher_green";
		m_PushedIn = true;
		MagicLockPuzzle.PlayPushedPinSFX();
	}
	
	private void RegisterAsButtonListener()
	{
		if(m_EndPiece == null)
		{		
			return;
		}

		UIButton button = m_EndPiece.GetComponent<UIButton>();
		if(button != null)
		{
			UIEventListener.Get(button.gameObject).onPress += OnPinButtonPressed;
		}	

	}
	
	public void OnPinButtonPressed(GameObject go, bool bDown)
	{
		// Only the press-down edge counts, so a tap toggles the pin once and the release is
		// ignored.
		if(bDown)
		{
			OnPinButtonTouched(go); 
		}
	}
	
	public void OnPinButtonTouched(GameObject go)
	{
		if(IsActive() == false)
		{
			return;
		}
		
		if(m_IsLocked)
		{
			MagicLockPuzzle.PlayPinCannotBePushedSFX();
			return;
		}
		
		if(m_PushedIn == false)
		{	
			m_PinObject.transform.position = m_InsidePos.position;
			OnSliderPushedIn();
		}
		else
		{
			m_PinObject.transform.position = this.transform.position;
			OnSliderPulledOut();
		}
		
		MagicLockPuzzle.OnPinMoved();

	}
}
