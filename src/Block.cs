/*
 * Runs one three-row puzzle block. BlockDefinition encodes a block as a four-character string or
 * rolls one at random, and InitBlock turns that definition into row prefabs, sliders and an
 * initial rotation. Input then arrives through Press, UpdateDrag and StopDrag, and a quick second
 * press turns the block 180 degrees unless a slider or pin prevents it. Row data stays in
 * unrotated order, so CanIntake and IsSliderExtended mirror rows 0 and 2 while m_IsRotated is set.
 * Block and slider moves are reported to MagicLockPuzzle, and UpdateSliderMovement recomputes
 * slider limits from the neighbour block.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
    public GameObject[] m_Rows;

    public DragableBlock m_DragSetup;

    public TweenScale m_RotateScale;
    public TweenRotation m_RotateFW;
    public TweenRotation m_RotateBW;
    public TweenPosition m_ComeInTween;
    public TweenPosition m_BumpTween;
    public TweenPosition m_NoRotateTween;
         
    public AudioSource m_BumpSFX;
    public AudioSource m_BlockMove;
    public AudioSource m_BlockFallIn;

    /// <summary>
    /// Toggled by each allowed rotation; all row-index mirroring in this class keys off it.
    /// </summary>
    private bool m_IsRotated = false;
    
    /// <summary>
    /// Per-row slider state indexed by unrotated row; entries stay null for rows without a slider,
    /// and positions are channel slot indices 0 to 2.
    /// </summary>
    public Channel[] m_Channels = new Channel[3];
    public GameObject[] m_Sliders = new GameObject[3];
    public int[] m_SliderPos = new int[] {1,1,1};
    
    /// <summary>
    /// Offset added to the current local position for the refusal nudge in OnPress.
    /// </summary>
    Vector3 m_NoRotateTweenRange = new Vector3(2,2,0);

    private ERowDefinition[] m_RowDefinitions = new ERowDefinition[3];
    public static string loki = "YOUR_STORE_PUBLIC_KEY_PART";
    /// <summary>
    /// Position in the puzzle, -1 until SetIndex; its parity picks the large-slider direction and
    /// it lengthens the come-in tween.
    /// </summary>
    private int m_Index = -1;

    public enum ERowDefinition
    {
        Empty   = 0,
        Left    = 1,
        Right   = 2,
        Both    = 3,
        SmallSlider = 4,
        LargeSlider = 5,
        LAST = 7,
    }
    /// <summary>
    /// The character at position n encodes the ERowDefinition with value n, e.g. 's' is SmallSlider
    /// (4).
    /// </summary>
    const string ROW_LETTERS = "ELRBsS";

    public class BlockDefinition
    {
        public BlockDefinition()
        {
        }
        /// <summary>
        /// For "UEsB": a first character other than 'R' means unrotated, and the rest map to Empty,
        /// SmallSlider, Both. Slider positions are not encoded and keep their values. Strings
        /// shorter than four characters throw, and a letter missing from ROW_LETTERS stores
        /// IndexOf's -1.
        /// </summary>
        public void ReadFromString(string blockString)
        {
            m_Rotated = blockString[0].CompareTo('R') == 0;
            for (int i = 0; i < 3; i++)
            {
                char ch = blockString[1 + i];
                int rowIndex = ROW_LETTERS.IndexOf(ch);
                m_Rows[i] = (ERowDefinition)rowIndex;
            }
        }

        /// <summary>
        /// Gives the on-screen row after rotation; e.g. stored rows {Left, Empty, Both}, rotated,
        /// give GetRow(0) = Both and GetRow(2) = Right.
        /// </summary>
        public ERowDefinition GetRow(int index)
        {
            if (!m_Rotated)
                return m_Rows[index];
            
            // switch left and right directions if block is rotated
            ERowDefinition def = m_Rows[2 - index];
            if (def == ERowDefinition.Left)
                return ERowDefinition.Right;
            else if (def == ERowDefinition.Right)
                return ERowDefinition.Left;      
            
            // other row types have no direction to switch
            return def;
        }

        /// <summary>
        /// Inverse of ReadFromString, writing 'U' when unrotated; slider positions are left out.
        /// </summary>
        public string GetBlockAsString()
        {
            string str = string.Empty;
            str += m_Rotated ? "R" : "U";
            str += ROW_LETTERS[(int)m_Rows[0]];
            str += ROW_LETTERS[(int)m_Rows[1]];
            str += ROW_LETTERS[(int)m_Rows[2]];
            return str;
        }

        public bool m_Rotated;
        public ERowDefinition[] m_Rows = new ERowDefinition[3];
        public int[] m_SliderPos = new int[] { 1, 1, 1 };

        /// <summary>
        /// Weighted pick over 29 outcomes checked in order: 0-7 SmallSlider, 8-9 Both, 10-14 Left
        /// or Right (half each), 15-20 Empty, 21-28 LargeSlider.
        /// </summary>
        private ERowDefinition GetRandomRow()
        {
            int pairCount = 2;
            int singleRowCount = 5;
            int emptyCount = 6;
            int largeSliderCount = 8;
            int smallSliderCount = 8;

            int rand = Random.Range(0, pairCount + singleRowCount + emptyCount + largeSliderCount + smallSliderCount);

            if (rand < smallSliderCount)
                return ERowDefinition.SmallSlider;
            rand -= smallSliderCount;

            if (rand < pairCount)
                return ERowDefinition.Both;
            rand -= pairCount;

            if (rand < singleRowCount)
                return Random.Range(0,2) > 0 ? ERowDefinition.Left : ERowDefinition.Right;
            rand -= singleRowCount;

            if (rand < emptyCount)
                return ERowDefinition.Empty;
            rand -= emptyCount;

            if (rand < largeSliderCount)
                return ERowDefinition.LargeSlider;
            rand -= largeSliderCount;

            // Reached only if the bands above fail to cover the range given to Random.Range; with
            // these counts they cover it exactly.
            Debug.LogError("Something went wrong with the odds during block creation. Please fix your math. Rand: " + rand);

            return ERowDefinition.Empty;
        }

        /// <summary>
        /// Small sliders start at slot 1 or 2 (the int Random.Range excludes 3); other rows keep
        /// their m_SliderPos entry. A simple setup then overrides the middle row to Empty.
        /// </summary>
        public void GenerateRandom(bool useSimpleSetup)
        {
            for (int i = 0; i < 3; i++)
            {
                m_Rows[i] = GetRandomRow();
                if (m_Rows[i] == ERowDefinition.SmallSlider)
                    m_SliderPos[i] = Random.Range(1,3);
            }
            if (useSimpleSetup)
                m_Rows[1] = ERowDefinition.Empty;
        }
    }

    /// <summary>
    /// The scale tween's 'to' is multiplied by the current scale, so it acts as a factor: scale 2
    /// with to.x 1.1 gives 2.2.
    /// </summary>
    void Start()
    {
        m_DragSetup.OnSnapToMax += OnMoved;
        m_RotateScale.from.x = transform.localScale.x;
        m_RotateScale.from.y = transform.localScale.y;
        m_RotateScale.to.x *= transform.localScale.x;
        m_RotateScale.to.y *= transform.localScale.y;
    }
    /// <summary>
    /// SetIndex runs first because the come-in duration reads m_Index. Rotation is applied
    /// afterwards to the whole transform, so the child prefabs built from the unrotated rows turn
    /// with it.
    /// </summary>
    public void InitBlock(BlockDefinition blockSetup, int index)
    {
        SetIndex(index);

        for (int i = 0; i < 3; i++)
        {
            m_RowDefinitions[i] = blockSetup.m_Rows[i];
            switch (blockSetup.m_Rows[i])
            {
                case ERowDefinition.Left:
                    AddObjToRow("Left",i);
                    break;
                case ERowDefinition.Right:
                    AddObjToRow("Right", i);
                    break;
                case ERowDefinition.Both:
                    AddObjToRow("Left", i);
                    AddObjToRow("Right", i);
                    break;
                case ERowDefinition.SmallSlider:
                    AddSlider(i, ERowDefinition.SmallSlider, blockSetup.m_SliderPos[i]);
                    break;
                case ERowDefinition.LargeSlider:
                    AddSlider(i, ERowDefinition.LargeSlider, blockSetup.m_SliderPos[i]);
                    break;
            }
        }
        if (blockSetup.m_Rotated)
        {
            m_IsRotated = true;
            transform.Rotate(new Vector3(0, 0, 180));
            FlipChildrenSprites();
        }

        // Bump tween values act as offsets from the block's local position at this point.
        m_BumpTween.from += gameObject.transform.localPosition;
        m_BumpTween.to += gameObject.transform.localPosition;

        // 'From' keeps its configured y and z but takes the block's own x, so the block arrives
        // along y/z.
        Vector3 from = m_ComeInTween.from;
        from.x = gameObject.transform.localPosition.x;
        m_ComeInTween.from = from;
        m_ComeInTween.to = gameObject.transform.localPosition;
        // Staggers arrivals, e.g. index 3 adds 0.3 s; the fall-in sound value below is taken after
        // this, so it is staggered too.
        m_ComeInTween.duration += 0.1f * m_Index;
        m_ComeInTween.enabled = true;
        m_ComeInTween.PlayForward();
        SoundSystem.PlaySoundEffect(m_BlockFallIn, m_ComeInTween.duration - 0.2f);
    }

    public void PlayBump()
    {
        m_BumpTween.enabled = true;
        m_BumpTween.ResetToBeginning();
        m_BumpTween.PlayForward();
    }

    public AudioSource GetBumpSound()
    {
        return m_BumpSFX;
    }
    public string GetBlockAsString()
    {
        string str = string.Empty;
        str += m_IsRotated ? "R" : "U";
        str += ROW_LETTERS[(int)m_RowDefinitions[0]];
        str += ROW_LETTERS[(int)m_RowDefinitions[1]];
        str += ROW_LETTERS[(int)m_RowDefinitions[2]];
        return str;
    }

    /// <summary>
    /// Places the slider at the channel slot for initialPos; limits start cleared until
    /// UpdateSliderMovement assigns them from the neighbour.
    /// </summary>
    private void AddSlider(int rowIndex, ERowDefinition sliderDefinition, int initialPos)
    {
        m_Channels[rowIndex] = AddObjToRow("Channel", rowIndex).GetComponent<Channel>();
        string objName = "Slider_Large";
        if(sliderDefinition == ERowDefinition.SmallSlider)
            objName = "Slider_Small";

        m_Sliders[rowIndex] = AddObjToRow(objName, rowIndex);
        m_SliderPos[rowIndex] = initialPos;
        m_Sliders[rowIndex].transform.position = m_Channels[rowIndex].GetSliderPos(m_SliderPos[rowIndex]).position;
        BlockSlider slider = m_Sliders[rowIndex].GetComponent<BlockSlider>();
        slider.InitSlider(this, sliderDefinition == ERowDefinition.SmallSlider, rowIndex);
        slider.SetMovementLimits(null, null);
    }

    /// <summary>
    /// rowIndex and the side are in on-screen terms; when rotated, rows 0 and 2 swap and so does
    /// the side, so row 0 from the left checks stored row 2 from the right. Small sliders accept
    /// from the left at slot 2 and from the right at slot 1; Empty and unmatched cases give false.
    /// </summary>
    public bool CanIntake(int rowIndex, bool fromLeft)
    {
        if (m_IsRotated)
        {
            fromLeft = !fromLeft;
            if (rowIndex == 0)
                rowIndex = 2;
            else if (rowIndex == 2)
                rowIndex = 0;
        }
        if (m_RowDefinitions[rowIndex] == ERowDefinition.Both)
            return true;
        if (m_RowDefinitions[rowIndex] == ERowDefinition.Left && fromLeft)
            return true;
        if (m_RowDefinitions[rowIndex] == ERowDefinition.Right && !fromLeft)
            return true;
        if (m_RowDefinitions[rowIndex] == ERowDefinition.SmallSlider)
        {
            if (m_SliderPos[rowIndex] == 2 && fromLeft)
                return true;
            if (m_SliderPos[rowIndex] == 1 && !fromLeft)
                return true;
        }
        if (m_RowDefinitions[rowIndex] == ERowDefinition.LargeSlider)
        {
            // Undoes the swap above, so large sliders use the caller's side: slot 2 for left, slot
            // 0 for right, slot 1 for neither.
            if (m_IsRotated)
                fromLeft = !fromLeft;
            if (m_SliderPos[rowIndex] == 2 && fromLeft)
                return true;
            if (m_SliderPos[rowIndex] == 0 && !fromLeft)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Time of a pending first press, or -1 when none is pending.
    /// </summary>
    private float m_LastPressTime = -1f;
    public float GetDragDistance()
    {
        return m_DragSetup.GetDistanceToStart();
    }


    /// <summary>
    /// Limits are cleared first, so a slider keeps null limits when there is no neighbour or the
    /// neighbour blocks it; when allowed, limits run from the current slot to the other one.
    /// </summary>
    public void UpdateSliderMovement()
    {
        for (int i = 0; i < 3; i++)
        {
            if (m_Sliders[i] != null)
            {
                BlockSlider slider = m_Sliders[i].GetComponent<BlockSlider>();
                slider.SetMovementLimits(null, null);

                // conditions where the slider can't be moved
                // if(slider is small && neighbour slider inserted)
                // if(slider == largest && cannot be intaken from either left or right)
                Block neighbour = MagicLockPuzzle.GetNeighbourBlock(m_Index);

                if (neighbour != null)
                {
                    int insertIndex = i;

                    if (m_IsRotated)
                    {
                        if (i == 0)
                            insertIndex = 2;
                        else if (i == 2)
                            insertIndex = 0;

                    }

                    // A small slider may move between slots 1 and 2 only while the neighbour's
                    // matching slider is not extended.
                    if (slider.IsSmallSlider())
                    {
                        if (!neighbour.IsSliderExtended(insertIndex))
                        {
                            if (m_SliderPos[i] == 1)
                            {
                                slider.SetMovementLimits(m_Channels[i].GetSliderPos(1), m_Channels[i].GetSliderPos(2));
                            }
                            else
                            {
                                slider.SetMovementLimits(m_Channels[i].GetSliderPos(2), m_Channels[i].GetSliderPos(1));
                            }
                        }
                    }
                    else
                    {
                        // Even-index blocks need the neighbour to accept from the left, odd ones
                        // from the right. Target slot: even unrotated 2, even rotated 0, odd
                        // unrotated 0, odd rotated 2.
                        if (m_Index % 2 == 0)
                        {
                            // intake from left
                            if(neighbour.CanIntake(insertIndex, true))
                            {
                                if (m_IsRotated)
                                {
                                    if (m_SliderPos[i] == 1)
                                    {
                                        slider.SetMovementLimits(m_Channels[i].GetSliderPos(1), m_Channels[i].GetSliderPos(0));
                                    }
                                    else
                                    {
                                        slider.SetMovementLimits(m_Channels[i].GetSliderPos(0), m_Channels[i].GetSliderPos(1));
                                    }
                                }
                                else
                                {
                                    if (m_SliderPos[i] == 1)
                                    {
                                        slider.SetMovementLimits(m_Channels[i].GetSliderPos(1), m_Channels[i].GetSliderPos(2));
                                    }
                                    else
                                    {
                                        slider.SetMovementLimits(m_Channels[i].GetSliderPos(2), m_Channels[i].GetSliderPos(1));
                                    }
                                }
                            }
                        }
                        // intake from right
                        else
                        {
                            if(neighbour.CanIntake(insertIndex, false))
                            {
                                if (m_IsRotated)
                                {
                                    if (m_SliderPos[i] == 1)
                                    {
                                        slider.SetMovementLimits(m_Channels[i].GetSliderPos(1), m_Channels[i].GetSliderPos(2));
                                    }
                                    else
                                    {
                                        slider.SetMovementLimits(m_Channels[i].GetSliderPos(2), m_Channels[i].GetSliderPos(1));
                                    }
                                }
                                else
                                {
                                    if (m_SliderPos[i] == 1)
                                    {
                                        slider.SetMovementLimits(m_Channels[i].GetSliderPos(1), m_Channels[i].GetSliderPos(0));
                                    }
                                    else
                                    {
                                        slider.SetMovementLimits(m_Channels[i].GetSliderPos(0), m_Channels[i].GetSliderPos(1));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Parents the new prefab under the row and copies the row's world position and local scale.
    /// </summary>
    private GameObject AddObjToRow(string objName, int rowIndex)
    {
        GameObject rowObject = Instantiate(Resources.Load("PuzzleElements/" + objName)) as GameObject;
        rowObject.transform.parent = m_Rows[rowIndex].transform;
        rowObject.transform.position = m_Rows[rowIndex].transform.position;
        rowObject.transform.localScale = m_Rows[rowIndex].transform.localScale;
        return rowObject;
    }
    /// <summary>
    /// Only a second press within 0.4 s rotates: presses at 10.0 and 10.3 rotate, while at 10.0 and
    /// 10.5 the second restarts the timer. StopDrag clears the pending press, so a press that
    /// became a drag does not count.
    /// </summary>
    public void OnPress(bool isDown)
    {
        if (!isDown) return;
        
        if (m_LastPressTime > 0f)
        {
            float diff = RealTime.time - m_LastPressTime;
            if (diff > 0.4f)
            {         
                m_LastPressTime = RealTime.time;
                return;
            }
            m_LastPressTime = -1f;
        }
        else
        {
            m_LastPressTime = RealTime.time;
            return;
        }


        // Rotation is refused while this block or its neighbour has an extended slider, or while
        // MagicLockPuzzle reports pins inside this block; a nudge and a sound play instead.
        bool allowedToRotate = true;
	    if(IsAnySliderExtended())
	        allowedToRotate = false;

        Block neighbour = MagicLockPuzzle.GetNeighbourBlock(m_Index);
        if(neighbour != null)
        {
            if(neighbour.IsAnySliderExtended())
                allowedToRotate = false;
        }

        if(MagicLockPuzzle.HasBlockPinsInside_ext(m_Index))
        	allowedToRotate = false;

	    if(!allowedToRotate)
        {
            m_NoRotateTween.from = gameObject.transform.localPosition;
            m_NoRotateTween.to = gameObject.transform.localPosition + m_NoRotateTweenRange;
            m_NoRotateTween.enabled = true;
            m_NoRotateTween.ResetToBeginning();
            m_NoRotateTween.PlayForward();
            MagicLockPuzzle.PlayPinCannotBePushedSFX();
            return;
        }
	    BringToFront();
        // The flag flips before the tween is chosen: FW turns into the rotated state, BW back out.
        m_IsRotated = !m_IsRotated;

        m_RotateScale.enabled = false;
        m_RotateFW.enabled = false;
        m_RotateBW.enabled = false;
        m_RotateScale.ResetToBeginning();
        m_RotateScale.enabled = true;
        m_RotateScale.PlayForward();
        TweenRotation rotate = m_IsRotated ? m_RotateFW : m_RotateBW;
        rotate.ResetToBeginning();
        rotate.enabled = true;
        rotate.PlayForward();
        // Depth is restored after 0.75 s; sprite flips apply at 0.25 s using the already toggled
        // flag.
        Invoke("ReturnToBack", 0.75f);
        Invoke("FlipChildrenSprites", 0.25f);

        MagicLockPuzzle.OnBlockRotated(m_Index);
    }

    /// <summary>
    /// Keeps each sprite's horizontal flip and sets its vertical flip to match m_IsRotated, e.g.
    /// Horizontally becomes Both when rotated and Both returns to Horizontally.
    /// </summary>
    void FlipChildrenSprites()
    {
        UISprite[] sprites = gameObject.GetComponentsInChildren<UISprite>();
        foreach (UISprite sprite in sprites)
        {
            if (sprite.flip == UIBasicSprite.Flip.Nothing || sprite.flip == UIBasicSprite.Flip.Vertically)
                sprite.flip = m_IsRotated ? UISprite.Flip.Vertically : UISprite.Flip.Nothing;
            else if (sprite.flip == UIBasicSprite.Flip.Horizontally || sprite.flip == UIBasicSprite.Flip.Both)
                sprite.flip = m_IsRotated ? UISprite.Flip.Both : UISprite.Flip.Horizontally;
        }
    }

    /// <summary>
    /// Higher depth draws the turning block above others. GetComponentsInChildren includes the
    /// root's own UIWidget, so the root gains 40; ReturnToBack subtracts the same amounts.
    /// </summary>
    void BringToFront()
    {
        UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>();
        foreach (UIWidget widget in widgets)
        {
            widget.depth += 20;
        }
        gameObject.GetComponent<UIWidget>().depth += 20;
    }
    void ReturnToBack()
    {
        UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>();
        foreach (UIWidget widget in widgets)
        {
            widget.depth -= 20;
        }
        gameObject.GetComponent<UIWidget>().depth -= 20;
    }
    public void SetMovementLimits(Transform start, Transform end)
    {
        m_DragSetup.m_MinPos = start;
        m_DragSetup.m_MaxPos = end;
    }

    public void SetIndex(int index)
    {
        m_Index = index;
    }
    /// <summary>
    /// Hooked to block snaps in Start; a random pitch from 0.5 to 1.5 varies repeated move sounds.
    /// </summary>
    public void OnMoved()
    {
        m_BlockMove.pitch = Random.Range(0.5f, 1.5f);
        SoundSystem.PlaySoundEffect(m_BlockMove);
        MagicLockPuzzle.OnBlockMoved(m_Index);
    }

    public bool IsLeftOrRightToEmptySpace()
    {
        return MagicLockPuzzle.IsBlockLeftOrRightToEmptySpace(m_Index);
    }

    /// <summary>
    /// Also reached from BlockSlider presses, so pressing a slider feeds the double-press check and
    /// the block drag.
    /// </summary>
    public void Press(bool pressed)
    {
        OnPress(pressed);
        m_DragSetup.OnPress(pressed);
    }

    public void UpdateDrag(Vector2 delta)
    {
        m_DragSetup.OnDrag(delta);
    }

    public void StopDrag()
    {
        m_DragSetup.OnDragEnd();
        m_LastPressTime = -1f;
    }

    /// <summary>
    /// Small sliders toggle slots 1 and 2; large ones toggle 1 and 2 on even-index blocks and 1 and
    /// 0 on odd ones, whatever the rotation. The puzzle then refreshes block and slider limits.
    /// </summary>
    public void OnSliderMoved(int rowIndex)
    {                 
        BlockSlider slider = m_Sliders[rowIndex].GetComponent<BlockSlider>();
        if(slider.IsSmallSlider())
        {
            if (m_SliderPos[rowIndex] == 1)
                m_SliderPos[rowIndex] = 2;
            else
                m_SliderPos[rowIndex] = 1;
        }
        else 
        {
            if (m_Index % 2 == 0)
            {
                if (m_SliderPos[rowIndex] == 1)
                    m_SliderPos[rowIndex] = 2;
                else
                    m_SliderPos[rowIndex] = 1;
            }
            else
            {
                if (m_SliderPos[rowIndex] == 1)
                    m_SliderPos[rowIndex] = 0;
                else
                    m_SliderPos[rowIndex] = 1;
            }

        }
        MagicLockPuzzle.UpdateMovementLimits();
        MagicLockPuzzle.UpdateSliderMovementLimits();
    }

    /// <summary>
    /// Covers all three rows; the mirroring inside IsSliderExtended only reorders them.
    /// </summary>
    public bool IsAnySliderExtended()
    {
        for(int i = 0; i < 3; i++)
        {
            if(IsSliderExtended(i))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Maps an on-screen row to its stored row; a slider counts as extended at slot 0, or at slot 2
    /// when large, and rows without a slider give false.
    /// </summary>
    public bool IsSliderExtended(int rowIndex)
    {
        int insertIndex = rowIndex;

        if (m_IsRotated)
        {
            if (rowIndex == 0)
                insertIndex = 2;
            else if (rowIndex == 2)
                insertIndex = 0;
        }

        if (m_Sliders[insertIndex] == null)
            return false;
            
        if (m_SliderPos[insertIndex] == 0)
            return true;
        else if (!m_Sliders[insertIndex].GetComponent<BlockSlider>().IsSmallSlider() && m_SliderPos[insertIndex] == 2)
            return true;
        return false;
    }
}
