using UnityEngine;

/// <summary>
/// Depth-first search over moves of the empty block, cut off at the best count found so far. The
/// string holds the row count digit at index 0, the pin count letter at 5, pin letters from 6, then
/// 4 characters per block, with "****" for the empty one.
/// </summary>
public class PuzzleSolver : MonoBehaviour
{
	public UnityEngine.UI.Text m_Label;
	public UnityEngine.UI.Text m_Input;
	
	private int m_minMoveCount 			= -1;
	
	private int m_temp_RowCount 		= 0;
	private int m_temp_PinCount 		= 0;
	private int m_temp_BlockCount 		= 0;
	private int m_temp_EmptySpaceId 	= 0;
	
	private int m_temp_TotalRecursionCounter = 0;
	
	private enum EDirection
	{
		eNone =-1,
		eUp = 0,
		eDown = 1,
		eLeft = 2,
		eRight = 3,
	}
	
	public void InitWithPuzzleString(string puzzleString)
	{
		// 28 is both the search bound and the "not solved" marker, so only totals below 28 are
		// ever recorded.
		m_minMoveCount = 28;
		m_temp_RowCount 	 = int.Parse(puzzleString.Substring(0,1));
		m_temp_PinCount  = MagicLockPuzzle.LETTERLOOKUP.IndexOf(puzzleString[5]);
		// Two blocks per row plus one extra row on top. For example, 3 rows give 8 blocks, and
		// blocks 0 and 1 form the top row.
		m_temp_BlockCount = (m_temp_RowCount + 1) * 2;

		m_temp_TotalRecursionCounter = 0;

		// If no block is "****", the empty id stays 0.
		m_temp_EmptySpaceId 	= 0;
		for(int i=0; i<m_temp_BlockCount; ++i)
		{
			if( GetBlockFromString(i, ref puzzleString).CompareTo("****") == 0)
				m_temp_EmptySpaceId = i;
		}
	}

	public void FindBestSolutionForPuzzle(string puzzleString, out int minMoveCount)
	{
		InitWithPuzzleString(puzzleString);

		m_temp_TotalRecursionCounter = 0;

		SolvePuzzleRecursively(puzzleString, EDirection.eNone, 0);
		
		if(m_minMoveCount == 28)
		{
			Debug.Log("****** PUZZLE NOT SOLVED **********");
			m_minMoveCount = -1;
		}

		minMoveCount = m_minMoveCount;
	}
	
	void SolvePuzzleRecursively(string puzzleString, EDirection lastDir, int currStepCount)
	{
		m_temp_TotalRecursionCounter++;
		// A path at least as long as the best found cannot improve on it.
		if(currStepCount >= m_minMoveCount)
			return;
		
		int checkResult = CheckSolvableRotations(puzzleString, currStepCount);
		if(checkResult != -1 && checkResult < m_minMoveCount)
			m_minMoveCount = checkResult;
		
		if (currStepCount == m_minMoveCount && m_minMoveCount != -1)
			return;
		
		//inverse directions that execute back moves
		EDirection inverseDir = EDirection.eNone;
		// Skipping the reverse of the last move avoids undoing it at once. Longer cycles are cut
		// off only by the step bound.
		if(lastDir == EDirection.eDown)
			inverseDir = EDirection.eUp;
		if(lastDir == EDirection.eRight)
			inverseDir = EDirection.eLeft;
		if(lastDir == EDirection.eLeft)
			inverseDir = EDirection.eRight;
		if(lastDir == EDirection.eUp)
			inverseDir = EDirection.eDown;
			        
		for(int iDir =0; iDir < 4; ++iDir)
		{
			if(inverseDir == (EDirection)iDir)
				continue;
			
			// Moving the empty block changes m_temp_EmptySpaceId. It is restored after each branch
			// so every direction starts from the same position.
			int tempEmpty		 = m_temp_EmptySpaceId;
			
			//move empty piece
			string tempStr 	= MoveEmptySpaceInDirection(puzzleString, (EDirection)iDir);
			if(tempStr.Length > 0)
			{
				const int MoveCost = 1;
				int stepCount = currStepCount + MoveCost;
				
				//start recursion
				SolvePuzzleRecursively(tempStr, (EDirection)iDir, stepCount);	
			}
			
			m_temp_EmptySpaceId = tempEmpty;
		}
	}
	
	int GetBlockStringIndex(int blockIndex)
	{
		// Example: with 2 pins, block 3 starts at 6 + 2 + 12 = 20.
		return 6 + m_temp_PinCount + (blockIndex) * 4;
	}
	
