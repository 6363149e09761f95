/*
 * Sets up one level-select button from the player's saved progress in the current chapter: the
 * lock overlay, the earned stars and the tap sounds. A tap then either opens the puzzle screen for
 * that level or plays a locked shake and sound. If the level is the one just unlocked in this
 * chapter, setup keeps the lock shown, schedules PlayUnlockEffect half a second later and clears
 * the just-unlocked marker so the effect plays once. InitLevelButton must run before
 * LevelButtonClicked, because it stores the level number and unlocked flag that the click reads.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour
{	
	public UIButton		m_Button;
	public GameObject	m_Locked;
	public GameObject[]	m_Stars;
	public GameObject[]	m_StarsBG;
    public TweenPosition m_LockedTween;
    public UIPlaySound  m_LockedSFX;
    public UIPlaySound m_TapDown;
    public UIPlaySound m_TapUp;

    /// <summary>
    /// Level index and unlock state cached by InitLevelButton; LevelButtonClicked depends on both.
    /// </summary>
    private int m_LevelNr;
    private bool m_Unlocked;

    public TweenScale m_TweenUnlockScale;
    public ParticleSystem m_TweenUnlockFX;
    public UIPlaySound m_TweenUnlockSFX;
    public TweenAlpha m_TweenUnlockAlpha;
	public ParticleSystem m_NewLevelFX;
	
    public void InitLevelButton(int levelNr)
    {
        m_LevelNr = levelNr;


        m_Unlocked = Player.IsLevelUnlocked(Player.GetChapterID(), levelNr);

        int nrStars = Player.GetLevelStars(Player.GetChapterID(), levelNr);

        m_Locked.SetActive(!m_Unlocked);

        // All three stars are hidden first, and the loop below re-shows only the first nrStars;
        // for example, 2 stars re-enables indices 0 and 1. Both arrays must hold at least three
        // entries.
        NGUITools.SetActive(m_Stars[0], false);
        NGUITools.SetActive(m_Stars[1], false);
        NGUITools.SetActive(m_Stars[2], false);

		if(!m_Unlocked)
		{
	        NGUITools.SetActive(m_StarsBG[0], false);
	        NGUITools.SetActive(m_StarsBG[1], false);
	        NGUITools.SetActive(m_StarsBG[2], false);
		}
		else
		{
		 	m_TapDown.enabled = true;
            m_TapUp.enabled = true;
			// Unearned star backgrounds are dimmed to half alpha; earned ones are raised to full
			// alpha in the loop below.
			m_StarsBG[0].GetComponent<UISprite>().alpha = 0.5f;
			m_StarsBG[1].GetComponent<UISprite>().alpha = 0.5f;
			m_StarsBG[2].GetComponent<UISprite>().alpha = 0.5f;
		}

        // For the just-unlocked level the lock stays visible until PlayUnlockEffect runs 0.5 s
        // later, and no earned stars are shown. Setting m_LevelJustUnlocked to -1 stops the effect
        // from repeating when buttons are set up again.
        if (Player.m_ChapterForUnlockedLevel.CompareTo(Player.GetChapterID()) == 0 && levelNr == Player.m_LevelJustUnlocked)
        {
            m_Locked.SetActive(true);
            Invoke("PlayUnlockEffect", 0.5f);
            Player.m_LevelJustUnlocked = -1;   
        }
        else
        {
            for (int i = 0; i < nrStars; ++i)
            {
                m_Stars[i].SetActive(true);
				m_StarsBG[i].GetComponent<UISprite>().alpha = 1.0f;
            }
        }
		
		// An unlocked level with no stars gets the new-level particles and raised depths (button
		// 100, backgrounds 101, stars 102) so stars draw above the button. The current screen's
		// panel is then rebuilt so the new depths take effect.
		if(nrStars == 0 && m_Unlocked)
		{
			m_NewLevelFX.Play();
			
			m_Button.GetComponent<UIWidget>().depth = 100;
			m_StarsBG[0].GetComponent<UISprite>().depth = 101;
            m_StarsBG[1].GetComponent<UISprite>().depth = 101;
            m_StarsBG[2].GetComponent<UISprite>().depth = 101;
			
			m_Stars[0].GetComponent<UISprite>().depth = 102;
            m_Stars[1].GetComponent<UISprite>().depth = 102;
            m_Stars[2].GetComponent<UISprite>().depth = 102;
			
			ScreenSystem.m_Instance.GetCurrentScreen().GetComponent<UIPanel>().RebuildAllDrawCalls();
		}
    }

    public void LevelButtonClicked()
    {
        if (m_Unlocked)
        {
            // Disabling the button stops a second tap from switching screens again while the
            // switch is under way.
            m_Button.enabled = false;
            Player.SetLevelNr(m_LevelNr);
            ScreenSystem.m_Instance.SwitchToScreen(ScreenSystem.ScreenId.PuzzleScreen, null);
        }
        else
        {
            // The tween is reset before playing so repeated taps restart the shake from its start.
            m_LockedTween.ResetToBeginning();
            m_LockedTween.enabled = true;
            m_LockedTween.PlayForward();
            m_LockedSFX.Play();
        }
    }

    /// <summary>
    /// Called by name through Invoke from InitLevelButton. After the scale, alpha, particle and
    /// sound effects, it shows the star backgrounds dimmed with no stars, the look of a fresh
    /// unplayed level.
    /// </summary>
    public void PlayUnlockEffect()
    {
        m_TweenUnlockScale.enabled = true;
        m_TweenUnlockScale.ResetToBeginning();
        m_TweenUnlockScale.PlayForward();
        m_TweenUnlockFX.gameObject.SetActive(true);
        m_TweenUnlockFX.Play();
        m_TweenUnlockSFX.Play();
        m_TweenUnlockAlpha.enabled = true;
        m_TweenUnlockAlpha.ResetToBeginning();
        m_TweenUnlockAlpha.PlayForward();
        NGUITools.SetActive(m_StarsBG[0], true);
        NGUITools.SetActive(m_StarsBG[1], true);
        NGUITools.SetActive(m_StarsBG[2], true);
        m_StarsBG[0].GetComponent<UISprite>().alpha = 0.5f;
        m_StarsBG[1].GetComponent<UISprite>().alpha = 0.5f;
        m_StarsBG[2].GetComponent<UISprite>().alpha = 0.5f;
        NGUITools.SetActive(m_Stars[0], false);
        NGUITools.SetActive(m_Stars[1], false);
        NGUITools.SetActive(m_Stars[2], false);
    }
}
