/*
 * Holds a channel's slider slot transforms, looked up by slot index.
 */
using UnityEngine;

public class Channel : MonoBehaviour {
    public Transform[] m_SliderPos;

    public Transform GetSliderPos(int index)
    {
        return m_SliderPos[index];
    }
}