	string MoveEmptySpaceInDirection(string puzzleString, EDirection direction)
	{	
		//checking is for empty space moves only. 
		//we need this condition to enable later removing and inserting blocks in puzzle string 
		//without moving too much characters
		switch(direction)
		{
		case EDirection.eLeft:
		{
			// Blocks sit in two columns: even ids on the left, odd ids on the right.
			if(m_temp_EmptySpaceId % 2 == 0)
				return string.Empty;
			
			string temp = puzzleString;
			
			//remove empty block
			temp = temp.Remove(GetBlockStringIndex(m_temp_EmptySpaceId), 4);
			
			//move empty block
			--m_temp_EmptySpaceId;
			
			//insert empty block at new position
			temp = temp.Insert(GetBlockStringIndex(m_temp_EmptySpaceId), "****");
			
			return temp;
		}
			
		case EDirection.eRight:
		{
			if(m_temp_EmptySpaceId % 2 != 0)
				return string.Empty;
			
			string temp = puzzleString;
			
			//remove empty block
			temp = temp.Remove(GetBlockStringIndex(m_temp_EmptySpaceId), 4);
			
			//move empty block
			++m_temp_EmptySpaceId;
			
			//insert empty block at new position
			temp = temp.Insert(GetBlockStringIndex(m_temp_EmptySpaceId), "****");
			
			return temp;		
		}
			
		case EDirection.eUp:
		{
			// Ids 0 and 1 are the top row.
			if(m_temp_EmptySpaceId < 2)
				return string.Empty;
			
			//free string
			string temp = puzzleString;
			
			//get over one block string
			string tempBlock = GetBlockFromString(m_temp_EmptySpaceId - 2, ref puzzleString); 
			
			//remove tow blocks in string
			temp = temp.Remove(GetBlockStringIndex(m_temp_EmptySpaceId), 4);
			// The higher offset is removed first, so the lower offset is still valid for the
			// second removal.
			temp = temp.Remove(GetBlockStringIndex(m_temp_EmptySpaceId - 2), 4);
			
			//move empty block index two steps towards start
			m_temp_EmptySpaceId = m_temp_EmptySpaceId - 2;
			
			//insert empty block at the new position in string
			temp = temp.Insert(GetBlockStringIndex(m_temp_EmptySpaceId), "****");
			
			//insert block data after removing it before
			temp = temp.Insert(GetBlockStringIndex(m_temp_EmptySpaceId + 2), tempBlock);
			
			return temp;
		}
			
		case EDirection.eDown:
		{
			//empty block is in last row
			if(m_temp_EmptySpaceId > m_temp_RowCount * 2 - 1)
				return string.Empty;
			
			//free string for manipulation
			string temp = puzzleString;
			
			//get block behind two steps of empty block
			string tempBlock = GetBlockFromString(m_temp_EmptySpaceId + 2, ref puzzleString);
			
			//remove string data starting from index of block two steps ahead of empty block
			temp = temp.Remove(GetBlockStringIndex(m_temp_EmptySpaceId + 2), 4);
			// The block two ahead is removed first, so the empty block's offset stays valid.
			temp = temp.Remove(GetBlockStringIndex(m_temp_EmptySpaceId), 4);
			
			//move empty pointer two steps ahead
			m_temp_EmptySpaceId = m_temp_EmptySpaceId + 2;
			
			//insert blockdata to new location. this is block that was one behind empty block
			temp = temp.Insert(GetBlockStringIndex(m_temp_EmptySpaceId - 2), tempBlock);
			
			//insert empty space
			temp = temp.Insert(GetBlockStringIndex(m_temp_EmptySpaceId), "****");
			
			return temp;
		}
		}
		
		//for failsafe
		return string.Empty;
	}

	//calculate rotations with least move count
	int CheckSolvableRotations(string puzzleString, int moveCount)
	{	
		//empty space is not in first block
		string firstBlock = GetBlockFromString(0, ref puzzleString);
		// Rotations are only tried once the empty block is in block 0.
		if(firstBlock.CompareTo("****") != 0)
			return -1;
		
		if(IsPuzzleSolvable(puzzleString) == true)
			return moveCount;

		int result = -1;
		
		// Every subset of blocks 2 and up may be flipped, at 1 move per flip. For example, 8
		// blocks give 6 flippable blocks and 64 masks for each state reached.
		int maxFliping = 1 << (m_temp_BlockCount - 2);
		
		for(int i=1; i <= maxFliping; ++i)
		{
			string tempStr = puzzleString;
			
			int rotations = 0;
			//flip correct blocks
			for(int j=2; j<m_temp_BlockCount; ++j)
			{
				if((i & (1 << (j-2))) != 0)
				{
					++rotations;
					tempStr = FlipBlockRotation(j, ref tempStr);
				}
			}
			
			if(IsPuzzleSolvable(tempStr) == true)
			{
				//save solution if its better than previous one
				if((moveCount + rotations < result) || (result == -1))
					result = (moveCount + rotations);
			}
		}
		
		return result;
	}

