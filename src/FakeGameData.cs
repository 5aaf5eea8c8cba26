/*
 * Holds a lazily created shared list of sample game entries with localized names, a progress value
 * and a fail flag. GetInstance builds the instance on the first call, and the constructor fills
 * the list at once through SetData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FakeGameData
{
	private List<GameInfoObject> mlist;
    /// <summary>
    /// Created on the first GetInstance call and reused after that.
    /// </summary>
    private static FakeGameData fakeGameData;
	public FakeGameData()
	{
		mlist = new List<GameInfoObject> ();
		SetData ();
	}

	public static FakeGameData GetInstance()
	{
		if (fakeGameData == null) 
		{
			fakeGameData = new FakeGameData ();
		}
		return fakeGameData;
	}
	
	private void SetData()
	{
		// One local game variable has its fields set and is added seven times. Names are looked up
		// through LanguageTool keys, so LanguageTool must be ready at the first GetInstance call.
		GameInfoObject game = new GameInfoObject ();

		game.ID = 0;
		game.GameID = "00011101";
		string temprunMessage = LanguageTool.Instance.GetValue("FakeGameData_TempleRun");
		game.GameName = temprunMessage;
		game.GameIcon = "xxx.xxx";
		game.Progress = 1f;
		game.Fail = false;
		mlist.Add (game);

		game.ID = 1;
		game.GameID = "00001001";
		string monumentMessage = LanguageTool.Instance.GetValue("FakeGameData_MonumentValley");
		game.GameName = monumentMessage;
		game.GameIcon = "xxx.xxx";
		game.Progress = 1f;
		game.Fail = false;
		mlist.Add (game);

		game.ID = 2;
		game.GameID = "11011101";
		string hearthstoneMessage = LanguageTool.Instance.GetValue("FakeGameData_HearthstoneLegend");
		game.GameName = hearthstoneMessage;
		game.GameIcon = "xxx.xxx";
		game.Progress = 1f;
		game.Fail = false;
		mlist.Add (game);

		game.ID = 3;
		game.GameID = "11000101";
		string bejeweledMessage = LanguageTool.Instance.GetValue("FakeGameData_Bejeweled");
		game.GameName = bejeweledMessage;
        game.GameIcon = "xxx.xxx";
		game.Progress = 0.1f;
		game.Fail = false;
		mlist.Add (game);

		game.ID = 4;
		game.GameID = "11011101";
		string wizardOfOz = LanguageTool.Instance.GetValue("FakeGameData_TheWizardOfOz");
		game.GameName = wizardOfOz;
		game.GameIcon = "xxx.xxx";
		game.Progress = 0.5f;
		game.Fail = false;
		mlist.Add (game);

		game.ID = 5;
		game.GameID = "11011101";
		string chickenMushRoomMessage = LanguageTool.Instance.GetValue("FakeGameData_ChickenMushRoom");
		game.GameName = chickenMushRoomMessage;
		game.GameIcon = "xxx.xxx";
		game.Progress = 0.6f;
		game.Fail = false;
		mlist.Add (game);

		game.ID = 6;
		game.GameID = "11011101";
		string plantsZombiesMessage = LanguageTool.Instance.GetValue("FakeGameData_PlantsZombies");
		game.GameName = plantsZombiesMessage;
		game.GameIcon = "xxx.xxx";
		game.Progress = 0.0f;
		game.Fail = true;
		mlist.Add (game);
	}
	
	/// <summary>
	/// Returns the internal list itself, so changes made by one caller are seen by every later
	/// caller.
	/// </summary>
	public List<GameInfoObject> GetGameList()
	{
		return mlist;
	}
	
}
