/*
 * Turns a player's total experience into a level and into progress within that level. It uses a
 * fixed table in which each xpLvlUp is the experience needed beyond the start of the previous
 * level, so the level thresholds are running sums.
 */
using System.Collections.Generic;

class GameLevel
{
	public int level;
	
	public int xpLvlUp;
	
	public int coinsReward;
	
	public GameLevel(int lvl, int xp, int coins)
	{
		level = lvl;
		xpLvlUp = xp;
		coinsReward = coins;
	}
}

public class MyXpController
{
	List<GameLevel> levels;

	int maxLvl = 17;
	
	public MyXpController()
	{
		levels = new List<GameLevel> ();
		
		levels.Add(new GameLevel(1, 0, 0));
		levels.Add(new GameLevel(2, 50, 100));
		levels.Add(new GameLevel(3, 100, 200));
		levels.Add(new GameLevel(4, 500, 300));
		levels.Add(new GameLevel(5, 750, 500));
		levels.Add(new GameLevel(6, 1000, 750));
		levels.Add(new GameLevel(7, 1500, 1000));
		levels.Add(new GameLevel(8, 2500, 1250));
		levels.Add(new GameLevel(9, 3750, 1500));
		levels.Add(new GameLevel(10, 5000, 2000));
		levels.Add(new GameLevel(11, 6500, 2500));
		levels.Add(new GameLevel(12, 8500, 3000));
		levels.Add(new GameLevel(13, 11000, 3750));
		levels.Add(new GameLevel(14, 15000, 4500));
		levels.Add(new GameLevel(15, 25000, 5250));
		levels.Add(new GameLevel(16, 40000, 6000));
		levels.Add(new GameLevel(17, 50000, 7000));
		levels.Add(new GameLevel(18, 75000, 8000));
		levels.Add(new GameLevel(19, 100000, 9000));
	}

	/// <summary>
	/// Adds xpLvlUp entries until the running sum exceeds xp, then steps back one entry. For
	/// example, xp 120 gives the sums 0, 50 and 150, stops at index 2 and returns level 2.
	/// Experience at or above the full sum returns the last level.
	/// </summary>
	public int XpToLvl(int xp)
	{
		int totalXP = 0;
		
		int i;
		
		for (i = 0; i < levels.Count; i++) 
		{
			totalXP += levels[i].xpLvlUp;
			
			if (totalXP > xp)
			{
				break;
			}
		}

		i = i - 1;
		
		return levels[i].level;
	}
	
	//возвращает XP игрока И текущего лвл
	public int CurXpByLvl(int lvl, int myxp)
	{
		// Sums the first lvl entries to find where the level starts. For example, lvl 2 with 120
		// xp gives 120 - 50 = 70. Level 17 returns -1.
		if (lvl == maxLvl) return -1;
		
		int totalXP = 0;
		for (int i = 0; i < lvl; i++) 
		{
			totalXP += levels[i].xpLvlUp;
		}
		return myxp - totalXP;
	}
	
	public int GetNeedXp(int lvl)
	{
		// levels[lvl] is the next level's entry, so lvl 2 needs 100 more xp.
		if (lvl == maxLvl || lvl >= levels.Count) return -1;
		
		return levels[lvl].xpLvlUp;
	}
}
