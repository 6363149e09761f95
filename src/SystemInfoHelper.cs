/*
 * Writes the device model reported by Unity's SystemInfo into a label every frame.
 */
using UnityEngine;


public class SystemInfoHelper : MonoBehaviour
{
                public UILabel m_DisplayHelper;

                private void Update()
                {
                                m_DisplayHelper.text = SystemInfo.deviceModel;
                }
}
