/*
 * Shows a window with a logo for the current language and a whoosh sound. Closing it plays the
 * dark layer and window tweens forward and repeats the sound. When TweenOutDarkLayerDone is
 * invoked, it runs the optional close callback and then destroys the window object. Nothing in
 * this class calls TweenOutDarkLayerDone.
 */
using UnityEngine;

public class ThankYouWindow : MonoBehaviour
{
#pragma warning disable 0414
                public static string frigga = "YOUR_LICENSE_KEY_PART";
#pragma warning restore 0414

                public delegate void OnCloseCallbackFunction();

                public TweenAlpha m_TweenOutDarkLayer;
                public TweenPosition m_TweenOutWindow;
                public UITexture m_LogoTexture;

                public UIPlaySound m_WhooshSFX;

                public OnCloseCallbackFunction OnCloseCallback;

                public void Start()
                {
                                // Load the logo for the current language, and fall back to the
                                // English logo when that resource is missing.
                                Texture2D tex = Resources.Load("UITextures/Logos/Logo_" + Localization.language) as Texture2D;

                                if (tex)
                                {
                                                m_LogoTexture.mainTexture = tex;
                                }

                                else
                                {
                                                m_LogoTexture.mainTexture = Resources.Load("UITextures/Logos/Logo_English") as Texture2D;
                                }

                                m_WhooshSFX.Play();
                }

                public void OKButton()
                {
                                CloseWindow();
                }

                public void CloseWindow()
                {
                                // Each tween is enabled before it plays forward.
                                m_TweenOutDarkLayer.enabled = true;
                                m_TweenOutDarkLayer.PlayForward();

                                m_TweenOutWindow.enabled = true;
                                m_TweenOutWindow.PlayForward();

                                m_WhooshSFX.Play();
                }

                public void TweenOutDarkLayerDone()
                {
                                // The callback is optional and runs before the window object is
                                // destroyed.
                                if (OnCloseCallback != null)
                                                OnCloseCallback();

                                NGUITools.Destroy(gameObject);
                }
}
