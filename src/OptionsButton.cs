/*
 * Sets one options-menu button's icon from a type string. "sound", "analytics" and "music" pick an
 * on or off sprite from the player's current setting, while "language" loads a flag texture named
 * after the player's language. Both visuals are hidden first, so an unrecognized type leaves the
 * button blank and only the matching one is shown again.
 */
using UnityEngine;

public class OptionsButton : MonoBehaviour
{
    public UISprite m_Sprite;
    public UITexture m_LanguageFlag;

    public void Init(string type)
    {
        NGUITools.SetActive(m_LanguageFlag.gameObject, false);
        NGUITools.SetActive(m_Sprite.gameObject, false);

        if (type == "sound")
        {
            if (Player.IsSoundEnabled())
            {
                m_Sprite.spriteName = "ButtonIcons_Sound";
            }
            else
            {
                m_Sprite.spriteName = "ButtonIcons_Mute";
            }

            NGUITools.SetActive(m_Sprite.gameObject, true);
        }

        if (type == "analytics")
        {
            if (Player.IsAnalyticsEnabled())
            {
                m_Sprite.spriteName = "ButtonIcons_UserProfile";
            }
            else
            {
                m_Sprite.spriteName = "ButtonIcons_UserProfile_Off";
            }

            NGUITools.SetActive(m_Sprite.gameObject, true);
        }

        if (type == "music")
        {
            if (Player.IsMusicEnabled())
            {
                m_Sprite.spriteName = "ButtonIcons_BGM";
            }
            else
            {
                m_Sprite.spriteName = "ButtonIcons_BGMOff";
            }

            NGUITools.SetActive(m_Sprite.gameObject, true);
        }

        if (type == "language")
        {
            // Resources.Load returns null when no asset matches the path, which leaves the flag
            // without a texture.
            m_LanguageFlag.mainTexture = Resources.Load("UITextures/Flags/" + Player.GetLanguage()) as Texture2D;
            NGUITools.SetActive(m_LanguageFlag.gameObject, true);
        }
    }
}
