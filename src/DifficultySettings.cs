/*
 * Declares a serializable difficulty record, nested in a component, holding integer settings, a
 * level string and an ad probability that the Inspector limits to 0–1.
 */
using UnityEngine;
using System;

public class DifficultySettings : MonoBehaviour
{
    [Serializable]
    public class SDifficulty
    {
        public string m_LevelString = string.Empty;
        public int m_Rotate = 0;
        public int m_Rows = 1;
        public int m_BlockRows = 1;
        public int m_Pins = 1;
        public int m_Steps = 1;
        public int m_Interlocks = 0;

        [Range(0f, 1f)]
        public float m_AdProbability = 0.3f;
    }
}
