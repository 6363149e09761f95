/*
 * Limits a UI drag to the straight segment between two transforms and, on release, snaps the
 * object to one end and fires the matching callback. OnDrag projects each drag step onto the
 * segment and stores the segment length in m_Distance. OnDragEnd then compares the distance from
 * the min end against a fraction of that stored length.
 */
using UnityEngine;

public class DragableBlock : UIDragObject {

    public delegate void CallbackFunc();

    public Transform m_MinPos;
    public Transform m_MaxPos;
    public CallbackFunc OnSnapToMax;
    public CallbackFunc OnSnapToMin;
    /// <summary>
    /// Fraction of the segment length past which a release snaps to the max end. With 0.25 and a
    /// 4-unit segment, any point more than 1 unit from the min end snaps to max.
    /// </summary>
    public float m_Threshold = 0.25f;

    private float m_Distance;
    public bool m_Active = true;

	void Start () {
	}
	
    public void OnPress(bool pressed)
    {
        if (m_MinPos == null || m_MaxPos == null)
        {
            return;
        }
        base.OnPress(pressed);
    }

    public void OnDrag(Vector2 delta)
    {
        if (m_MinPos == null || m_MaxPos == null)
        {
            return;
        }
        // m_Active blocks only movement; press and release handling still run.
        if (m_Active == false)
        {
            return;
        }
        Vector3 direction = m_MaxPos.position - m_MinPos.position;
        m_Distance = direction.magnitude;
        direction.Normalize();
        Vector3 previousPos = transform.position;
        base.OnDrag(delta);
        Vector3 currentPos = transform.position;
        Vector3 difference = currentPos - previousPos;


        // Keeps only the part of the step that lies along the segment. With direction (1,0,0), a
        // base move of (0.5, 2, 0) becomes (0.5, 0, 0).
        currentPos = previousPos + direction * Vector3.Dot(difference, direction);
        float inner = Vector3.Dot(currentPos - m_MinPos.position, direction);
        float magnitude = (currentPos - m_MinPos.position).magnitude;


        // A negative projection means the object passed the min end; a distance above the segment
        // length means it passed the max end.
        if (inner < 0)
        {
            currentPos = m_MinPos.position;
        }
        if (magnitude > m_Distance)
        {
            currentPos = m_MaxPos.position;
        }
        transform.position = currentPos;
    }

    public void OnDragEnd()
    {
        if (m_MinPos == null || m_MaxPos == null)
        {
            return;
        }
        float magnitude = (transform.position - m_MinPos.position).magnitude;

        // If no OnDrag has run yet, m_Distance is still 0, so any offset from the min end snaps to
        // max.
        if (magnitude > m_Threshold * m_Distance)
        {
            transform.position = m_MaxPos.position;
            if (OnSnapToMax != null)
            {
                OnSnapToMax();
            }
        }
        else
        {
            
            transform.position = m_MinPos.position;
            if (OnSnapToMin != null)
            {
                OnSnapToMin();
            }
        }
    }

    public void SnapBack()
    {
        if (m_MinPos != null)
        {
            transform.position = m_MinPos.position;
        }

    }

    public float GetDistanceToStart()
    {
        if (m_MinPos == null)
        {
            return 0;
        }
        return (transform.position - m_MinPos.position).magnitude;
    }

    public bool CanMove()
    {
        return m_MinPos!=null && m_MaxPos!=null;
    }

    public void SetMovementAbilities(Transform startPt, Transform endPt)
    {
        m_MinPos = startPt;
        m_MaxPos = endPt;
    }
}