	//UI
	public void SolvePuzzleUI()
	{
		string puz = m_Input.text;
		
		InitWithPuzzleString(puz);
		int minMovecount = 0;
		FindBestSolutionForPuzzle(puz, out minMovecount);
		
		// Only counts from 0 to 98 are shown as solvable. -1 is shown as unsolvable.
		m_Label.text = (minMovecount >= 0 && minMovecount < 99) ? "Puzzle is solvable in " + minMovecount + " moves." : "Puzzle is unsolvable";

		MagicLockPuzzle.PuzzleLog("Puzzle [" + puz + "] can be solved in " + minMovecount + " moves");
	}

	bool IsPuzzleSolvable(string puzzleString)
	{
		//check if empty space is in first position
		string temp = GetBlockFromString(0, ref puzzleString);
		if(temp.CompareTo("****") != 0)
			return false;
		
		//reading from the left
		for(int i=0; i<m_temp_RowCount; ++i)
		{
			// Row i uses blocks 2i+2 and 2i+3, skipping the top row with the empty space.
			int leftBlockIndex = (i + 1) * 2;
			int rightBlockIndex = (i + 1) * 2 + 1;
			
			//get block strings
			string leftBlockStr  = GetBlockFromString(leftBlockIndex, ref puzzleString);
			string rightBlockStr = GetBlockFromString(rightBlockIndex, ref puzzleString);
			
			Block.BlockDefinition leftBlock = new Block.BlockDefinition();
			Block.BlockDefinition rightBlock = new Block.BlockDefinition();
			
			leftBlock.ReadFromString( leftBlockStr );
			rightBlock.ReadFromString( rightBlockStr );
			
			//test blocks
			for(int j=0; j<3; j++)
			{
				int leftPinIndex  = i * 3 + j;
				// Left pins take indices 0-11 and right pins 12-23. For example, row 1, j 2 gives
				// 5 and 17.
				int rightPinIndex = leftPinIndex + 12;

				bool rowLeftPin  = IsPinSet(leftPinIndex, puzzleString);
				bool rowRightPin = IsPinSet(rightPinIndex, puzzleString);
				
				Block.ERowDefinition leftRow  = leftBlock.GetRow(j);
				Block.ERowDefinition rightRow = rightBlock.GetRow(j);
				
				// A row without pins puts no limit on its blocks.
				if(rowLeftPin == false && rowRightPin == false)
					continue;
				
				if(MagicLockPuzzle.CheckIfPinsMatchBlockRow(rowLeftPin, rowRightPin, rightRow, leftRow) == false)
					return false;
			}
		
		}
		
		return true;
	}

	bool IsPinSet(int index, string puzzleString)
	{
		for(int i=0; i<m_temp_PinCount; ++i)
		{
			// Pins are stored as letters, and their index comes from LETTERLOOKUP.
			int pinAtIndex = MagicLockPuzzle.LETTERLOOKUP.IndexOf(puzzleString[6+i]);
			if(pinAtIndex == index)
				return true;
		}

		return false;
	}
		
	string GetBlockFromString(int index, ref string puzzleString)
	{
		int offset = 6 + m_temp_PinCount + (index) * 4;
		return puzzleString.Substring(offset, 4);
	}
	
	string FlipBlockRotation(int index, ref string puzzleString)
	{
		string temp = puzzleString;
		
		//get block index and block string
		int offset = 6 + m_temp_PinCount + (index) * 4;
		// Only the first character is flipped: "U" becomes "R", and anything else becomes "U".
		string blockStr = puzzleString.Substring(offset, 1);
		
		//remove from string
		temp = temp.Remove(offset, 1);
		
		//rotate block by 180 degree
		if(blockStr.CompareTo("U") == 0)
		{
			temp = temp.Insert(offset, "R");
		}
		else
		{
			temp = temp.Insert(offset, "U");
		}
		
		return temp;
	}
}
