/*
 * Drag handle for one slider in a Block row: presses and drag deltas go to the parent block, and a
 * snap reports the slider's row back to it. InitSlider must run before input, since the input and
 * snap handlers use m_Parent.
 */
using UnityEngine;

public class BlockSlider : MonoBehaviour
{
    public DragableBlock m_DragSetup;
    public AudioSource m_SliderSFX;

    private Block m_Parent = null;
    private bool m_SmallSlider = false;

    /// <summary>
    /// Subscribes only while enabled, so a disabled slider gets no snap callbacks.
    /// </summary>
    void OnEnable()
    {
        m_DragSetup.OnSnapToMax += OnSliderMoved;
    }

    void OnDisable()
    {
        m_DragSetup.OnSnapToMax -= OnSliderMoved;
    }

    private int m_RowIndex = -1;
    public void OnSliderMoved()
    {
        m_SliderSFX.volume = 0.75f;
        m_SliderSFX.pitch = Random.Range(0.8f, 1.2f);
        SoundSystem.PlaySoundEffect(m_SliderSFX);
        m_Parent.OnSliderMoved(m_RowIndex);
    }

    public bool IsSmallSlider()
    {
        return m_SmallSlider;
    }
    public void InitSlider(Block parentBlock, bool smallSlider, int rowIndex)
    {
        m_Parent = parentBlock;
        m_SmallSlider = smallSlider;
        m_RowIndex = rowIndex;
    }

    void OnPress(bool pressed)
    {
        m_Parent.Press(pressed);
        m_DragSetup.m_Active = true;
    }

    public void OnDragEnd()
    {
        if (m_Parent.GetDragDistance() > 0.025f && !IsSmallSlider())
            m_DragSetup.SnapBack();
        m_Parent.StopDrag();
    }

    /// <summary>
    /// Large sliders snap back once the parent block has moved over 0.025 and stop forwarding
    /// deltas once they moved over 0.05 themselves; small sliders always forward.
    /// </summary>
    public void OnDrag(Vector2 delta)
    {
        if (m_Parent.GetDragDistance() > 0.025f && !IsSmallSlider())
        {
            m_DragSetup.m_Active = false;
            m_DragSetup.SnapBack();
        }
        if (!IsSmallSlider() && m_DragSetup.GetDistanceToStart() > 0.05f)
            return;

        if (m_Parent.GetDragDistance() > 0.025f && !IsSmallSlider())
        {
            m_DragSetup.m_Active = false;
            m_DragSetup.SnapBack();
        }
        else
            m_DragSetup.m_Active = true;

        m_Parent.UpdateDrag(delta);
    }

    public void SetMovementLimits(Transform start, Transform end)
    {
        m_DragSetup.m_MinPos = start;
        m_DragSetup.m_MaxPos = end;
    }
}
