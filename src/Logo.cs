/*
 * Drives a title logo that reacts to presses on left and right hit areas with a rotation tween,
 * particles and a sound, and crashes down once enough taps build up. Each press adds one to
 * m_CrashCounter, and Update removes one every 0.5 s of real time, so only fast, sustained tapping
 * reaches the crash threshold of 20. After Crash sets m_Crashed, Update stops counting, so the
 * crash happens once. Start also enables the max-rank particles when the player's challenge title
 * level is 10.
 */
using UnityEngine;

public class Logo : MonoBehaviour
{    
    public TweenRotation m_RotateLeft;
    public TweenRotation m_RotateRight;
    public ParticleSystem m_LeftFX;
    public ParticleSystem m_RightFX;
    public ParticleSystem m_ExplodeFX;
    public ParticleSystem m_EmbersFX;
    public UIPlaySound m_TapSound;
    public UIPlaySound m_CrashDownSound;
    public UIPlaySound m_ExplodeSound;
    public TweenPosition m_CrashDown;
    /// <summary>
    /// Tap pressure: +1 per press, -1 per 0.5 s decay tick, and the crash triggers at 20.
    /// </summary>
    public int m_CrashCounter = 0;
    public ParticleSystem m_MaxRankParticles;
    public GameObject m_TapperLeft = null;
	public GameObject m_TapperRight = null;

    /// <summary>
    /// Countdown to the next decay tick, in seconds.
    /// </summary>
    private float m_TapTimer = 0.5f;
    private bool m_Crashed = false;

    public static string odin = "QJvudDwyJ8NhkXuAHJ+GaVAlCMcqmxhDMhRRzvlk4cphQVBBJdOrR3FxRxEujnGF9Cqkg+CTgUmpV5xxq46q4ePEYZMdHMSF";

    public void Start()
    {
        UIEventListener.Get(m_TapperLeft).onPress += TapLogoLeft;
        UIEventListener.Get(m_TapperRight).onPress += TapLogoRight;
        CheckTitle();
    }

    public void CheckTitle()
    {
        int titleLevel = ChallengeScreen.GetTitleIdxLevelForRank(ChallengeScreen.GetRankForXP(Player.GetPlayerChallengeModeXP()));

        // Show the rank particles only for max rank
        if (titleLevel == 10)
        {
            m_MaxRankParticles.gameObject.SetActive(true);
        }
    }

    public void TapLogoLeft(GameObject go, bool bState)
    {
		// onPress reports both press (true) and release (false); only the press counts.
		if (bState == false)
			return;

        m_RotateLeft.ResetToBeginning();
        m_RotateLeft.PlayForward();

        m_LeftFX.Play();
        m_TapSound.Play();

        m_CrashCounter++;
    }

    public void TapLogoRight(GameObject go, bool bState)
    {
		if (bState == false)
			return;

        m_RotateRight.ResetToBeginning();
        m_RotateRight.PlayForward();

        m_RightFX.Play();
        m_TapSound.Play();

        m_CrashCounter++;
    }

    public void Update()
    {
        if (!m_Crashed)
        {
            if (m_TapTimer > 0.0f)
            {
                // Uses NGUI's RealTime delta, so the decay follows real time.
                m_TapTimer -= RealTime.deltaTime;
            }
            else
            {
                if (m_CrashCounter > 0)
                {
                    m_CrashCounter--;
                }

                m_TapTimer = 0.5f;
            }

            // At 4 taps per second the counter gains 2 and loses 1 per 0.5 s tick, a net +1, so
            // the crash comes after about 10 s of tapping.
            if (m_CrashCounter >= 20)
            {
                Crash();
            }
        }
    }

    public void Crash()
    {
        // Set first so Update stops counting and Crash cannot be reached again.
        m_Crashed = true;

        m_CrashDown.ResetToBeginning();
        m_CrashDown.PlayForward();

        m_ExplodeSound.Play();
        m_CrashDownSound.Play();

        m_ExplodeFX.Play();
        // The embers are stopped while the explosion particles play.
        m_EmbersFX.Stop();
    }
}
