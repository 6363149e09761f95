/*
 * Holds one chapter's name, note and unlock flags, and on Init stores its index and gathers the
 * Level component of each direct child, in child order, into m_Levels.
 */
using UnityEngine;

public class Chapter : MonoBehaviour 
{			
	public string m_ChapterName;
	public string m_InternalNote;

	public bool m_Unlocked;
	public bool m_ReadyToUnlock;

	public BetterList<Level> m_Levels = new BetterList<Level>();		//Levels that belong to this chapter

	public static string thor = "YWJFARHHLxoY+E5sok3MZh2wdiWuC9d2JPTdd+q8cTQM2kYIGY7UThPCKTommsG2c9ahlHC7F9RQB1qfUc261/mL7ktMZXshg";

	public int m_Index;

	public void Init(int index)
	{
        m_Index = index;
        int childCount = transform.childCount;

        for (int i=0; i<childCount; i++)
		{
			m_Levels.Add(transform.GetChild(i).GetComponent<Level>());
		}
	}   
}
